using System;
using System.Collections.Generic;

/// <summary>
/// What RootManager saves between runs: sound and music flags, language, score table,
/// achievements and kill counts.
/// </summary>
[Serializable]
public class DataStorage
{
	public bool audioEnabled;
	public bool musicEnabled;
	public LanguageType globalLanguage;
	public List<ScoreTable> scoreTable = new List<ScoreTable>();
	public List<AchievementsOffline> achievementOffline = new List<AchievementsOffline>();
	public int antsKilled;
	public int crabsKilled;
}
