/*
 * Plays levels of the running game by advancing time, tapping enemies and pressing buttons, then
 * checking the text the screen shows. Each test boots the game and starts a level; together they
 * cover waves, scoring and combos, the picnic, achievements, game over, pause and two-player play.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class GamePlayTests : GameTest
{
	[Fact]
	public void WavesBeginAfterGetReadyAndSendTheirEnemiesOneAfterAnother()
	{
		Boot();
		StartLevel(1);
		Assert.DoesNotContain("enemy", WaitFor("Get ready 1"));
		string screen = WaitFor("enemy Ant");
		Assert.DoesNotContain("Get ready", screen);
		Assert.Single(Enemies(screen));
		// A second enemy arrives 2.1 seconds after the first, inside the 1.5 to 2.5 second delay
		// of the wave data.
		Assert.Equal(2, Enemies(Do("wait 2.1", "show")).Count);
		Foe[] before = Enemies(Do("wait 2", "show")).ToArray();
		Foe[] after = Enemies(Do("wait 0.5", "show")).ToArray();
		Assert.Equal(new[] { "Ant", "Ant", "Fly" }, after.Select(e => e.name));
		// 240 is the middle of the 480-pixel screen: both Ants keep their height and close in on
		// it sideways, while the Fly also changes height.
		for (int i = 0; i < 2; i++)
		{
			Assert.Equal(before[i].y, after[i].y);
			Assert.True(System.Math.Abs(after[i].x - 240) < System.Math.Abs(before[i].x - 240));
		}
		Assert.NotEqual(before[2].y, after[2].y);
		Assert.True(System.Math.Abs(after[2].x - 240) < System.Math.Abs(before[2].x - 240));
	}

	[Fact]
	public void TapsTakeHealthKillAndScoreWithCombos()
	{
		Boot();
		StartLevel(1);
		Tap(Enemies(WaitFor("enemy Fly")).First(e => e.name == "Ant"));
		// One tap takes the Ant to 50 health; the second kills it for 10 points.
		Assert.Equal(50, Enemies().First(e => e.name == "Ant").health);
		Tap(Enemies().First(e => e.name == "Ant"));
		Assert.Contains("Score 10", Do("show"));
		GameObject ant = EngineHost.Objects.First(go => go.name == "Ant");
		Tap(Enemies().First(e => e.name == "Fly"));
		string screen = Do("show");
		Assert.Contains("Score 30", screen);
		Assert.Contains("Combo 2X", screen);
		// The dead Ant object is still in place at once, and 0.6 seconds later it has been moved
		// to -4000, far below the 320-pixel screen.
		Assert.NotEqual(-4000, ant.transform.position.y);
		Do("wait 0.6");
		Assert.Equal(-4000, ant.transform.position.y);
	}

	[Fact]
	public void DeadMoonAntsAndCrabsAreCounted()
	{
		Boot();
		StartLevel(3);
		WaitFor("Wave completed", All);
		Assert.Equal(2, RootManager.Instance.ants);
		Do("press PauseGame", "press ExitGame", "wait 1");
		StartLevel(2);
		WaitFor("Wave completed", All);
		// The counters live on RootManager, so level 3's two Ants still count after leaving for
		// level 2.
		Assert.Equal(2, RootManager.Instance.crabs);
		Assert.Equal(2, RootManager.Instance.ants);
	}

	[Fact]
	public void EnemiesReachingThePicnicTakeTheirScoreOffAndSpoilIt()
	{
		Boot();
		StartLevel(1);
		Tap(Enemies(WaitFor("enemy Fly")).First(e => e.name == "Fly"));
		Assert.Contains("Score 10", Do("show"));
		Assert.Contains("sprite Picnic: picnic1", WaitFor("Score 0"));
		// The score stays at 0 as the picnic spoils further, rather than going below zero.
		Assert.Contains("Score 0", WaitFor("sprite Picnic: picnic2"));
		Assert.Contains("Score 0", WaitFor("sprite Picnic: picnic3"));
		Assert.Contains("Wave completed", WaitFor("Wave completed"));
	}

	[Fact]
	public void AWaveEndsWithItsMessagesAndTheWavesComeRound()
	{
		Boot();
		StartLevel(1);
		WaitFor("Wave completed", All);
		Assert.Matches("Well done!|Great job!|Nice tapping!|The picnic is safe!|Keep it up!|Bugs beware!|Awesome!", Do("wait 2.2", "show"));
		Assert.Equal(new[] { "Ant", "Spider" }, Enemies(WaitFor("enemy Spider")).Select(e => e.name));
		Assert.Contains("Get ready 3", WaitFor("Get ready 3", All));
		Assert.Contains("Get ready 4", WaitFor("Get ready 4", All));
		// The wave files hold waves 1 to 3, so wave 4 brings back wave 1's line-up.
		Assert.Equal(new[] { "Ant", "Ant", "Fly" }, Enemies(WaitFor("enemy Fly")).Select(e => e.name));
	}

	[Fact]
	public void ReachingWaveFiveUnlocksTheFirstAchievement()
	{
		Boot();
		StartLevel(1);
		WaitFor("enemy Ant");
		// Jumping the wave number to 4 makes the next wave 5. The unlock message shows first and
		// is gone 3.5 seconds later.
		RootManager.Instance.waveNumber = 4;
		Assert.Contains("Achievement unlocked", WaitFor("Wave 5", All));
		Assert.DoesNotContain("Wave completed", Do("wait 1", "show"));
		Assert.Contains("Wave completed", Do("wait 1.3", "show"));
		Assert.DoesNotContain("Achievement unlocked", Do("wait 1.2", "show"));
		Assert.Matches("<theID>0</theID>\\s*<unlocked>1</unlocked>", Prefs);
	}

	[Fact]
	public void GameOverWithATopScoreAsksForANameAndEntersIt()
	{
		Boot();
		StartLevel(1);
		WaitFor("Get ready 4", All);
		Assert.Contains("Level failed", WaitFor("Level failed"));
		int score = RootManager.Instance.GetScore();
		// The score must beat player1's top 25 so that the typed name goes first, with the old
		// rows kept in order below it.
		Assert.True(score > 25);
		Assert.True(RootManager.Instance.keyboard.active);
		Do("type Zoe");
		Assert.Equal(new[] { "Zoe:" + score, "player1:25", "player1:20", "player1:15", "player1:10" },
			RootManager.Instance.scoreTableMngr.GetTable().Select(row => row.name + ":" + row.score));
		Assert.Contains("Try again", WaitFor("Try again"));
	}

	[Fact]
	public void GameOverWithoutATopScoreOffersARetryOfTheSameWave()
	{
		Boot();
		StartLevel(1);
		string screen = WaitFor("Level failed");
		Assert.DoesNotContain("sprite Picnic", screen);
		Assert.DoesNotContain("Try again", screen);
		Assert.Null(RootManager.Instance.keyboard);
		Do("wait 2.1", "press RestartLevel");
		Assert.Contains("sprite Picnic: picnic1", WaitFor("Get ready"));
		Assert.Equal(new[] { "Ant" }, Enemies(WaitFor("enemy")).Select(e => e.name));
	}

	[Fact]
	public void PauseFreezesTheWaveAndExitGoesBackToTheMenu()
	{
		Boot();
		StartLevel(1);
		Assert.DoesNotContain("Pause", Do("wait 1.5", "press PauseGame", "show"));
		WaitFor("enemy Ant");
		string paused = Do("press PauseGame", "show");
		Assert.Contains("Pause", paused);
		// While paused, the enemies hold still for 3 seconds; half a second after unpausing they
		// have moved.
		Assert.Equal(Enemies(paused), Enemies(Do("wait 3", "show")));
		Assert.NotEqual(Enemies(paused), Enemies(Do("press UnPauseGame", "wait 0.5", "show")));
		Assert.Contains("Loading...", Do("press PauseGame", "press ExitGame", "show"));
		string menu = Do("wait 1", "show");
		Assert.Contains("== MainMenu ==", menu);
		Assert.Contains("sound menuMusic", menu);
	}

	[Fact]
	public void TwoPlayersScoreBySideAndTheWinnerIsShown()
	{
		Boot();
		StartLevel(1, true);
		// Enemies right of x 240 belong to player 2; the test waits until two are on that side.
		Foe[] right = Enemies(WaitFor(screen => Enemies(screen).Count(e => e.x > 240) == 2)).Where(e => e.x > 240).ToArray();
		Foe ant = right.Single(e => e.name == "Ant");
		Tap(ant);
		Tap(ant);
		Tap(right.Single(e => e.name == "Fly"));
		// Player 2 gets the same 30 points and 2X combo as one player would, and only Combo2 is
		// shown.
		Assert.Equal("Score 30", Label("Score2"));
		Assert.Equal("Combo 2X", Label("Combo2"));
		Assert.True(GameObject.Find("Combo2").GetComponent<UILabel>().enabled);
		Assert.False(GameObject.Find("Combo1").GetComponent<UILabel>().enabled);
		Assert.Contains("Winner  2", WaitFor("Winner"));
		Assert.Equal("Score 0", Label("Score1"));
		Assert.Matches("Good match!|Ready for a rematch?", Do("wait 3", "show"));
	}
}
