/*
 * Player-level checks of the main menu: each test boots the example with its own preferences
 * folder, drives it through the command helpers and reads back the screen text, UI labels,
 * RootManager state and the written Preferences.data. Several tests boot a second time against the
 * same folder to prove that a setting survives a restart. The first test instead deletes the
 * folder between boots, so its second start is again a first start.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void FirstStartTakesTheLanguageFromTheLocaleAndWritesThePreferences()
	{
		Boot("es_ES.UTF-8");
		// The menu music fades in: half a second after boot the volume still reads 0.0 to 0.3, and
		// by two seconds it has reached 0.50.
		Assert.Matches("menuMusic volume 0.[0-3]", Do("wait 0.5", "show"));
		string screen = Do("wait 1.5", "show");
		Assert.Contains("1 Jugador", screen);
		Assert.Contains("menuMusic volume 0.50", screen);
		Assert.Contains("<globalLanguage>_SPANISH</globalLanguage>", Prefs);
		// A first start fills the score table with five default rows, 5 up to 25, all under the
		// same default name.
		Assert.Equal(new[] { 5, 10, 15, 20, 25 }, RootManager.Instance.scoreTableMngr.GetTable().Select(row => row.score));
		Assert.All(RootManager.Instance.scoreTableMngr.GetTable(), row => Assert.Equal("player1", row.name));
		// The first start also writes six achievements, none of them unlocked.
		Assert.Equal(6, Regex.Matches(Prefs, "<unlocked>0</unlocked>").Count);

		// Without the folder the next boot is a first start again, so the locale is read once
		// more; an unknown locale falls back to English.
		Directory.Delete(folder, true);
		Boot("xx_YY.UTF-8");
		Assert.Contains("1 Player", Do("wait 2", "show"));
		Assert.Equal(LanguageType._ENGLISH, RootManager.Instance.globalLanguage);
	}

	[Fact]
	public void OptionsSwitchMusicAndSoundAndAreKeptByANewStart()
	{
		Boot();
		Assert.Contains("Sounds", Do("wait 2", "press OpenOptions", "wait 1", "show"));
		// Unticking music takes the menu music off the screen, and ticking it brings it back.
		Assert.DoesNotContain("menuMusic", Do("check music off", "show"));
		Assert.Contains("menuMusic", Do("check music on", "show"));
		Do("check music off", "check sound off", "press CloseOptions", "wait 1");
		Assert.Contains("<audioEnabled>false</audioEnabled>", Prefs);
		Assert.Contains("<musicEnabled>false</musicEnabled>", Prefs);

		// The second boot reads the same folder, so both boxes come up unticked and no menu music
		// plays.
		Boot();
		string screen = Do("wait 2", "press OpenOptions", "wait 1", "show");
		Assert.Contains("[ ] SoundCheckbox", screen);
		Assert.Contains("[ ] MusicCheckbox", screen);
		Assert.DoesNotContain("menuMusic", screen);
	}

	[Fact]
	public void LanguageRelabelsTheMenusAndIsKept()
	{
		Boot();
		Do("wait 2", "press OpenOptions", "wait 1", "select Catalan");
		Assert.Contains("Opcions", Do("show"));
		// Options and Scores are relabelled at once, but the Achievements title changes only after
		// the 0.8 s wait below.
		Assert.Equal("Puntuacions", Label("ScoresTitle"));
		Assert.Equal("Achievements", Label("AchievementsTitle"));
		Do("wait 0.8");
		Assert.Equal("Assoliments", Label("AchievementsTitle"));
		// The second row of the achievements grid carries the Catalan text of the wave 5
		// achievement.
		Assert.Equal("Arriba a l'onada 5", GameObject.Find("Grid").transform.GetChild(1).FindChild("Label").GetComponent<UILabel>().text);
		Assert.Contains("Opciones", Do("select Castellano", "show"));
		Assert.Contains("Options", Do("select English", "show"));
		// Catalan is chosen last so that the restart below shows it was saved.
		Do("select Catalan", "press CloseOptions", "wait 1");

		Boot();
		Assert.Contains("Opcions", Do("wait 2", "show"));
	}

	[Fact]
	public void HowToPlayShowsItsFourTextsAndGivesTheMenuBack()
	{
		Boot();
		string screen = Do("wait 2", "press Tutorial", "wait 1", "show");
		Assert.Contains("Bugs are marching toward your picnic.\n  Tap each bug", screen);
		Assert.Contains("Flying bugs are fast, so keep your eyes open.\n  If too many bugs", screen);
		Assert.DoesNotContain("1 Player", screen);
		Assert.Contains("1 Player", Do("press CloseHowTo", "wait 1.2", "show"));
	}

	[Fact]
	public void ScoresShowTheTableInItsOrderAndBlockOtherPanels()
	{
		Boot();
		// Renaming the first row in memory shows that the panel reads the live table and lists it
		// in stored order, lowest score first.
		RootManager.Instance.scoreTableMngr.GetTable()[0].name = "Ana";
		// The Options and Tutorial presses while the scores panel is open must change nothing on
		// the screen.
		string screen = Do("wait 2", "press OpenLeaderBoards", "wait 1", "press OpenOptions", "press Tutorial", "wait 1", "show");
		Assert.Contains("Scores\n  Ana\n  5\n  player1\n  10\n  player1\n  15\n  player1\n  20\n  player1\n  25\n", screen);
		Assert.DoesNotContain("Sounds", screen);
		Assert.DoesNotContain("bugs", screen);
		Assert.Contains("1 Player", Do("press CloseLeaderBoards", "wait 1.2", "show"));
	}

	[Fact]
	public void AchievementsShowTheirLocksFromTheScoresPanel()
	{
		Boot();
		// With the fifth entry unlocked in memory, five of the "locked" matches remain on the
		// screen.
		RootManager.Instance.logroMngr.achievementOffline[4].unlocked = 1;
		string screen = Do("wait 2", "press OpenLeaderBoards", "wait 1", "press OpenAchievements", "wait 1", "show");
		Assert.Contains("[locked]\n  Reach wave 20\n  Squash 100 moon ants\n  [locked]\n  Squash 100 crabs", screen);
		Assert.Equal(5, Regex.Matches(screen, "locked").Count);
		Assert.DoesNotContain("player1", screen);
		Assert.Contains("1 Player", Do("press CloseAchievements", "wait 1.2", "show"));
	}

	[Fact]
	public void MoreGamesCallsTheAdServiceAndTheMenuStaysUsable()
	{
		Boot();
		StringWriter log = new StringWriter();
		TextWriter error = Console.Error;
		// The ad call is seen only through its error-stream log; the stream is restored straight
		// after so that the asserts below write to the real one.
		Console.SetError(log);
		Do("wait 2", "press OpenMoreGames");
		Console.SetError(error);
		Assert.Contains("ChartBoostAndroid.showMoreApps", log.ToString());
		// After the call the menus are not left blocked, and Options still opens.
		Assert.False(RootManager.Instance.gameInMenus);
		Assert.Contains("Sounds", Do("press OpenOptions", "wait 1", "show"));
	}

	[Fact]
	public void NewGameChoosesALevelAndLoadsIt()
	{
		Boot();
		Assert.Contains("Choose a level", Do("wait 2", "press StartGame1P", "wait 1", "show"));
		// A quarter second after the press, the level button is mid-animation, scaled up and
		// turned, before the loading screen at 0.75 s and the level at 1.35 s.
		Do("press StartLevel2", "wait 0.25");
		Transform level2 = GameObject.Find("Level2").transform;
		Assert.InRange(level2.localScale.x, 100, 399);
		Assert.InRange(level2.eulerAngles.z, 1, 359);
		Assert.Contains("Loading...", Do("wait 0.5", "show"));
		string screen = Do("wait 0.6", "show");
		Assert.Contains("== MainGameLevel ==", screen);
		Assert.Contains("sprite Background: level2", screen);
		Assert.False(RootManager.Instance.is2PlayersMode);

		// A second boot starts a two-player game through the shared helper, which must set the
		// two-player flag.
		Boot();
		StartLevel(3, true);
		Assert.Contains("sprite Background: level3", Do("show"));
		Assert.True(RootManager.Instance.is2PlayersMode);
	}
}
