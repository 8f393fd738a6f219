/*
 * Unit checks of three pieces the game uses: TimerClass driven frame by frame, SaveData writing
 * and reading DataStorage, and FadePanel calling a receiver method by name. The timer and fade
 * tests reset the engine host instead of booting the game, and the save test only points the data
 * path at the test's folder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TimerSaveAndFadeTests : GameTest
{
	[Fact]
	public void TimerFiresWithItsIdsOnceItsTimeIsReachedAndNotWhilePaused()
	{
		EngineHost.Reset();
		TimerClass timer = new TimerClass { waitingTime = 0.5f };
		List<(int, int)> fired = new List<(int, int)>();
		timer.E_EvntTimerClassCompleted += (id, objectId) => fired.Add((id, objectId));
		timer.StartStopTimer(true, 3, 7);
		// Fifteen plus twelve running frames are not enough for 0.5 s and six more are; the sixty
		// paused frames between add nothing.
		Run(timer, 15);
		timer.PauseTimer(true);
		Run(timer, 60);
		timer.PauseTimer(false);
		Run(timer, 12);
		Assert.Empty(fired);
		Run(timer, 6);
		Assert.NotEmpty(fired);
		Assert.All(fired, ids => Assert.Equal((3, 7), ids));
		int count = fired.Count;
		// Stopping, with -1 ids, must end all further firing.
		timer.StartStopTimer(false, -1, -1);
		Run(timer, 60);
		Assert.Equal(count, fired.Count);
	}

	static void Run(TimerClass timer, int frames)
	{
		// Each frame moves the engine clock before the timer reads it.
		for (int i = 0; i < frames; i++)
		{
			EngineHost.Frame();
			timer.UpdateTimer();
		}
	}

	[Fact]
	public void SaveDataReadsBackWhatItWroteAndNullWithoutAFile()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
		// Before anything is saved, Load gives null.
		Assert.Null(SaveData.Load("Preferences.data", typeof(DataStorage)));
		DataStorage data = new DataStorage { musicEnabled = true, globalLanguage = LanguageType._CATALAN, antsKilled = 3, crabsKilled = 4 };
		data.scoreTable.Add(new ScoreTable { score = 30, name = "Ana" });
		data.achievementOffline.Add(new AchievementsOffline { theID = 2, unlocked = 1, theTitle = "Wave 15" });
		SaveData.Save(data, "Preferences.data");

		DataStorage read = (DataStorage)SaveData.Load("Preferences.data", typeof(DataStorage));
		// audioEnabled was never set, so it reads back false.
		Assert.False(read.audioEnabled);
		Assert.True(read.musicEnabled);
		Assert.Equal(LanguageType._CATALAN, read.globalLanguage);
		Assert.Equal((3, 4), (read.antsKilled, read.crabsKilled));
		Assert.Equal(("Ana", 30), (read.scoreTable[0].name, read.scoreTable[0].score));
		Assert.Equal((2, 1, "Wave 15"), (read.achievementOffline[0].theID, read.achievementOffline[0].unlocked, read.achievementOffline[0].theTitle));
	}

	[Fact]
	public void FadePanelReportsWhenItsFadeEndsAndOnlyWithAFunction()
	{
		EngineHost.Reset();
		Receiver receiver = new GameObject("Receiver").AddComponent<Receiver>();
		FadePanel fade = new GameObject("Panel").AddComponent<FadePanel>();
		fade.receiver = receiver.gameObject;
		fade.duration = 1f;
		UILabel label = new GameObject("Label").AddComponent<UILabel>();
		label.transform.parent = fade.transform;
		fade.functionName = "Done";
		// At half the one-second fade the label alpha is near 0.5 and no call has been made; by
		// 1.1 s it is 0 with exactly one call.
		fade.RestoreValuesToFade();
		Host.Wait(0.5f);
		Assert.InRange(label.alpha, 0.4f, 0.6f);
		Assert.Equal(0, receiver.calls);
		Host.Wait(0.6f);
		Assert.Equal(0f, label.alpha);
		Assert.Equal(1, receiver.calls);

		// With an empty function name, restarting sets the alpha back to 1 and a full fade makes
		// no call.
		fade.functionName = string.Empty;
		fade.RestoreValuesToFade();
		Assert.Equal(1f, label.alpha);
		Host.Wait(1.1f);
		Assert.Equal(1, receiver.calls);
	}

	/// <summary>
	/// Counts calls of its private Done, which the panel can reach only by name.
	/// </summary>
	public class Receiver : MonoBehaviour
	{
		public int calls;

		void Done()
		{
			calls++;
		}
	}
}
