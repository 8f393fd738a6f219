// Stand-in for the UI toolkit (NGUI): widgets, anchors, stretches, panel, grid, checkbox, popup list
// and tweens. Anchors and stretches only keep their enabled flag; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int depth;
	public float alpha = 1f;

	public Transform cachedTransform { get { return transform; } }
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public int lineWidth;
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
}

public class UISlicedSprite : UISprite
{
}

public class UIAnchor : MonoBehaviour
{
}

public class UIStretch : MonoBehaviour
{
}

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
}

public class UIGrid : MonoBehaviour
{
	public float cellHeight;

	/// <summary>
	/// Lays the active children out in a column, cellHeight apart.
	/// </summary>
	public void Reposition()
	{
		int row = 0;
		foreach (Transform child in transform.children)
			if (child.gameObject.active)
				child.localPosition = new Vector3(0, -cellHeight * row++, child.localPosition.z);
	}
}

/// <summary>
/// Sends functionName with the new value to eventReceiver whenever the value changes.
/// </summary>
public class UICheckbox : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName;
	private bool mChecked = true;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (mChecked == value)
				return;
			mChecked = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
		}
	}
}

/// <summary>
/// Sends functionName with the new selection to eventReceiver whenever the selection changes.
/// </summary>
public class UIPopupList : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName;
	public bool isOpen;
	private string mSelection;

	public string selection
	{
		get { return mSelection; }
		set
		{
			if (mSelection == value)
				return;
			mSelection = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
		}
	}
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		go.active = state;
	}
}

/// <summary>
/// Runs from its start to its end over duration seconds while enabled; at the end it disables
/// itself and sends callWhenFinished to eventReceiver.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 0.5f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	private float factor;

	public Transform cachedTransform { get { return transform; } }

	public void Reset()
	{
		factor = 0f;
		Sample(0f);
	}

	void Update()
	{
		factor += Time.unscaledDeltaTime / duration;
		if (factor < 1f)
		{
			Sample(factor);
			return;
		}
		Sample(1f);
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, null, SendMessageOptions.DontRequireReceiver);
	}

	protected abstract void Sample(float f);
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void Sample(float f)
	{
		transform.localPosition = from + (to - from) * f;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;

	protected override void Sample(float f)
	{
		transform.localScale = from + (to - from) * f;
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from, to;

	protected override void Sample(float f)
	{
		transform.eulerAngles = from + (to - from) * f;
	}
}
