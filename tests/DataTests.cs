/*
 * Checks the game's data readers on the data it ships with: the text strings for a language and
 * their fallback, the wave lists of levels 1 to 3, and the achievement list in three languages.
 */
using System.Linq;
using Xunit;

public class DataTests : GameTest
{
	[Fact]
	public void ALanguageWithoutFilesFallsBackToEnglish()
	{
		LanguageManager manager = new LanguageManager();
		manager.ReadJsonFileWithStrings("MainGameText", LanguageType._CATALAN);
		Assert.Equal("Nivell fallit", manager.TextStrings["LevelFailed"]);
		// The same manager is read again, so the English text for Italian must replace the Catalan
		// text. The count of 18 pins how many strings are left after the second read.
		manager.ReadJsonFileWithStrings("MainGameText", LanguageType._ITALIAN);
		Assert.Equal("Level failed", manager.TextStrings["LevelFailed"]);
		Assert.Equal(18, manager.TextStrings.Count);
	}

	[Fact]
	public void EachLevelsWavesComeSortedWithTheirEnemiesLinedUp()
	{
		for (int level = 1; level <= 3; level++)
		{
			LoadWavesBase waves = new LoadWavesBase();
			bool loaded = false;
			// loaded is checked right after the call, so the test relies on the callback having
			// run before InitWaveStats returns.
			waves.InitWaveStats("WaveListLevel" + level, success => loaded = success);
			Assert.True(loaded);
			Assert.Equal(new short[] { 1, 2, 3 }, waves.waveDataList.Select(wave => wave.waveNumber));
			foreach (WaveData wave in waves.waveDataList)
			{
				Assert.Equal(wave.prefabEnemiesNames, wave.listTypeOfEnemy.Select(enemyClass => enemyClass.ToString()));
				Assert.Equal(wave.prefabEnemiesNames.Count, wave.listOfEnemiesPerPrefab.Count);
				Assert.All(wave.listOfEnemiesPerPrefab, count => Assert.InRange(count, 1, 2));
				Assert.InRange(wave.delayBetweenEnemies, 1.5f, 2.5f);
			}
		}
	}

	[Fact]
	public void TheSixAchievementsComeInIdOrderInEachLanguage()
	{
		Boot();
		foreach (var (language, crabs) in new[] { (LanguageType._ENGLISH, "Squash 100 crabs"), (LanguageType._SPANISH, "Aplasta 100 cangrejos"), (LanguageType._CATALAN, "Aixafa 100 crancs") })
		{
			// The achievement list is read again after each language change, and the text of its
			// sixth entry shows which language's file was read.
			RootManager.Instance.languageManager.SetNewLanguage(language);
			RootManager.Instance.logroMngr.ReadAchievementsFile(success => Assert.True(success));
			Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, RootManager.Instance.logroMngr.achievementOffline.Select(a => a.theID));
			Assert.Equal(crabs, RootManager.Instance.logroMngr.achievementOffline[5].theDescription);
		}
	}
}
