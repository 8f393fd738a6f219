using UnityEngine;

/// <summary>
/// Fades the widgets of its panel from full alpha to zero over duration seconds; at zero it sends
/// functionName, when set, to receiver.
/// </summary>
public class FadePanel : MonoBehaviour
{
	public string functionName = string.Empty;
	public GameObject receiver;
	public float duration = 2f;

	private float alpha;
	private bool isFading;

	public void RestoreValuesToFade()
	{
		alpha = 1f;
		isFading = true;
		SetAlpha();
	}

	void Update()
	{
		if (!isFading)
			return;

		alpha -= Time.deltaTime / duration;
		if (alpha <= 0f)
		{
			alpha = 0f;
			isFading = false;
		}
		SetAlpha();

		if (!isFading && functionName != string.Empty)
		{
			receiver.SendMessage(functionName, null, SendMessageOptions.DontRequireReceiver);
		}
	}

	void SetAlpha()
	{
		foreach (UIWidget widget in gameObject.GetComponentsInChildren<UIWidget>())
		{
			widget.alpha = alpha;
		}
	}
}
