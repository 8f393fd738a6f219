/*
 * Runs a level scene. It resets the shared score and wave count, picks the level background, swaps
 * menu music for game music, and then reacts to wave manager events. Kills become combo-multiplied
 * score updates, and finished waves advance the wave count and show the end-of-wave screen.
 * Enemies reaching the picnic wear down its lives until game over, which shows either a message or
 * the name keyboard; when the name is entered, control comes back through CallGameOver.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {
	public tk2dSprite backgroundSprite;
	public tk2dSprite picnicSprite;
	private GameUI gameUI;
	public WaveManager waveManager;
	private int combo1PSolo = 0;
	private int combo1P = 0;
	private int combo2P = 0;
	/// <summary>
	/// Combo windows in seconds. Update drains one only while its counter is above zero and refills
	/// it to 1.5 when it runs out.
	/// </summary>
	private float timerCombo1P = 1.5f, timerCombo2P = 1.5f, timerCombo1PSolo = 1.5f;
	private int picnicLife = 3;
	private bool isGameover;

	private void Start(){
		
		RootManager.Instance.waveNumber = 1;
		gameUI = GetComponent<GameUI>();
		this.waveManager.E_EvntSentEnemyDead += UpdateScoreUI;
		this.waveManager.E_EvntWaveLevelComplete += UpdateEndWave;
		this.waveManager.E_EvntWaveEnemyHitPicnic += UpdateHitPicnic;
		RootManager.Instance.GlobalScore = 0;
		switch(RootManager.Instance.currentLevelNumber){
		case 1:
			backgroundSprite.spriteId = backgroundSprite.GetSpriteIdByName("level1");
			break;
		case 2:
			backgroundSprite.spriteId = backgroundSprite.GetSpriteIdByName("level2");
			break;
		case 3:
			backgroundSprite.spriteId = backgroundSprite.GetSpriteIdByName("level3");
			break;
		default:
			Debug.Log("level not created");
			break;
		}

		if (SoundManager.instance.musicActive){
			// Skipped when game music is already playing, so it is not restarted.
			if (!SoundManager.instance.IsAudioPlaying(RootManager.Instance.bgMusic)) {
				
				//fade un sonjo y reproducir BG
			    StartCoroutine(SoundManager
			               .instance
			               .FadeAudio(0.7f, RootManager.Instance.menuMusic, 0.5f, false, Fade.Out));
			    // Menu music fades from 0.5 to silence over 0.7 seconds and is stopped, while game
			    // music starts muted and rises to 0.5 over 2 seconds; both fades run at once.
			    SoundManager.instance.PlayMusic(RootManager.Instance.bgMusic, 0f); // El valor seria RootManager.Instance.musicVolume, pero lo he puesto a 0 para poder hacer el fade in despues
			    StartCoroutine(SoundManager
			               .instance
			               .FadeAudio(2f, RootManager.Instance.bgMusic, 0.5f, false, Fade.In));
			}
		}

		RestartValues();
		// The root manager outlives the scene, so OnDisable removes this handler.
		RootManager.Instance.E_EvntEndAddingScore += CallGameOver; //Para que venga a llamarhora después de poner el nombre con el teclado
	}

	private void OnDisable(){
		RootManager.Instance.E_EvntEndAddingScore -= CallGameOver;
		this.waveManager.E_EvntSentEnemyDead -= UpdateScoreUI;
		this.waveManager.E_EvntWaveLevelComplete -= UpdateEndWave;
		this.waveManager.E_EvntWaveEnemyHitPicnic -= UpdateHitPicnic;
	}	

	private void RestartValues(){
		isGameover = false;
		combo1P = 0;
		combo2P = 0;
		combo1PSolo = 0;
		picnicLife = 3;
		picnicSprite.gameObject.active = true;
		picnicSprite.spriteId = picnicSprite.GetSpriteIdByName("picnic1");
	}

	/// <summary>
	/// Only kills raise a combo, and a combo above one multiplies the hit score: three 100-point
	/// kills in one window send 100, 200 and 300 to the UI.
	/// </summary>
	private void UpdateScoreUI(int theScore,bool isKilled,bool isPlayer2){
		
		if (RootManager.Instance.is2PlayersMode){
			if (isPlayer2){
				//2P
				if (isKilled)
					combo2P++;

				if (combo2P > 1){
					SoundManager.instance.PlaySound(RootManager.Instance.explosionComboSnd);
					gameUI.UpdateScores((theScore * combo2P), true);
					gameUI.UpdateCombo(combo2P, true);
				} else{
					gameUI.UpdateScores(theScore, true);
				}

			} else {
				//1P
				if (isKilled)
					combo1P++;

				if (combo1P > 1){
					SoundManager.instance.PlaySound(RootManager.Instance.explosionComboSnd);
					gameUI.UpdateScores((theScore * combo1P),false);
					gameUI.UpdateCombo(combo1P,false);
				} else {
					gameUI.UpdateScores(theScore, false);
				}
			}
		} else {
			//1P solo
			if (isKilled)
				combo1PSolo++;

			if (combo1PSolo > 1){
				SoundManager.instance.PlaySound(RootManager.Instance.explosionComboSnd);
				gameUI.UpdateScores((theScore * combo1PSolo),isPlayer2);
				gameUI.UpdateCombo(combo1PSolo, false);
			} else {
				gameUI.UpdateScores(theScore, false);
			}
		}
	}

	/// <summary>
	/// The count rises before the achievement check, so finishing wave 4 can unlock the wave-5
	/// achievement. The end-of-wave screen waits 2.5 seconds after an unlock and 1 second
	/// otherwise.
	/// </summary>
	private void UpdateEndWave(){
		if (!isGameover){
			RootManager.Instance.waveNumber++;
			
			if (RootManager.Instance.CheckAchievements())
				Invoke("ShowEndWave", 2.5f);
			else
				Invoke("ShowEndWave", 1f);
	}
	}

	private void ShowEndWave(){
		// Checked again because the game can end during the delay.
		if (!isGameover){
			gameUI.EndWave();
			SoundManager.instance.PlaySound(RootManager.Instance.endWaveSnd);
		}
	}

	private void UpdateHitPicnic(){
		// The fourth hit reaches -1 and ends the game; later hits fall to the default case, so
		// GameOver runs once.
		picnicLife --;

		switch (picnicLife){
		case 2:
			picnicSprite.spriteId = picnicSprite.GetSpriteIdByName("picnic1");
			break;
		case 1:
			picnicSprite.spriteId = picnicSprite.GetSpriteIdByName("picnic2");
			break;
		case 0:
			picnicSprite.spriteId = picnicSprite.GetSpriteIdByName("picnic3");
			break;
		case -1:
			picnicSprite.gameObject.active = false;
			isGameover = true;
			GameOver();
			break;
		default:
			break;
		}
	}

	private void RestartLevel(){
		RestartValues();
		RootManager.Instance.GlobalScore = 0;
		waveManager.RestartWave();
	}

	private void GameOver(){
		//Check si tiene un highscore
		isGameover = true;
		SoundManager.instance.PlaySound(RootManager.Instance.risaFinalSnd);
		// The name keyboard opens when the score beats the lowest table entry.
		if (!RootManager.Instance.CanAddNewScore()){
			gameUI.GameOverMessage();
		} else {
			gameUI.ShowGameOverWithKeyboard();
			RootManager.Instance.OpenKeyboard();
		}
	}

	private void CallGameOver(){
		gameUI.CallOnlyGameOver();
	}

	private void RestartTheWave() {
		waveManager.StartWaves();
	}
	
	// Update is called once per frame
	void Update () {
		// A window counts from a combo's first kill, since kills do not refill the timer.
		if (RootManager.Instance.is2PlayersMode){
			if (combo1P > 0)
				timerCombo1P -= Time.deltaTime;
			
			if (timerCombo1P <= 0){
				combo1P = 0;
				timerCombo1P = 1.5f;
			}
			
			if (combo2P > 0)
				timerCombo2P -= Time.deltaTime;
			if (timerCombo2P <= 0){
				combo2P = 0;
				timerCombo2P = 1.5f;
			}
		} else {
			if (combo1PSolo > 0)
				timerCombo1PSolo -= Time.deltaTime;

			if (timerCombo1PSolo <= 0){
				combo1PSolo = 0;
				timerCombo1PSolo = 1.5f;
			}
		}
	}
}
