/*
 * Regression checks that replay particular gameplay paths. Most start level 1 and use WaitFor to
 * tap chosen enemies until a text appears; others set RootManager, GameManager, Enemy or
 * SoundManager state directly before or during play. Each then asserts on screen text, the enemy
 * list or the saved data.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RegressionTests : GameTest
{
	[Fact]
	public void ASecondGameStartsFromZero()
	{
		Boot();
		StartLevel(1);
		WaitFor("Score 10", e => e.name == "Ant");
		Do("press PauseGame", "press ExitGame", "wait 1");
		StartLevel(1);
		// The second game waits for any nonzero score; it must read exactly 10, one ant, so
		// nothing is carried over from the first game.
		Assert.Contains("Score 10", WaitFor(screen => Regex.IsMatch(screen, "Score [1-9]"), e => e.name == "Ant"));
		Assert.Equal(10, RootManager.Instance.GetScore());
	}

	[Fact]
	public void ATapCountsBesideAFingerRestingOnTheScreen()
	{
		Boot();
		StartLevel(1);
		Foe ant = Enemies(WaitFor(screen => Enemies(screen).Any(e => e.name == "Ant" && e.x > 0 && e.x < 480))).First();
		// A resting touch at 240,10 and a new touch on the ant arrive in the same frame; the first
		// listed enemy must then be down to health 50.
		EngineHost.SetTouches(new Touch { phase = TouchPhase.Stationary, position = new Vector2(240, 10) },
			new Touch { phase = TouchPhase.Began, position = new Vector2(ant.x, ant.y) });
		EngineHost.Frame();
		// The touches are cleared so that later frames do not repeat them.
		EngineHost.SetTouches();
		Assert.Equal(50, Enemies().First().health);
	}

	[Fact]
	public void ANewHighScoreIsSaved()
	{
		Boot();
		RootManager.Instance.GlobalScore = 40;
		RootManager.Instance.CanAddNewScore();
		RootManager.Instance.OpenKeyboard();
		RootManager.Instance.gameInMenus = true;
		Do("type Zoe");
		// The restart reads the table back from the preferences, with the new 40 at the top.
		Boot();
		Assert.Contains("Scores\n  Zoe\n  40\n", Do("wait 2", "press OpenLeaderBoards", "wait 1", "show"));
	}

	[Fact]
	public void ReusedEnemiesComeBackWithTheirRaiseAndFlyTheirPath()
	{
		Boot();
		StartLevel(1);
		WaitFor("Get ready 2", e => e.name == "Ant");
		// The wave 2 ant comes back from reuse with its raised health of 110.
		Assert.Equal(110, Enemies(WaitFor("enemy Ant")).Single().health);
		Assert.Contains("Get ready 4", WaitFor("Get ready 4", All));
	}

	[Fact]
	public void ASecondAchievementInASessionIsShownAndKept()
	{
		Boot();
		StartLevel(1);
		Assert.Contains("Achievement unlocked", WaitFor("Wave 5", All));
		for (int wave = 6; wave <= 9; wave++)
			WaitFor("Get ready " + wave, All);
		Assert.Contains("Achievement unlocked", WaitFor("Wave 10", All));
		Boot();
		Assert.Contains("Achievements\n  Reach wave 5\n  Reach wave 10\n  [locked]\n  Reach wave 15",
			Do("wait 2", "press OpenAchievements", "wait 1", "show"));
	}

	[Fact]
	public void AScoreBelowTheTopStillEntersTheTable()
	{
		Boot();
		// Twelve lies between 10 and 15, so it enters the table between them and the lowest row,
		// 5, drops out, leaving five rows.
		RootManager.Instance.GlobalScore = 12;
		Assert.True(RootManager.Instance.CanAddNewScore());
		RootManager.Instance.OpenKeyboard();
		RootManager.Instance.gameInMenus = true;
		Do("type Zoe");
		Assert.Equal(new[] { "player1:25", "player1:20", "player1:15", "Zoe:12", "player1:10" },
			RootManager.Instance.scoreTableMngr.GetTable().Select(row => row.name + ":" + row.score));
	}

	[Fact]
	public void FliersReachThePicnicOnALevelsOnlyPath()
	{
		Boot();
		StartLevel(1);
		// Removing paths 1 to 3 leaves only path 0; with no taps the fliers must still reach the
		// picnic and fail the level.
		GameObject.Find("UI").GetComponent<GameManager>().waveManager.pathList.RemoveRange(1, 3);
		Assert.Contains("Level failed", WaitFor("Level failed"));
	}

	[Fact]
	public void FastFliersDoNotOvershootTheirWaypoints()
	{
		Boot();
		StartLevel(1);
		// Every fly is sped up to 72; the level must still fail, so the fliers keep landing on
		// their waypoints.
		foreach (Enemy enemy in EngineHost.Objects.Select(go => go.GetComponent<Enemy>()).Where(e => e != null && e.enemyClass == EnemyClass.Fly))
			enemy.movementSpeed = 72;
		Assert.Contains("Level failed", WaitFor("Level failed"));
	}

	[Fact]
	public void ADestroyedSoundPlaysAgainAndStoppingAllMusicStopsEverySound()
	{
		Boot();
		Do("wait 2");
		AudioClip music = RootManager.Instance.bgMusic;
		// A sound that was stopped and destroyed must load and play again at its new volume.
		SoundManager.instance.StopAndDestroySound(music, true);
		SoundManager.instance.LoadSound(music, 0.7f, true);
		SoundManager.instance.PlayMusic(music);
		Assert.Contains("sound bgMusic volume 0.70", Do("show"));
		SoundManager.instance.StopAllMusic();
		Do("wait 1.5");
		// Stopping twice, with a wait between, must leave no sound on the screen and no Audio2D_
		// object.
		SoundManager.instance.StopAllMusic();
		Assert.DoesNotContain("  sound ", Do("show"));
		Assert.DoesNotContain(EngineHost.Objects, go => go.name.StartsWith("Audio2D_"));
	}
}
