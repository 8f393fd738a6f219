/*
 * Shows an unlock banner for achievements read from a language-specific JSON asset, and holds back
 * an unlock that arrives while another is marked as unlocked. InitAchievements wires the timer,
 * the sound and the banner text. ReadAchievementsFile fills achievementOffline, and
 * UpdateAchievementsTranslation refreshes titles after a language change. AchievementUnlock either
 * posts at once or stores the number and waits on checkIntervalTimer, whose completions pass
 * through TimerEndCheckStatusInterval and UnlockAchievementDelayed before it retries. The class is
 * not a MonoBehaviour, so its owner must call Update each frame to tick the timer and to hide the
 * banner after three seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class AchievementManager 
{
	#region private variables 

	private bool isDrawingAchievement = false;
	private string localizedString;
	private AudioClip soundAchievements;
	private bool achievementUnlocked;
	/// <summary>
	/// Seconds of banner left. It counts down from 3 only while isDrawingAchievement is set, and it
	/// also sizes the wait before a held unlock is retried.
	/// </summary>
	private float timeleft = 3f;
	/// <summary>
	/// Index into achievementOffline that is kept for a later post. It is -1 until the first
	/// unlock, and a newer call replaces it.
	/// </summary>
	private int pendingAchievementNumber = -1;
	private TimerClass checkIntervalTimer = new TimerClass();
	
	private GameUI gameUI;
	#endregion
	
	#region public variables
	public List<AchievementsOffline> achievementOffline = new List<AchievementsOffline>();	
	#endregion

	#region functions

	public void InitAchievements()
	{	
		// This subscription is what lets timer completions reach TimerEndCheckStatusInterval;
		// without it a held unlock is never posted.
		checkIntervalTimer.E_EvntTimerClassCompleted+= TimerEndCheckStatusInterval;
		soundAchievements = Resources.Load("Audio/soundAchievement")as AudioClip;
		SoundManager.instance.LoadSound(soundAchievements, 0.7f, false);
		
		switch (RootManager.Instance.globalLanguage) 
		{
			case LanguageType._ENGLISH:
				localizedString = "Achievement unlocked";
				break;
			case LanguageType._CATALAN:
				localizedString = "Assoliment desbloquejat";
				break;
			case LanguageType._SPANISH:
				localizedString = "Logro desbloqueado";
				break;
			default:
				localizedString = "Achievement unlocked";
				break;
		}
		
	}
	
	private void UpdateAchievementsLanguage()
	{
		switch (RootManager.Instance.globalLanguage) 
		{
			case LanguageType._ENGLISH:
					localizedString = "Achievement unlocked";
					break;
			case LanguageType._CATALAN:
					localizedString = "Assoliment desbloquejat";
					break;
			case LanguageType._SPANISH:
					localizedString = "Logro desbloqueado";
					break;
			default:
				localizedString = "Achievement unlocked";
					break;
		}
	}
	
	public void ReadAchievementsFile(Action<bool> callback) 
	{
		// Cleared first so that a repeated load replaces the list rather than appending to it.
		achievementOffline.Clear();
		string fileAchievements = "Achievements" + RootManager.Instance.languageManager.ReturnLanguageExtension();
		TextAsset text = Resources.Load("GameTextAssets/Text/" + fileAchievements, typeof(TextAsset)) as TextAsset;
		if (text == null)
		{
			Debug.LogError("Could not find file in Resources TextFiles/ folder: " + fileAchievements);
			callback(false);
			return;
		}

		string json = text.text;
		// The list takes the Hashtable's enumeration order, so the positions that
		// GetUnlockedAchievement and AchievementUnlock index by need not equal theID.
		Hashtable achievementsHashtable = (Hashtable)MiniJSON.jsonDecode(json);
		Hashtable achievementsList = (Hashtable)achievementsHashtable["AchievementsList"];
		
		foreach(DictionaryEntry entry in achievementsList)
		{
			Hashtable properties = (Hashtable)((Hashtable)entry.Value)["AchievementProperties"];
			AchievementsOffline ach = new AchievementsOffline();	
			ach.theID = int.Parse(properties["id"].ToString());
			ach.theTitle = properties["TitleToRead"].ToString();
			ach.theDescription = properties["Description"].ToString(); 
			ach.theImagePath = properties["ImageName"].ToString();
			ach.unlocked  = 0;
			achievementOffline.Add(ach);
			ach = null;
		}
		
		callback(true);
	}
	
	public void UpdateAchievementsTranslation()
	{
		if (achievementOffline != null)
		{
			string fileAchievements = "Achievements" + RootManager.Instance.languageManager.ReturnLanguageExtension();
			TextAsset text = Resources.Load("GameTextAssets/Text/" + fileAchievements, typeof(TextAsset)) as TextAsset;
			if (text == null)
			{
				Debug.LogError("Could not find file in Resources GameTextAssets/Texts folder: " + fileAchievements);
				return;
			}
			
			UpdateAchievementsLanguage();

			string json = text.text;
			Hashtable achievementsHashtable = (Hashtable)MiniJSON.jsonDecode(json);
			Hashtable achievementsList = (Hashtable)achievementsHashtable["AchievementsList"];
				
			// Entries are paired by position: the n-th decoded entry updates achievementOffline[n]
			// only if the two IDs agree, and otherwise that slot keeps its old text.
			int internalCount = 0;
			foreach(DictionaryEntry entry in achievementsList)
			{
				Hashtable properties = (Hashtable)((Hashtable)entry.Value)["AchievementProperties"];	
				AchievementsOffline ach = new AchievementsOffline();	
				//validate the id first:
				ach.theID = int.Parse(properties["id"].ToString());
				ach.theTitle = properties["TitleToRead"].ToString();
				ach.theDescription = properties["Description"].ToString(); 
				//validate that the ID is the same as the one recollected	
				if (achievementOffline[internalCount].theID == ach.theID)
				{
					achievementOffline[internalCount].theTitle = ach.theTitle;
					achievementOffline[internalCount].theDescription = ach.theDescription;
				}
				internalCount += 1;
				ach = null;
			}
		}
		else
		{
			Debug.Log("list empty");
		}
	}
 
	
	public void SetGameUI(string theName)
	{
		// DrawAchievement and HideDrawAchievement both go through gameUI, so this must run before
		// any unlock is shown.
		gameUI = GameObject.FindGameObjectWithTag(theName).GetComponent<GameUI>();
	}
	
	
	void TimerEndCheckStatusInterval(int theID, int theObjectID)
	{
		checkIntervalTimer.StartStopTimer(false, -1, -1);
		// Timer object ID 2 posts the held unlock and saves it; other IDs try the delayed path.
		if (theObjectID == 2)
		{
			AchievementUnlock(pendingAchievementNumber);
			RootManager.Instance.SavePreferences();
		}
		else
		{
			UnlockAchievementDelayed();
		}
	}
	
	void UnlockAchievementDelayed()
	{
		// Acts only while an unlock is marked. Clearing the flag here is what lets the retry in
		// AchievementUnlock post instead of waiting again.
		if (achievementUnlocked)
		{
			achievementUnlocked = false;
			Debug.Log(timeleft);
			checkIntervalTimer.waitingTime = timeleft + 0.3f;
			// The value 2 is the ID that TimerEndCheckStatusInterval treats as the posting case,
			// so the next completion calls AchievementUnlock with the flag already false.
			checkIntervalTimer.StartStopTimer(true, 1, 2);
		}
	}
	
	public int GetUnlockedAchievement(int number)
	{
		return achievementOffline[number].unlocked;
	}
	
	void PostAchievementOffline(int number)
	{
		achievementOffline[number].unlocked = 1;
		// Uses the sound loaded in InitAchievements and the gameUI set by SetGameUI.
		DrawAchievement(localizedString, achievementOffline[number].theTitle);
	}
	
	public void AchievementUnlock(int number)
	{
		// The number is stored even when it is posted at once, and a call made while the flag is
		// set overwrites any number still waiting.
		pendingAchievementNumber = number;
		// achievementUnlocked is cleared only in UnlockAchievementDelayed, so after the first post
		// every later call takes the timer path.
		if(!achievementUnlocked)
		{
			achievementUnlocked = true;

			PostAchievementOffline(number);
		}
		else
		{
			// Example: with 1.2 s of banner left, the wait is 1.5 s, so the retry lands just after
			// the current banner hides.
			checkIntervalTimer.waitingTime = timeleft + 0.3f;
			checkIntervalTimer.StartStopTimer(true, 1, 1);
		}
	}
	
	public void HideDrawAchievement()
	{
		isDrawingAchievement = false;
		timeleft = 3f;
		gameUI.HideDrawAchievement();
	}
	
	public void DrawAchievement(string textTitle, string textMsg)
	{
		SoundManager.instance.PlaySound(soundAchievements, 0.7f);
		
		isDrawingAchievement = true;
		gameUI.DrawAchievement(textTitle, textMsg);
	}

	public void Update()
	{
		checkIntervalTimer.UpdateTimer();
		
		// Time passes only while a banner is shown; at 60 fps about 180 frames take the 3 s down
		// to zero.
		if (isDrawingAchievement)
		{
			timeleft -= Time.deltaTime;	
		}
		
		if (timeleft <= 0)
		{
			timeleft = 3f;
			HideDrawAchievement();
		}
	}
	#endregion
}
