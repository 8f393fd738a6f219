/*
 * Drives a main menu whose six buttons and three sub-panels (options, tutorial, new game) slide in
 * and out with NGUI position tweens. Each tween can name a method to call when it finishes, so
 * steps such as re-enabling anchors or hiding the button panel wait until the motion ends.
 * RootManager.Instance.gameInMenus is shared state used as a lock: opening a panel, starting a
 * game or an ad appearing sets it. While it is true, every entry handler except OpenMoreGames does
 * nothing. Start hides the buttons, switches to menu music and loads the menu strings; one second
 * later HideLoadingScreen parks the panels and slides the buttons in. Options, language and level
 * choices are written back into RootManager, and Load finally switches to the game scene.
 */
using UnityEngine;

public class MenuUI : MonoBehaviour
{
    /// <summary>
    /// Parent of the main buttons; hidden once the options or new-game panel has arrived and shown
    /// again by CloseOptions.
    /// </summary>
    public GameObject menuPanel;
    public UILabel play1PLbl;
    public UILabel play2PLbl;
    public UILabel scoreLbl;
    public UILabel tutorialLbl;
    public UILabel optionsLbl;
    public UILabel moreGamesLbl;
    /// <summary>
    /// Slide tweens for the six main buttons. ActivateMenu rewrites their from, to and finish
    /// callback on every call, so those inspector values are overwritten.
    /// </summary>
    public TweenPosition play1PBtnTween;
    public TweenPosition play2PBtnTween;
    public TweenPosition scoreBtnTween;
    public TweenPosition tutorialBtnTween;
    public TweenPosition optionsBtnTween;
    public TweenPosition moreGamesBtnTween;

    /// <summary>
    /// Anchors of the main buttons. They are switched off before the buttons move and back on only
    /// when moreGamesBtnTween finishes and calls EnableMenu.
    /// </summary>
    public UIAnchor menuAnchor1;
    public UIAnchor menuAnchor2;
    public UIAnchor menuAnchor3;
    public UIAnchor menuAnchor4;
    public UIAnchor menuAnchor5;
    public UIAnchor menuAnchor6;

    /// <summary>
    /// Brings the options panel in from the right; its anchors stay off until EnableOptions runs on
    /// arrival.
    /// </summary>
    public TweenPosition optionsTween;
    public UILabel optionsTitleLbl; 
    public UILabel soundLbl;
    public UILabel musicLbl;
    public UILabel languageTitleLbl;
    /// <summary>
    /// Popup whose entry strings must match the literals in Awake and OnLanguageChange. While it is
    /// open, SoundEnable and MusicEnable ignore the checkboxes.
    /// </summary>
    public UIPopupList languageList;
    public UICheckbox soundCheckbox;
    public UICheckbox musicCheckbox;

    /// <summary>
    /// Options anchors, disabled while the options panel moves and enabled by EnableOptions.
    /// </summary>
    public UIAnchor optionsAnchor1;
    public UIAnchor optionsAnchor2;
    public UIAnchor optionsAnchor3;
    public UIAnchor optionsAnchor4;
    public UIAnchor optionsAnchor5;
    public UIAnchor optionsAnchor6;
    public UIAnchor optionsAnchor7;
    
    /// <summary>
    /// Brings the tutorial panel in from the left and takes it back out the same way.
    /// </summary>
    public TweenPosition tutorialTween;
    public UILabel tutorial1Lb;
    public UILabel tutorial2Lbl;
    public UILabel tutorial3Lbl;
    public UILabel tutorial4Lbl;

    public UIAnchor tutorialAnchor1;
    public UIAnchor tutorialAnchor2;
    public UIAnchor tutorialAnchor3;
    public UIAnchor tutorialAnchor4;
    public UIAnchor tutorialAnchor5;
    public UIAnchor tutorialAnchor6;
    public UIAnchor tutorialAnchor7;
    public UIAnchor tutorialAnchor8;
    public UIAnchor tutorialAnchor9;

    /// <summary>
    /// Background boxes whose x scale sets the wrapping width of the matching tutorial label in
    /// HideLoadingScreen.
    /// </summary>
    public UISprite boxText1;
    public UISprite boxText2;
    public UISprite boxText3;
    public UISprite boxText4;

    /// <summary>
    /// Loading overlay, hidden by HideLoadingScreen and shown again by Load before the scene
    /// switch.
    /// </summary>
    public GameObject loadingGO;

    /// <summary>
    /// Brings the new-game panel in from the right after StartGame1P or StartGame2P.
    /// </summary>
    public TweenPosition newgameTween;
    public UILabel titleNewGameLbl;

    public UIAnchor newgameAnchor1;
    public UIAnchor newgameAnchor2;
    public UIAnchor newgameAnchor3;
    public UIAnchor newgameAnchor4;

    /// <summary>
    /// Stretch components on the level buttons. EnableNewGame disables them, so the level scale
    /// tweens alone set the buttons' size.
    /// </summary>
    public UIStretch level1ButtonStretch;
    public UIStretch level2ButtonStretch;
    public UIStretch level3ButtonStretch;

    /// <summary>
    /// Started together with the matching scale tween in StartLevel1, StartLevel2 or StartLevel3.
    /// </summary>
    public TweenRotation level1RotationTween;
    public TweenRotation level2RotationTween;
    public TweenRotation level3RotationTween;

    public TweenScale level1ScaleTween;
    public TweenScale level2ScaleTween;
    public TweenScale level3ScaleTween;

    /// <summary>
    /// Two Enemy objects that Load destroys before the scene changes.
    /// </summary>
    public Enemy fly1;
    public Enemy fly2;

    /// <summary>
    /// Pending toggle states from the options panel. Switching on is copied into RootManager at
    /// once; switching off reaches it only when CloseOptions runs.
    /// </summary>
    bool soundActive = true;
    bool musicActive = true;

    void Awake()
    {
        // Maps the stored language to the popup's entry text. Any other language leaves the
        // selection as set in the scene.
        switch (RootManager.Instance.globalLanguage)
        {
            case LanguageType._ENGLISH:
                languageList.selection = "English";
                break;
            case LanguageType._SPANISH:
                languageList.selection = "Castellano";
                break;
            case LanguageType._CATALAN:
                languageList.selection = "Catalan";
                break;
            default:
                break;
        }
    }

    void Start()
    {
        // Sends the buttons toward their off-screen positions so they can slide in when the
        // loading screen hides.
        ActivateMenu(false);
        // Crossfades only when music is on and the menu track is not already playing, so a menu
        // track that is still running is not restarted. The game track fades out and the menu
        // track is started and faded in, by two coroutines owned by this object.
        if (SoundManager.instance.musicActive && !SoundManager.instance.IsAudioPlaying(RootManager.Instance.menuMusic))
        {
            this.StartCoroutine(SoundManager.instance.FadeAudio(0.7f, RootManager.Instance.bgMusic, 0.5f, false, Fade.Out));
            SoundManager.instance.PlayMusic(RootManager.Instance.menuMusic, 0.0f);
            this.StartCoroutine(SoundManager.instance.FadeAudio(2.0f, RootManager.Instance.menuMusic, 0.5f, false, Fade.In));
        }

        // Releases assets that nothing references any more before the menu is shown.
        Resources.UnloadUnusedAssets();

        // Invoke finds HideLoadingScreen by name, so renaming that method silently breaks this
        // call.
        Invoke("HideLoadingScreen", 1);

        // Strings are cleared and reloaded from MainMenuText before the labels are filled, because
        // UpdateTextOnChange reads its keys from whatever set is loaded.
        RootManager.Instance.languageManager.ClearAllStrings();
        RootManager.Instance.languageManager.ReadJsonFileWithStrings("MainMenuText");
        UpdateTextOnChange();

        //Sets ChartBoost callbacks
        RegisterChartBoost();
	}

    void HideLoadingScreen()
    {
        // Every anchor is turned off so that none repositions its widget while the panels are
        // parked and tweened.
        EnableDisableAnchorsMenu(false);
        EnableDisableAnchorsOptions(false);
        EnableDisableAnchorsTutorial(false);
        EnableDisableAnchorsNewGame(false);

        // Each tutorial label wraps 10 units narrower than its box. For example, a box with x
        // scale 300 gives a line width of 290.
        tutorial1Lb.lineWidth = (int)(boxText1.cachedTransform.localScale.x - 10f);
        tutorial2Lbl.lineWidth = (int)(boxText2.cachedTransform.localScale.x - 10f);
        tutorial3Lbl.lineWidth = (int)(boxText3.cachedTransform.localScale.x - 10f);
        tutorial4Lbl.lineWidth = (int)(boxText4.cachedTransform.localScale.x - 10f);

        // Parks the three sub-panels at world x 4000, out of view. Their tweens later carry them
        // to local zero.
        optionsTween.gameObject.transform.position = new Vector3(4000f, 0, 0);
        tutorialTween.gameObject.transform.position = new Vector3(4000f, 0, 0);
        newgameTween.gameObject.transform.position = new Vector3(4000f, 0, 0);

        // The overlay hides only after the layout work above. ActivateMenu(true) then slides the
        // buttons in, and EnableMenu restores their anchors at the end.
        NGUITools.SetActive(loadingGO, false);

        ActivateMenu(true);
    }

    /*
     * Register chartboost callbacks
     */
    void RegisterChartBoost()
    {
            // Hooks the Android ad events that set and clear gameInMenus while ChartBoost content
            // is on screen. OnDisable removes the same handlers.
            ChartBoostAndroidManager.didCloseMoreAppsEvent += didCloseMoreAppsEvent;
            ChartBoostAndroidManager.didShowMoreAppsEvent += didShowMoreAppsEvent;
            ChartBoostAndroidManager.didFinishInterstitialEvent += didFinishInterstitialEvent;
            ChartBoostAndroidManager.didShowInterstitialEvent += didShowInterstitialEvent;
            ChartBoostAndroidManager.didFailToLoadInterstitialEvent += didFailToLoadInterstitialEvent;
    }

    void OnDisable()
    {
        // Removes the same five handlers so the static events keep no reference to this menu after
        // it is disabled or its scene unloads.
        ChartBoostAndroidManager.didCloseMoreAppsEvent -= didCloseMoreAppsEvent;
        ChartBoostAndroidManager.didShowMoreAppsEvent -= didShowMoreAppsEvent;
        ChartBoostAndroidManager.didFinishInterstitialEvent -= didFinishInterstitialEvent;
        ChartBoostAndroidManager.didShowInterstitialEvent -= didShowInterstitialEvent;
        ChartBoostAndroidManager.didFailToLoadInterstitialEvent -= didFailToLoadInterstitialEvent;
    }

    /*
     * Set correct flags for chartboost callbacks 
     * */
    void didCloseMoreAppsEvent()
    {
        // Closing More Apps releases the lock so the menu handlers respond again.
        RootManager.Instance.gameInMenus = false;
    }
    
    void didCloseMoreAppsEventIOS(string param)
    {
        RootManager.Instance.gameInMenus = false;
    }
    
    void didShowMoreAppsEvent()
    {
        // Showing More Apps or an interstitial sets the lock, so taps on the menu are ignored
        // while the ad is up.
        RootManager.Instance.gameInMenus = true;
    }

    void didShowInterstitialEvent(string param)
    {
        RootManager.Instance.gameInMenus = true;
    }

    void didFinishInterstitialEvent(string param)
    {
        // A finished interstitial releases the lock.
        RootManager.Instance.gameInMenus = false;
    }

    void didFailToLoadInterstitialEvent(string param)
    {
        // A failed interstitial load releases the lock just as a finished one does.
        RootManager.Instance.gameInMenus = false;
    }

    /*
     * Enable and Disable UI buttons
     * */
    void ActivateMenu(bool activate)
    {
        // Buttons alternate sides. Play 1P, score and options use +1.5 times
        // CalculateScreenSize(); play 2P, tutorial and more games use −1.5 times it. If
        // CalculateScreenSize() returns 800, the off-screen x is 800 + 400 = 1200.
        if (activate)
        {
            play1PBtnTween.from = new Vector3(ScreenSize.CalculateScreenSize() + ScreenSize.CalculateScreenSize() * 0.5f, 0, 0);
            play1PBtnTween.to = Vector3.zero;
            // Reset rewinds the tween so it replays from the new from value, and enabling it
            // starts the motion.
            play1PBtnTween.Reset();
            play1PBtnTween.enabled = true;

            play2PBtnTween.from = new Vector3(-(ScreenSize.CalculateScreenSize() + ScreenSize.CalculateScreenSize() * 0.5f), 0, 0);
            play2PBtnTween.to = Vector3.zero;
            play2PBtnTween.Reset();
            play2PBtnTween.enabled = true;

            scoreBtnTween.from = new Vector3(ScreenSize.CalculateScreenSize() + ScreenSize.CalculateScreenSize() * 0.5f, 0, 0);
            scoreBtnTween.to = Vector3.zero;
            scoreBtnTween.Reset();
            scoreBtnTween.enabled = true;

            tutorialBtnTween.from = new Vector3(-(ScreenSize.CalculateScreenSize() + ScreenSize.CalculateScreenSize() * 0.5f), 0, 0);
            tutorialBtnTween.to = Vector3.zero;
            tutorialBtnTween.Reset();
            tutorialBtnTween.enabled = true;

            optionsBtnTween.from = new Vector3(ScreenSize.CalculateScreenSize() + ScreenSize.CalculateScreenSize() * 0.5f, 0, 0);
            optionsBtnTween.to = Vector3.zero;
            optionsBtnTween.Reset();
            optionsBtnTween.enabled = true;

            moreGamesBtnTween.from = new Vector3(-(ScreenSize.CalculateScreenSize() + ScreenSize.CalculateScreenSize() * 0.5f), 0, 0);
            moreGamesBtnTween.to = Vector3.zero;
            moreGamesBtnTween.Reset();
            moreGamesBtnTween.enabled = true;
            // Only the last button carries a finish callback, so EnableMenu restores the menu
            // anchors once, after the slide-in.
            moreGamesBtnTween.callWhenFinished = "EnableMenu";
        }
        else
        {
            // Slide-out mirrors the slide-in: each button goes from zero to its own side's
            // off-screen x.
            play1PBtnTween.from = Vector3.zero;
            play1PBtnTween.to = new Vector3(ScreenSize.CalculateScreenSize() + ScreenSize.CalculateScreenSize() * 0.5f, 0, 0);
            play1PBtnTween.Reset();
            play1PBtnTween.enabled = true;

            play2PBtnTween.from = Vector3.zero;
            play2PBtnTween.to = new Vector3(-(ScreenSize.CalculateScreenSize() + ScreenSize.CalculateScreenSize() * 0.5f), 0, 0);
            play2PBtnTween.Reset();
            play2PBtnTween.enabled = true;

            scoreBtnTween.from = Vector3.zero;
            scoreBtnTween.to = new Vector3(ScreenSize.CalculateScreenSize() + ScreenSize.CalculateScreenSize() * 0.5f, 0, 0);
            scoreBtnTween.Reset();
            scoreBtnTween.enabled = true;

            tutorialBtnTween.from = Vector3.zero;
            tutorialBtnTween.to = new Vector3(-(ScreenSize.CalculateScreenSize() + ScreenSize.CalculateScreenSize() * 0.5f), 0, 0);
            tutorialBtnTween.Reset();
            tutorialBtnTween.enabled = true;

            optionsBtnTween.from = Vector3.zero;
            optionsBtnTween.to = new Vector3(ScreenSize.CalculateScreenSize() + ScreenSize.CalculateScreenSize() * 0.5f, 0, 0);
            optionsBtnTween.Reset();
            optionsBtnTween.enabled = true;

            moreGamesBtnTween.from = Vector3.zero;
            moreGamesBtnTween.to = new Vector3(-(ScreenSize.CalculateScreenSize() + ScreenSize.CalculateScreenSize() * 0.5f), 0, 0);
            moreGamesBtnTween.Reset();
            moreGamesBtnTween.enabled = true;
            // Clearing the callback stops EnableMenu from turning the anchors back on after the
            // buttons have left.
            moreGamesBtnTween.callWhenFinished = string.Empty;
        }
    }

    void ActiveMainMenu()
    {
        // A parameterless wrapper, so ActivateMenu(true) can be named as a tween finish callback.
        ActivateMenu(true);
    }

    void EnableMenu()
    {
        // Finish callback of moreGamesBtnTween.
        EnableDisableAnchorsMenu(true);
    }

    void EnableOptions()
    {
        // Finish callback of optionsTween: the options anchors go live and the button panel is
        // hidden under the options panel.
        EnableDisableAnchorsOptions(true);
        NGUITools.SetActive(menuPanel, false);
    }

    void EnableNewGame()
    {
        // Finish callback of newgameTween. It hides the buttons and frees the level buttons from
        // their stretches before a level button is zoomed.
        NGUITools.SetActive(menuPanel, false);
        level1ButtonStretch.enabled = false;
        level2ButtonStretch.enabled = false;
        level3ButtonStretch.enabled = false;
    }

    void EnableDisableAnchorsMenu(bool theValue)
    {
        // Each of these four helpers must list every anchor of its panel; an anchor left out keeps
        // its previous enabled state.
        menuAnchor1.enabled = theValue;
        menuAnchor2.enabled = theValue;
        menuAnchor3.enabled = theValue;
        menuAnchor4.enabled = theValue;
        menuAnchor5.enabled = theValue;
        menuAnchor6.enabled = theValue;
    }

    void EnableDisableAnchorsOptions(bool theValue)
    {
        optionsAnchor1.enabled = theValue;
        optionsAnchor2.enabled = theValue;
        optionsAnchor3.enabled = theValue;
        optionsAnchor4.enabled = theValue;
        optionsAnchor5.enabled = theValue;
        optionsAnchor6.enabled = theValue;
        optionsAnchor7.enabled = theValue;
    }

    void EnableDisableAnchorsTutorial(bool theValue)
    {
        tutorialAnchor1.enabled = theValue;
        tutorialAnchor2.enabled = theValue;
        tutorialAnchor3.enabled = theValue;
        tutorialAnchor4.enabled = theValue;
        tutorialAnchor5.enabled = theValue;
        tutorialAnchor6.enabled = theValue;
        tutorialAnchor7.enabled = theValue;
        tutorialAnchor8.enabled = theValue;
        tutorialAnchor9.enabled = theValue;
    }

    void EnableDisableAnchorsNewGame(bool theValue)
    {
        newgameAnchor1.enabled = theValue;
        newgameAnchor2.enabled = theValue;
        newgameAnchor3.enabled = theValue;
        newgameAnchor4.enabled = theValue;
    }

    /*
     * Android: open More games
     * */
    void OpenMoreGames()
    {
        // Shows ChartBoost More Apps without checking gameInMenus. The lock is set by
        // didShowMoreAppsEvent once the ad appears.
        ChartBoostAndroid.showMoreApps();
    }

    void OpenOptions()
    {
        // Ignored while another panel or an ad holds the lock.
        if (!RootManager.Instance.gameInMenus)
        {
            // The menu anchors go off before the buttons slide out, and the options anchors stay
            // off until EnableOptions.
            EnableDisableAnchorsMenu(false);
            ActivateMenu(false);
            EnableDisableAnchorsOptions(false);
            // The lock is taken before the checkboxes are set, so the toggle handlers pass their
            // gameInMenus check from here on.
            RootManager.Instance.gameInMenus = true;
            // The checkboxes show RootManager's stored flags each time the panel opens.
            if (RootManager.Instance.soundEnabled)
            {
                soundCheckbox.isChecked = true;
            }
            else
            {
                soundCheckbox.isChecked = false;
            }
            if (RootManager.Instance.musicEnabled)
            {
                musicCheckbox.isChecked = true;
            }
            else
            {
                musicCheckbox.isChecked = false;
            }

            optionsTween.from = new Vector3(ScreenSize.CalculateScreenSize() + ScreenSize.CalculateScreenSize() * 0.5f, 0, 0);
            optionsTween.to = Vector3.zero;
            optionsTween.Reset();
            // EnableOptions runs when the panel has arrived.
            optionsTween.callWhenFinished = "EnableOptions";
            optionsTween.enabled = true;
        }
    }

    void CloseOptions()
    {
        // The options anchors go off and the button panel is re-shown before anything moves, so
        // the buttons are visible while they slide back in.
        EnableDisableAnchorsOptions(false);
        NGUITools.SetActive(menuPanel, true);
        ActiveMainMenu();

        optionsTween.from = Vector3.zero;
        optionsTween.to = new Vector3(ScreenSize.CalculateScreenSize()+ ScreenSize.CalculateScreenSize() * 0.5f, 0, 0);
        optionsTween.Reset();
        optionsTween.callWhenFinished = string.Empty;
        optionsTween.enabled = true;

        // Unlocks the menu at once, while the options panel is still sliding out.
        RootManager.Instance.gameInMenus = false;

        /*
         * Save sound and music flags */
        RootManager.Instance.soundEnabled = soundActive;
        RootManager.Instance.musicEnabled = musicActive;

        // Preferences are saved after both flags are copied. This is the only place a switched-off
        // toggle reaches RootManager.
        RootManager.Instance.SavePreferences();
    }

    void OpenLeaderBoards()
    {
        // Only slides the buttons out. It neither takes the lock nor shows a panel.
        if (!RootManager.Instance.gameInMenus)
        {
            ActivateMenu(false);
        }
    }

    void OpenAchievements()
    {
        // Like OpenLeaderBoards, this only slides the buttons out.
        if (!RootManager.Instance.gameInMenus)
        {
            ActivateMenu(false);
        }
    }

    void StartGame1P()
    {
        if (!RootManager.Instance.gameInMenus)
        {
            // Requests an interstitial; its show, finish and fail events set or clear the lock.
            ChartBoostAndroid.showInterstitial(null);
            RootManager.Instance.gameInMenus = true;
            // Single-player mode; StartGame2P differs only by setting this flag to true.
            RootManager.Instance.is2PlayersMode = false;
            ActivateMenu(false);
            newgameTween.from = new Vector3(ScreenSize.CalculateScreenSize() + ScreenSize.CalculateScreenSize() * 0.5f, 0, 0);
            newgameTween.to = Vector3.zero;
            newgameTween.Reset();
            // On arrival, EnableNewGame hides the button panel and disables the level button
            // stretches.
            newgameTween.callWhenFinished = "EnableNewGame";
            newgameTween.enabled = true;
        }
    }

    void StartGame2P()
    {
        if (!RootManager.Instance.gameInMenus)
        {
            ChartBoostAndroid.showInterstitial(null);
            RootManager.Instance.gameInMenus = true;
            // Two-player mode; otherwise identical to StartGame1P.
            RootManager.Instance.is2PlayersMode = true;
            ActivateMenu(false);
            newgameTween.from = new Vector3(ScreenSize.CalculateScreenSize() + ScreenSize.CalculateScreenSize() * 0.5f, 0, 0);
            newgameTween.to = Vector3.zero;
            newgameTween.Reset();
            newgameTween.callWhenFinished = "EnableNewGame";
            newgameTween.enabled = true;
        }
    }

    void Tutorial()
    {
        if (!RootManager.Instance.gameInMenus)
        {
            // The tutorial panel comes in from the left with no finish callback, so the tutorial
            // anchors stay off.
            tutorialTween.from = new Vector3(-(ScreenSize.CalculateScreenSize() + ScreenSize.CalculateScreenSize() * 0.5f), 0, 0);
            tutorialTween.to = Vector3.zero;
            tutorialTween.Reset();
            tutorialTween.callWhenFinished = string.Empty;
            tutorialTween.enabled = true;
            ActivateMenu(false);
        }
    }

    void CloseHowTo()
    {
        tutorialTween.from = Vector3.zero;
        tutorialTween.to = new Vector3(-(ScreenSize.CalculateScreenSize() + ScreenSize.CalculateScreenSize() * 0.5f), 0, 0);
        tutorialTween.Reset();
        // ActiveMainMenu brings the buttons back only after the tutorial panel has left.
        tutorialTween.callWhenFinished = "ActiveMainMenu";
        tutorialTween.enabled = true;
    }

    void StartLevel1()
    {
        // Stores the chosen level before its button zooms.
        RootManager.Instance.currentLevelNumber = 1;
        // Depth 20 draws the chosen button above its neighbours while it grows.
        level1ScaleTween.GetComponent<UISprite>().depth = 20;
        // Scale goes from the current size to five times it in x and y, with z fixed at 1. For
        // example, a 120×60 button ends at 600×300.
        level1ScaleTween.from = new Vector3(level1ScaleTween.cachedTransform.localScale.x, level1ScaleTween.cachedTransform.localScale.y, 1.0f);
        level1ScaleTween.to = new Vector3(level1ScaleTween.cachedTransform.localScale.x * 5, level1ScaleTween.cachedTransform.localScale.y * 5, 1.0f);
        level1ScaleTween.Reset();
        // Rotation and scale start together.
        level1RotationTween.enabled = true;
        level1ScaleTween.enabled = true;
    }

    void StartLevel2()
    {
        // Same as StartLevel1, for level 2.
        RootManager.Instance.currentLevelNumber = 2;
        level2ScaleTween.GetComponent<UISprite>().depth = 20;
        level2ScaleTween.from = new Vector3(level2ScaleTween.cachedTransform.localScale.x, level2ScaleTween.cachedTransform.localScale.y, 1.0f);
        level2ScaleTween.to = new Vector3(level2ScaleTween.cachedTransform.localScale.x * 5, level2ScaleTween.cachedTransform.localScale.y * 5, 1.0f);
        level2ScaleTween.Reset();
        level2RotationTween.enabled = true;
        level2ScaleTween.enabled = true;
    }

    void StartLevel3()
    {
        // Same as StartLevel1, for level 3.
        RootManager.Instance.currentLevelNumber = 3;
        level3ScaleTween.GetComponent<UISprite>().depth = 20;
        level3ScaleTween.from = new Vector3(level3ScaleTween.cachedTransform.localScale.x, level3ScaleTween.cachedTransform.localScale.y, 1.0f);
        level3ScaleTween.to = new Vector3(level3ScaleTween.cachedTransform.localScale.x * 5, level3ScaleTween.cachedTransform.localScale.y * 5, 1.0f);
        level3ScaleTween.Reset();
        level3RotationTween.enabled = true;
        level3ScaleTween.enabled = true;
    }

    void Load()
    {
        // The two Enemy objects are destroyed and the overlay shown first; the scene switch waits
        // 0.6 s through Invoke by name.
        Destroy(fly1.gameObject);
        Destroy(fly2.gameObject);
        NGUITools.SetActive(loadingGO, true);
        Invoke("LoadGame", 0.6f);
    }
    void LoadGame()
    {
        // Replaces the current scene, so this menu's OnDisable runs as it unloads and removes the
        // ad handlers.
        Application.LoadLevel("MainGameLevel");
    }

    void SoundEnable(bool _active)
    {
        // Toggles count only while a panel holds the lock and the language popup is closed.
        if (RootManager.Instance.gameInMenus && !languageList.isOpen)
        {
            soundActive = _active;
            if (soundActive)
            {
                // Switching on is applied at once; switching off stays pending in soundActive
                // until CloseOptions. For example, unchecking leaves soundEnabled true until the
                // panel closes.
                RootManager.Instance.soundEnabled = soundActive;
            }
        }
    }

    void MusicEnable(bool _active)
    {
        if (RootManager.Instance.gameInMenus && !languageList.isOpen)
        {
            musicActive = _active;

            if (musicActive)
            {
                RootManager.Instance.musicEnabled = musicActive;
            }

            // Turning music on starts the menu track only if SoundManager allows music and the
            // track is not already playing. Turning it off stops the track at once, even though
            // musicEnabled is written later.
            if (musicActive && SoundManager.instance.musicActive && !SoundManager.instance.IsAudioPlaying(RootManager.Instance.menuMusic))
            {
                SoundManager.instance.PlayMusic(RootManager.Instance.menuMusic, 0.5f);
            }
            else if (!musicActive)
            {
                SoundManager.instance.StopSound(RootManager.Instance.menuMusic);
            }
        }
    }

    void OnLanguageChange(string theValue)
    {
        // The values must match the popup entries exactly. Any other value changes no language but
        // still reloads and reapplies the strings.
        if (theValue == "English")
        {
            RootManager.Instance.globalLanguage = LanguageType._ENGLISH;
            RootManager.Instance.languageManager.SetNewLanguage(LanguageType._ENGLISH);
        }
        else if (theValue == "Castellano")
        {
            RootManager.Instance.globalLanguage = LanguageType._SPANISH;
            RootManager.Instance.languageManager.SetNewLanguage(LanguageType._SPANISH);
        }
        else if (theValue == "Catalan")
        {
            RootManager.Instance.globalLanguage = LanguageType._CATALAN;
            RootManager.Instance.languageManager.SetNewLanguage(LanguageType._CATALAN);
        }

        // Reloading after SetNewLanguage makes MainMenuText come from the newly selected language
        // before the labels refresh.
        RootManager.Instance.languageManager.ClearAllStrings();
        RootManager.Instance.languageManager.ReadJsonFileWithStrings("MainMenuText");
        UpdateTextOnChange();
    }

    void UpdateTextOnChange()
    {
        // Every key must exist in the loaded strings. One call refreshes the labels of all panels,
        // including hidden ones.
        play1PLbl.text = RootManager.Instance.languageManager.TextStrings["1pStart"];
        play2PLbl.text = RootManager.Instance.languageManager.TextStrings["2pStart"];
        scoreLbl.text = RootManager.Instance.languageManager.TextStrings["scoresAndAchievements"];
        tutorialLbl.text = RootManager.Instance.languageManager.TextStrings["howtoplay"];
        optionsLbl.text = RootManager.Instance.languageManager.TextStrings["options"];
        moreGamesLbl.text = RootManager.Instance.languageManager.TextStrings["moreGames"];
        optionsTitleLbl.text = RootManager.Instance.languageManager.TextStrings["optionsTitle"];
        soundLbl.text = RootManager.Instance.languageManager.TextStrings["sounds"];
        musicLbl.text = RootManager.Instance.languageManager.TextStrings["music"];
        languageTitleLbl.text = RootManager.Instance.languageManager.TextStrings["language"];
        tutorial1Lb.text = RootManager.Instance.languageManager.TextStrings["tutorial1"];
        tutorial2Lbl.text = RootManager.Instance.languageManager.TextStrings["tutorial2"];
        tutorial3Lbl.text = RootManager.Instance.languageManager.TextStrings["tutorial3"];
        tutorial4Lbl.text = RootManager.Instance.languageManager.TextStrings["tutorial4"];
        titleNewGameLbl.text = RootManager.Instance.languageManager.TextStrings["gameplayTitle"];
    }
}
