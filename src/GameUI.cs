/*
 * In-game NGUI HUD controller for score, combo, wave messages, pause, game over and achievements.
 * Start loads the "MainGameText" strings, and a chain of Invoke calls and fade or tween callbacks
 * then drives play: loading screen, "get ready" text, next wave or restarted wave, end-of-wave
 * text, and back. The fade and tween steps are linked by storing method names of this class in
 * startTextFadeOut.functionName and gameoverSclTween.callWhenFinished. It shares RootManager's
 * gameInMenus and gameinPause flags and Time.timeScale with the rest of the game; gameInMenus
 * stays true while any message or panel is up, and that blocks PauseGame.
 */
using System;

using UnityEngine;
using System.Linq;

public class GameUI : MonoBehaviour
{
    public GameObject loadingScreenGO;

    //Lbl y Ngui de los valores en el panel de de pausa
    public GameObject pausePanelGO;
    public UIAnchor pauseAnchor;
    public UILabel continueLbl;
    public UILabel exitLbl;
    public UILabel titlePauseLbl;

    //Referencia de NGUI de logros
    public GameObject achievementsRootGO;
    public TweenPosition achievementsTween;
    public UILabel achievementTitleLbl;
    public UILabel achievementMsgLbl;

    //UI para el modo 1P
    public GameObject UIPlayer1Solo;
    public UILabel scorePlayer1SoloLbl;
    public UILabel comboPlayer1SoloLbl;
    public TweenScale comboPlayer1SoloTween;
    public UIStretch combo1PSoloStretch;

    //UI para el modo 2P
    public GameObject UIPlayer2Players;
    public UILabel scorePlayer1Lbl;
    public UILabel scorePlayer2Lbl;
    public UILabel comboPlayer1Lbl;
    public UILabel comboPlayer2Lbl;
    public TweenScale comboPlayer1Tween;
    public TweenScale comboPlayer2Tween;

    public UIStretch combo1PStretch;
    public UIStretch combo2PStretch;

    //Lbl y Ngui de los mensajes que aparecen al inicio y al final de wave
    public GameObject startTextPanelGO;
    public FadePanel startTextFadeOut;
    public UILabel startTextLbl;
    public UILabel endWaveTextLbl;
    public GameObject msgEndLevelPanelGO;

    //Lbl y Ngui de los botones en el panel de gameover
    public GameObject gameoverPanelGO;
    public UILabel retryGameoverLbl;
    public UILabel exitGameoverLbl;

    //Ngui de la marca cuando en gameover
    public UIStretch gameoverStretch;
    public TweenScale gameoverSclTween;
    /// <summary>
    /// Scale the game-over panel has in the scene, captured in HideLoadingScreen before the panel
    /// is hidden, so the open and close tweens can grow it from zero to this size and shrink it
    /// back.
    /// </summary>
    private Vector2 initSizeGameoverPanel;

    /// <summary>
    /// Scales the combo labels have in the scene, with z forced to 1. They are cached in
    /// HideLoadingScreen, so a combo shown before that runs would tween toward a zero scale.
    /// </summary>
    private Vector3 initComboSize1PSolo;
    private Vector3 initComboSize1P;
    private Vector3 initComboSize2P;

    /// <summary>
    /// Per-player totals used only in two-player mode; solo scoring lives in RootManager.
    /// </summary>
    private int score1P;
    private int score2P;

    /// <summary>
    /// Set by a retry and cleared when the next "get ready" fade ends, so FadeOutTextCompleted
    /// restarts the current wave instead of advancing to a new one.
    /// </summary>
    private bool isRestart;

    void Start()
    {
        // Clearing first leaves TextStrings holding only this scene's table in the current
        // language.
        RootManager.Instance.languageManager.ClearAllStrings();
        RootManager.Instance.languageManager.ReadJsonFileWithStrings("MainGameText", RootManager.Instance.globalLanguage);

        continueLbl.text = RootManager.Instance.languageManager.TextStrings["ContinueButton"];
        exitLbl.text = RootManager.Instance.languageManager.TextStrings["Exit"];
        titlePauseLbl.text = RootManager.Instance.languageManager.TextStrings["Titlepause"];
        exitGameoverLbl.text = RootManager.Instance.languageManager.TextStrings["Exit"];
        retryGameoverLbl.text = RootManager.Instance.languageManager.TextStrings["TryAgain"];
        scorePlayer1SoloLbl.text = RootManager.Instance.languageManager.TextStrings["Score"] + " 0";
        scorePlayer1Lbl.text = RootManager.Instance.languageManager.TextStrings["Score"] + " 0";
        scorePlayer2Lbl.text = RootManager.Instance.languageManager.TextStrings["Score"] + " 0";

        NGUITools.SetActive(pausePanelGO, false);
        NGUITools.SetActive(msgEndLevelPanelGO, false);
        NGUITools.SetActive(startTextPanelGO, false);

        // gameInMenus is set true at the end of Start, so PauseGame does nothing until the first
        // "get ready" fade has finished.
        RootManager.Instance.gameinPause = false;

        RootManager.Instance.logroMngr.SetGameUI(gameObject.tag);

        // Invoke runs on scaled time, so it depends on Time.timeScale being above zero here.
        Invoke("HideLoadingScreen", 0.8f);

        RootManager.Instance.gameInMenus = true;
    }

    /// <summary>
    /// Runs 0.8 s after Start and shows either the solo HUD or the two-player HUD. Combo labels
    /// start hidden until UpdateCombo shows them.
    /// </summary>
    void HideLoadingScreen()
    {
        NGUITools.SetActive(loadingScreenGO, false);
        if (RootManager.Instance.is2PlayersMode)
        {
            NGUITools.SetActive(UIPlayer2Players, true);
            NGUITools.SetActive(UIPlayer1Solo, false);

            comboPlayer1Lbl.enabled = false;
            comboPlayer2Lbl.enabled = false;
        }
        else
        {
            NGUITools.SetActive(UIPlayer2Players, false);
            NGUITools.SetActive(UIPlayer1Solo, true);

            comboPlayer1SoloLbl.enabled = false;
        }

        // Read before SetActive(false) so the size is captured while the panel is still active, as
        // it is in the scene.
        initSizeGameoverPanel = new Vector2(gameoverPanelGO.transform.localScale.x, gameoverPanelGO.transform.localScale.y);
        NGUITools.SetActive(gameoverPanelGO, false);

        initComboSize1PSolo = new Vector3(comboPlayer1SoloLbl.cachedTransform.localScale.x, comboPlayer1SoloLbl.cachedTransform.localScale.y, 1);
        initComboSize1P = new Vector3(comboPlayer1Lbl.cachedTransform.localScale.x, comboPlayer1Lbl.cachedTransform.localScale.y, 1);
        initComboSize2P = new Vector3(comboPlayer2Lbl.cachedTransform.localScale.x, comboPlayer2Lbl.cachedTransform.localScale.y, 1);

        // Stretch components are turned off so they do not override the scale tweens on the combo
        // labels.
        combo1PSoloStretch.enabled = false;
        combo1PStretch.enabled = false;
        combo2PStretch.enabled = false;

        Invoke("SetMessageInitWave", 0.6f);
    }

    /// <summary>
    /// theScore is a delta. In two-player mode each total is clamped at zero, so 30 plus -50 gives
    /// -20, which becomes 0. In solo mode the total is passed to RootManager, and the label shows
    /// RootManager.GetScore().
    /// </summary>
    public void UpdateScores(int theScore, bool isPlayer2)
    {
        if (RootManager.Instance.is2PlayersMode)
        {
            if (!isPlayer2)
            {
                score1P += theScore;
                if (score1P < 0)
                    score1P = 0;
                scorePlayer1Lbl.text = RootManager.Instance.languageManager.TextStrings["Score"] + " " + score1P;
            }
            else
            {
                score2P += theScore;
                if (score2P < 0) 
                    score2P = 0;
                scorePlayer2Lbl.text = RootManager.Instance.languageManager.TextStrings["Score"] + " " + score2P;
            }
        }
        else
        {
            RootManager.Instance.SetScore(theScore);
            scorePlayer1SoloLbl.text = RootManager.Instance.languageManager.TextStrings["Score"] + " " + RootManager.Instance.GetScore();
        }
    }

    /// <summary>
    /// Each call writes, for example, "Combo 3X", shows the label and restarts its scale tween from
    /// zero to the cached size, so a repeat combo pops again even while the previous tween is still
    /// playing.
    /// </summary>
    public void UpdateCombo(int comboValue, bool isPlayer2)
    {

        if (RootManager.Instance.is2PlayersMode)
        {
            if (!isPlayer2)
            {
                comboPlayer1Lbl.text = "Combo " + comboValue + "X";
                comboPlayer1Lbl.enabled = true;

                comboPlayer1Tween.from = Vector3.zero;
                comboPlayer1Tween.to = initComboSize1P;
                comboPlayer1Tween.Reset();
                comboPlayer1Tween.enabled = true;
            }
            else
            {
                comboPlayer2Lbl.text = "Combo " + comboValue + "X";
                comboPlayer2Lbl.enabled = true;

                comboPlayer2Tween.from = Vector3.zero;
                comboPlayer2Tween.to = initComboSize2P;
                comboPlayer2Tween.Reset();
                comboPlayer2Tween.enabled = true;
            }
        }
        else
        {
            comboPlayer1SoloLbl.text = "Combo " + comboValue + "X";
            comboPlayer1SoloLbl.enabled = true;

            comboPlayer1SoloTween.from = Vector3.zero;
            comboPlayer1SoloTween.to = initComboSize1PSolo;
            comboPlayer1SoloTween.Reset();
            comboPlayer1SoloTween.enabled = true;
        }
    }

    void DisableCombo1PSolo()
    {
        comboPlayer1SoloLbl.enabled = false;
    }

    void DisableCombo1P()
    {
        comboPlayer1Lbl.enabled = false;
    }

    void DisableCombo2P()
    {
        comboPlayer2Lbl.enabled = false;
    }

    /// <summary>
    /// Shows "GetReady" plus the wave number and blocks pausing. It then arms the fade so that
    /// FadeOutTextCompleted is the next step. RestartValues goes to every component on this
    /// GameObject, and with no receiver it is silently skipped.
    /// </summary>
    void SetMessageInitWave()
    {
        RootManager.Instance.gameInMenus = true;
        startTextLbl.text = RootManager.Instance.languageManager.TextStrings["GetReady"] + " " + RootManager.Instance.waveNumber;
        
        NGUITools.SetActive(startTextPanelGO, true);

        startTextFadeOut.functionName = "FadeOutTextCompleted";

        startTextFadeOut.RestoreValuesToFade();

        gameObject.SendMessage("RestartValues",0, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// isRestart picks the branch: advance through RootManager for a normal wave, or send
    /// RestartTheWave after a retry. The flag and functionName are reset afterwards so a later fade
    /// does not repeat this step.
    /// </summary>
    void FadeOutTextCompleted()
    {
        if (!isRestart)
        {
            RootManager.Instance.RootDelegateNextWave();
        }
        else
        {
            gameObject.SendMessage("RestartTheWave", 0, SendMessageOptions.DontRequireReceiver);
        }

        startTextFadeOut.functionName = string.Empty;

        NGUITools.SetActive(startTextPanelGO, false);

        RootManager.Instance.gameInMenus = false;
        isRestart = false;
    }

    /// <summary>
    /// After the "WaveCompleted" fade, the chain continues in ShowEndWaveMessages.
    /// </summary>
    public void EndWave()
    {
        startTextLbl.text = RootManager.Instance.languageManager.TextStrings["WaveCompleted"];
        NGUITools.SetActive(startTextPanelGO, true);

        startTextFadeOut.functionName = "ShowEndWaveMessages";

        startTextFadeOut.RestoreValuesToFade();
    }

    /// <summary>
    /// Two-player: the higher score wins, and any other case names player 2. The winner text is
    /// followed after 3 s by a random two-player line and after another 3 s by the next wave. Solo:
    /// one random line, then the next wave after 3 s.
    /// </summary>
    void ShowEndWaveMessages()
    {
        //Este valor sera usado como random, para mostrar un mensaje aleatorio, solo en modo single player
        int theIndex=0;

        if (RootManager.Instance.is2PlayersMode)
        {
            if (score1P > score2P)
            {
                endWaveTextLbl.text = RootManager.Instance.languageManager.TextStrings["WinnerText"] + "  1";
            }
            else
            {
                endWaveTextLbl.text = RootManager.Instance.languageManager.TextStrings["WinnerText"] + "  2";
            }

            NGUITools.SetActive(msgEndLevelPanelGO, true);
            Invoke("CloseEndWinnerPanel", 3.0f);
        }
        else 
        {
            // The integer overload excludes the upper bound, giving 0 to 6 and so keys "RandText1"
            // to "RandText7".
            theIndex = UnityEngine.Random.Range(0, 7);
            string theIndexStr = "RandText" + (theIndex+1);
            endWaveTextLbl.text = RootManager.Instance.languageManager.TextStrings[theIndexStr];

            NGUITools.SetActive(msgEndLevelPanelGO, true);
            Invoke("CloseEndWavePanelAndStartNextWave", 3.0f);
        }
    }

    void CloseEndWinnerPanel()
    {
        // Gives 0 or 1, so the key is "RandText2Players1" or "RandText2Players2".
        int theIndex = UnityEngine.Random.Range(0, 2);
        string theIndexStr = "RandText2Players" + (theIndex + 1);
        endWaveTextLbl.text = RootManager.Instance.languageManager.TextStrings[theIndexStr];
        Invoke("CloseEndWavePanelAndStartNextWave", 3.0f);
    }

    /// <summary>
    /// Loops back to the "get ready" step. isRestart is false here, so the next wave starts.
    /// </summary>
    void CloseEndWavePanelAndStartNextWave()
    {
        NGUITools.SetActive(msgEndLevelPanelGO, false);
        SetMessageInitWave();
    }

    /// <summary>
    /// Shows the failure text but schedules no retry panel. The empty functionName makes the fade
    /// end without a wave step. The game stays paused and in menus until something else acts.
    /// </summary>
    public void ShowGameOverWithKeyboard()
    {
        startTextLbl.text = RootManager.Instance.languageManager.TextStrings["LevelFailed"];
        NGUITools.SetActive(startTextPanelGO, true);
        
        startTextFadeOut.functionName = string.Empty;

        startTextFadeOut.RestoreValuesToFade();
        RootManager.Instance.gameInMenus = true;
        RootManager.Instance.gameinPause = true;
    }

    /// <summary>
    /// Opens the retry panel after 1 s without showing the failure text.
    /// </summary>
    public void CallOnlyGameOver()
    {
        Invoke("ShowRetryOnGameover", 1.0f);
    }

    /// <summary>
    /// Like ShowGameOverWithKeyboard, except that the retry panel follows 2 s later and gameInMenus
    /// is set only when that panel opens.
    /// </summary>
    public void GameOverMessage()
    {
        startTextLbl.text = RootManager.Instance.languageManager.TextStrings["LevelFailed"];
        NGUITools.SetActive(startTextPanelGO, true);

        startTextFadeOut.functionName = string.Empty;

        startTextFadeOut.RestoreValuesToFade();

        //Se pone en true, para que en el start del personaje el jugador se quede quieto
        RootManager.Instance.gameinPause = true;
        
        Invoke("ShowRetryOnGameover", 2.0f);
    }

    /// <summary>
    /// Grows the panel from zero to its cached scene size. The empty callWhenFinished makes the
    /// tween end without calling a method.
    /// </summary>
    void ShowRetryOnGameover()
    {
        RootManager.Instance.gameInMenus = true;
        NGUITools.SetActive(gameoverPanelGO, true);

        gameoverStretch.enabled = false;

        gameoverSclTween.from = Vector3.zero;
        gameoverSclTween.to = initSizeGameoverPanel;
        gameoverSclTween.callWhenFinished = string.Empty;
        gameoverSclTween.Reset();
        gameoverSclTween.enabled = true;
    }

    /// <summary>
    /// The isRestart guard turns repeated retry presses into no-ops until the restart finishes. The
    /// panel shrinks to zero, HideGameoverPanel runs when that tween finishes, and both scores and
    /// labels are reset to 0.
    /// </summary>
    void RestartLevel()
    {
        if (!isRestart)
        {
            isRestart = true;
            gameoverStretch.enabled = false;

            gameoverSclTween.from = initSizeGameoverPanel;
            gameoverSclTween.to = Vector3.zero;
            gameoverSclTween.callWhenFinished = "HideGameoverPanel";
            gameoverSclTween.Reset();
            gameoverSclTween.enabled = true;

            score1P = 0;
            score2P = 0;       
            scorePlayer1SoloLbl.text = RootManager.Instance.languageManager.TextStrings["Score"] + " 0";
            scorePlayer1Lbl.text = RootManager.Instance.languageManager.TextStrings["Score"] + " 0";
            scorePlayer2Lbl.text = RootManager.Instance.languageManager.TextStrings["Score"] + " 0";
        }
    }

    /// <summary>
    /// Unpauses, keeps isRestart true and reruns "get ready", so FadeOutTextCompleted sends
    /// RestartTheWave instead of advancing the wave. It then re-enables the stretch, which the
    /// tweens had turned off.
    /// </summary>
    void HideGameoverPanel()
    {
        Debug.Log("HideGameoverPanel");

        gameoverStretch.enabled = true;
        RootManager.Instance.gameinPause = false;
        
        isRestart = true;
        SetMessageInitWave();
        NGUITools.SetActive(gameoverPanelGO, false);
    }

    void PauseGame()
    {
        // Pauses only during live play: not while a message or panel holds gameInMenus, and not
        // when time is already stopped, so a second call does nothing.
        if (!RootManager.Instance.gameInMenus && Time.timeScale>0)
        {
            RootManager.Instance.gameinPause = true;
            Time.timeScale = 0f;
            NGUITools.SetActive(pausePanelGO, true);
        }
    }

    void ExitGame()
    {
        RootManager.Instance.gameinPause = false;
        RootManager.Instance.gameInMenus = false;
        // Time has to be running again before Invoke, because Invoke delays use scaled time and
        // would never fire at timeScale 0.
        UnPauseGame();
        NGUITools.SetActive(loadingScreenGO, true);

        Invoke("ExitGameScene", 0.6f);
        Resources.UnloadUnusedAssets();
    }

    void ExitGameScene()
    {
        // Loads the "MainMenu" scene by name.
        Application.LoadLevel("MainMenu");
    }

    /// <summary>
    /// Only the pause panel is closed here. gameInMenus is left untouched, so closing the pause
    /// panel does not change menu state.
    /// </summary>
    void UnPauseGame()
    {
        NGUITools.SetActive(pausePanelGO, false);
        Time.timeScale = 1f;
        RootManager.Instance.gameinPause = false;
    }

    /// <summary>
    /// Hides the achievement.
    /// </summary>
    public void HideDrawAchievement()
    {  
       // Moves the banner below its rest position by its scaled height of 100 units plus a 5 unit
       // margin. At a y scale of 1 the target y is -105, and at 0.5 it is -55.
       float movePositionY = 100 * achievementsRootGO.transform.localScale.y;
       movePositionY += 5;

       // Starting from the current position lets a show or hide that interrupts a running tween
       // continue from where the banner is, without jumping.
       achievementsTween.from = achievementsRootGO.transform.localPosition;
       achievementsTween.to = new Vector3(0, -movePositionY, 0);
       achievementsTween.Reset();
       achievementsTween.enabled = true;         
    }

    /// <summary>
    /// Sets both texts and tweens the banner from wherever it is to the local origin.
    /// HideDrawAchievement moves it away again.
    /// </summary>
    public void DrawAchievement(string textTitle,string textMsg)
    {
        achievementTitleLbl.text = textTitle;
        achievementMsgLbl.text = textMsg;

        achievementsTween.from = achievementsRootGO.transform.localPosition;
        achievementsTween.to = Vector3.zero;
        achievementsTween.Reset();
        achievementsTween.enabled = true;   
    }   
}
