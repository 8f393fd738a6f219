/*
 * Persistent singleton that outlives scene loads and holds game-wide state: score, wave number,
 * play mode, sound and music switches, language, kill counts, achievements and the high-score
 * table. Its sound and music setters forward to SoundManager, and its pause setter raises
 * E_EventGamePaused. Start loads saved preferences from Preferences.data and registers every clip
 * with SoundManager; SavePreferences writes the same fields back. Update watches the on-screen
 * keyboard and, once a name has been entered, records the score and raises E_EvntEndAddingScore.
 */
using UnityEngine;
using System;

public class RootManager : MonoBehaviour {

	private int _GlobalScore = 0;
	private bool _soundEnabled;
	private bool _musicEnabled;
	[HideInInspector]
	public int currentLevelNumber;
	private bool _gameinPause;
	private int _waveNumber;
	[HideInInspector]
	public bool NoMoreWaves;
	[HideInInspector]
	public bool is2PlayersMode;
	/// <summary>
	/// Score that CanAddNewScore copies from GlobalScore and SetTotalScore writes to the table.
	/// </summary>
	private int TotalScore;
	[HideInInspector]
	public bool gameInMenus = false;

	[HideInInspector]
	public LanguageType globalLanguage;

	[HideInInspector]
	public LanguageManager languageManager;

	public AchievementManager logroMngr;

	public ScoreTableManager scoreTableMngr;

	public delegate void EventGamePaused(bool _pausedValue);
	public event EventGamePaused E_EventGamePaused;

	public int GlobalScore{
		get { return _GlobalScore; }
		set { _GlobalScore = value; }
	}

	public bool soundEnabled {
		get { return _soundEnabled; }
		set { _soundEnabled = value; 
			SoundManager.instance.soundsActive = _soundEnabled;}
	}

	public bool musicEnabled {
		get { return _musicEnabled; }
		set { _musicEnabled = value; 
			SoundManager.instance.musicActive = _musicEnabled;}
	}

	/// <summary>
	/// Every assignment raises E_EventGamePaused with the new value, even when the value is
	/// unchanged.
	/// </summary>
	[HideInInspector]
	public bool gameinPause {
		get { return _gameinPause; }
		set { _gameinPause = value;
			if (E_EventGamePaused != null){
				E_EventGamePaused(_gameinPause);
			}
		}
	}

	[HideInInspector]
	public int waveNumber {
		get { return _waveNumber; }
		set { _waveNumber = value;}
	}


	public AudioClip menuMusic;
	public AudioClip bgMusic;
	public AudioClip endWaveSnd;
	public AudioClip explosionComboSnd;
	public AudioClip jelouSnd;
	public AudioClip risaFinalSnd;
	public AudioClip enemyDeadSnd;
	public TouchScreenKeyboard keyboard;
	
	[HideInInspector]
	public int crabs = 0;
	[HideInInspector]
	public int ants = 0;

	public static RootManager Instance = null;
	public System.Random randomGenerator;
	public delegate void EvntLoadNextWave();
	public event EvntLoadNextWave E_EvntLoadNextWave;

	public delegate void EvntEndAddingScore ();
	public event EvntEndAddingScore E_EvntEndAddingScore;
	
	private DataStorage dataSaved = new DataStorage();
	private bool dataLoaded;

	/// <summary>
	/// Instance is set here, before any Start in the loaded scene, so other components can reach
	/// this object from their own Start.
	/// </summary>
	private void Awake () {
		Instance = this;
		DontDestroyOnLoad (gameObject);
		Application.targetFrameRate = 60;
		logroMngr = new AchievementManager();
		scoreTableMngr = new ScoreTableManager();
		globalLanguage = LanguageType._NONE;
		languageManager = new LanguageManager();
		languageManager.SetNewLanguage(globalLanguage);
	}
	
	void Start () {
		
		// Seeded from the current millisecond, so runs get different sequences.
		randomGenerator = new System.Random(System.DateTime.Now.Millisecond);
		waveNumber = 1;
		// Defaults that LoadPreferences overrides when saved data exists. The setters need
		// SoundManager.instance to be set already.
		soundEnabled = true;
		musicEnabled = true;
		//Load data saved
		LoadPreferences();

		// Each clip is registered once with its volume and looping; other code plays it by clip
		// through SoundManager.
		SoundManager.instance.LoadSound(menuMusic, 0.7f, true);
		SoundManager.instance.LoadSound(bgMusic, 0.7f, true);
		SoundManager.instance.LoadSound(endWaveSnd, 0.5f, false);
		SoundManager.instance.LoadSound(explosionComboSnd, 0.5f, false);
		SoundManager.instance.LoadSound(jelouSnd, 0.5f, false);
		SoundManager.instance.LoadSound(risaFinalSnd, 0.5f, false);
		SoundManager.instance.LoadSound(enemyDeadSnd, 0.35f, false);	

		ChartBoostAndroid.init("YOUR_CHARTBOOST_APP_ID",
		                       "YOUR_CHARTBOOST_APP_SIGNATURE");
		ChartBoostAndroid.cacheInterstitial();
		ChartBoostAndroid.cacheMoreApps();
		
	}

	public void RootDelegateNextWave(){
		if (E_EvntLoadNextWave != null)
			E_EvntLoadNextWave();
	}

	private void SetTotalScore() {
		// Uses the total stored by CanAddNewScore and the typed name. The table keeps its length,
		// and preferences are saved once the callback reports success.
		scoreTableMngr.UpdateScoreTable(TotalScore, inputFromKeyboard,
		                                (bool success) => { 
			if (success) { SavePreferences(); }
		});
	}

	public bool CanAddNewScore(){
		TotalScore = GlobalScore;
		// The comparison is strict, so a score equal to the lowest entry does not qualify.
		if (TotalScore > scoreTableMngr.GetLowestScore()){
			return true;
		}else{
			return false;
		}
	}

	public void SetScore(int _score){
		
		GlobalScore += _score;
		
		// Clamps at zero: 30 plus -50 leaves 0.
		if (GlobalScore < 0)
			GlobalScore = 0;
		
	}

	public int GetScore(){
		return GlobalScore;
	}

	public string inputFromKeyboard = String.Empty;
	
	public void OpenKeyboard(){
		keyboard = TouchScreenKeyboard.Open(inputFromKeyboard, TouchScreenKeyboardType.Default);

	}
	#region Save and Load and Achievements
	/// <summary>
	/// Copies the current settings, kill counts, achievements and score table into the stored
	/// object and writes it to Preferences.data.
	/// </summary>
	public void SavePreferences(){
		
		dataSaved.audioEnabled = soundEnabled;
		dataSaved.musicEnabled = musicEnabled;
		dataSaved.globalLanguage = globalLanguage;
		dataSaved.scoreTable = scoreTableMngr.scoreTable;
		dataSaved.achievementOffline = logroMngr.achievementOffline;
		dataSaved.antsKilled = ants;
		dataSaved.crabsKilled = crabs;
		
		SaveData.Save(dataSaved, "Preferences.data");
	}
	
	public void LoadPreferences(){
		// Null when nothing could be loaded, which sends the run into the first-run branch that
		// builds defaults.
		dataSaved = (DataStorage)SaveData.Load("Preferences.data", typeof(DataStorage));
		if (dataSaved != null){
			dataLoaded = true;
			soundEnabled = dataSaved.audioEnabled;
			musicEnabled = dataSaved.musicEnabled;
			
			globalLanguage = dataSaved.globalLanguage;
			languageManager.SetNewLanguage(globalLanguage); // In case I save a new language
			ants = dataSaved.antsKilled;
			crabs = dataSaved.crabsKilled;
			logroMngr.achievementOffline = dataSaved.achievementOffline;
			logroMngr.InitAchievements();
			scoreTableMngr.scoreTable = dataSaved.scoreTable;
		}
		else {
			dataSaved = new DataStorage();
			dataSaved.audioEnabled = soundEnabled;
			dataSaved.musicEnabled = musicEnabled;
			ants = dataSaved.antsKilled;
			crabs = dataSaved.crabsKilled;
			logroMngr.InitAchievements();
			logroMngr.ReadAchievementsFile( (bool success) => {
				if (success) { }
			});
			scoreTableMngr.InitScoreTable();
			dataSaved.achievementOffline = logroMngr.achievementOffline;
			dataSaved.scoreTable = scoreTableMngr.scoreTable;
			
			dataLoaded = false;
		}
		
		
		// Runs only on first run. The device locale picks English, Spanish or Catalan, anything
		// else gives English, and the result is saved at once.
		if (!dataLoaded){
			using (AndroidJavaClass javaClass = new AndroidJavaClass("java.util.Locale")){
				using (AndroidJavaObject javaLocale = javaClass.CallStatic<AndroidJavaObject>("getDefault")){
					if (globalLanguage == LanguageType._NONE){
						if(javaLocale.Call<string> ("getLanguage") == "en" ){ globalLanguage = LanguageType._ENGLISH;}
						else if(javaLocale.Call<string> ("getLanguage") == "es" ){ globalLanguage = LanguageType._SPANISH;}
						else if(javaLocale.Call<string> ("getLanguage") == "ca" ){ globalLanguage = LanguageType._CATALAN;}
						else {globalLanguage = LanguageType._ENGLISH;} //Sin esta última línea quedaria en NONE
						
						languageManager.SetNewLanguage(globalLanguage); // In case I save a new language
					}else{
						languageManager.SetNewLanguage(globalLanguage); // In case I save a new language
					}
					dataSaved.globalLanguage = globalLanguage;
				}
			}

			
			SavePreferences();
		}
	}

	/// <summary>
	/// Unlocks at most one achievement per call: the first one whose condition holds and that is
	/// not yet unlocked. It saves right away, and true makes GameManager wait longer before the
	/// end-of-wave screen.
	/// </summary>
	public bool CheckAchievements(){
		//Chek if a new achievement can be added
		if (waveNumber == 5 && logroMngr.GetUnlockedAchievement(0) != 1){
			logroMngr.AchievementUnlock(0);
			SavePreferences();
			return true;
		}
		if (waveNumber == 10 && logroMngr.GetUnlockedAchievement(1) != 1){
			logroMngr.AchievementUnlock(1);
			SavePreferences();
			return true;
		}
		if (waveNumber == 15 && logroMngr.GetUnlockedAchievement(2) != 1){
			logroMngr.AchievementUnlock(2);
			SavePreferences();
			return true;
		}
		if (waveNumber == 20 && logroMngr.GetUnlockedAchievement(3) != 1){
			logroMngr.AchievementUnlock(3);
			SavePreferences();
			return true;
		}
		if (ants >= 100 && logroMngr.GetUnlockedAchievement(4) != 1){
			logroMngr.AchievementUnlock(4);
			SavePreferences();
			return true;
		}
		if (crabs >= 100 && logroMngr.GetUnlockedAchievement(5) != 1){
			logroMngr.AchievementUnlock(5);
			SavePreferences();
			return true;
		}
		
		return false;
	}
	#endregion	


	void Update () {
		
		logroMngr.Update();
		
		// Copies the typed text every frame so the name is current when input ends.
		if (keyboard != null && keyboard.active){
			inputFromKeyboard = keyboard.text;
		}
		// Clearing keyboard and gameInMenus makes this block run once per entry; the score is
		// recorded before E_EvntEndAddingScore fires.
		if (keyboard != null && keyboard.done  && Instance.gameInMenus){
			SetTotalScore();
			if (E_EvntEndAddingScore != null){
				E_EvntEndAddingScore();
			}
			Instance.gameInMenus = false;
			keyboard = null;
		}
	}
}
