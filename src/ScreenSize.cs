using UnityEngine;

/// <summary>
/// The screen's width in UI units, which the menus use to slide their panels just off screen.
/// </summary>
public class ScreenSize
{
	public static float CalculateScreenSize()
	{
		return Screen.width;
	}
}
