/*
 * Holds one achievement's ID, text and image name; unlocked is 0 until posted, then 1.
 */
using UnityEngine;
using System;

[Serializable]
public class AchievementsOffline
{	
	public int theID;
	public int unlocked = 0;
	public string theTitle = string.Empty;
	public string theDescription = string.Empty;
	public string theImagePath = string.Empty;
}
