// The engine's scene files, played here in code: the scenes Boot, MainMenu and MainGameLevel and the
// enemy prefabs, with the values the scripts expect from them. UI positions are in UI units around
// the screen's centre (480 by 320); sprites and enemies are in screen pixels.
using UnityEngine;

static class Scenes
{
	/// <summary>
	/// Must run after EngineHost.Reset, which clears the scene and prefab tables, and Host.Start
	/// keeps that order. Scenes are only stored here and built later when loaded, but each prefab
	/// is built at once.
	/// </summary>
	public static void Register()
	{
		// A scene builder runs inside LoadScene, so its scripts wake only after the builder has
		// set all their fields.
		EngineHost.RegisterScene("Boot", Boot);
		EngineHost.RegisterScene("MainMenu", MainMenu);
		EngineHost.RegisterScene("MainGameLevel", MainGameLevel);
		// The arguments are class, kind, score and health. The class also names the resource path,
		// so Ant is stored under Prefabs/Enemies/Ant with score 10 and health 100.
		Prefab(EnemyClass.Ant, TypeOfEnemy.Ground, 10, 100);
		Prefab(EnemyClass.Spider, TypeOfEnemy.Ground, 15, 150);
		Prefab(EnemyClass.Crab, TypeOfEnemy.Ground, 20, 100);
		Prefab(EnemyClass.AntMoon, TypeOfEnemy.Ground, 15, 100);
		Prefab(EnemyClass.Alien1, TypeOfEnemy.Ground, 25, 150);
		Prefab(EnemyClass.Fly, TypeOfEnemy.Flying, 10, 50);
		Prefab(EnemyClass.Wasp, TypeOfEnemy.Flying, 20, 100);
		Prefab(EnemyClass.Alien2, TypeOfEnemy.Flying, 30, 100);
	}

	/// <summary>
	/// RootManager and SoundManager share one object, and they wake only after every clip below is
	/// assigned.
	/// </summary>
	static void Boot()
	{
		GameObject go = new GameObject("RootManager");
		RootManager root = go.AddComponent<RootManager>();
		go.AddComponent<SoundManager>();
		// Show prints a playing source by its clip's name, so these names are what its sound lines
		// show.
		root.menuMusic = new AudioClip { name = "menuMusic" };
		root.bgMusic = new AudioClip { name = "bgMusic" };
		root.endWaveSnd = new AudioClip { name = "endWave" };
		root.explosionComboSnd = new AudioClip { name = "explosionCombo" };
		root.jelouSnd = new AudioClip { name = "jelou" };
		root.risaFinalSnd = new AudioClip { name = "risaFinal" };
		root.enemyDeadSnd = new AudioClip { name = "enemyDead" };
		// Asks for MainMenu. LoadScene destroys every object whose root is not marked kept, and
		// this builder sets no such mark, so RootManager outlives the switch only if something
		// else marks it.
		Application.LoadLevel("MainMenu");
	}

	static void MainMenu()
	{
		SpriteCamera();
		// Host's press command finds the object named UI and sends it the argument, so the three
		// scripts added here are the ones that receive button presses.
		GameObject ui = new GameObject("UI");
		MenuUI menu = ui.AddComponent<MenuUI>();
		ScoresUI scores = ui.AddComponent<ScoresUI>();
		AchievementsUI achievements = ui.AddComponent<AchievementsUI>();

		// Each menu button: an anchor, the button that slides, its label.
		menu.menuPanel = Node("MenuPanel", null, 0, 0);
		// Index i of all three arrays belongs to one button. The assignments below map 0 to 5 to
		// play 1P, play 2P, score, tutorial, options and more games, in that order.
		UIAnchor[] anchors = new UIAnchor[6];
		TweenPosition[] buttons = new TweenPosition[6];
		UILabel[] labels = new UILabel[6];
		for (int i = 0; i < 6; i++)
		{
			// Rows are 40 units apart from y 100 down (100, 60, 20, -20, -60 and -100), all inside
			// Show's 160 limit.
			GameObject anchor = Node("MenuAnchor" + i, menu.menuPanel, 0, 100 - 40 * i);
			anchors[i] = anchor.AddComponent<UIAnchor>();
			// The Tween helper leaves each tween disabled, and Frame calls Update only on enabled
			// scripts, so nothing slides until a script enables it.
			buttons[i] = Tween<TweenPosition>(Node("MenuButton" + i, anchor, 0, 0), ui, null);
			labels[i] = Label("MenuLabel" + i, buttons[i].gameObject, 0, 0);
		}
		menu.play1PLbl = labels[0]; menu.play2PLbl = labels[1]; menu.scoreLbl = labels[2];
		menu.tutorialLbl = labels[3]; menu.optionsLbl = labels[4]; menu.moreGamesLbl = labels[5];
		menu.play1PBtnTween = buttons[0]; menu.play2PBtnTween = buttons[1]; menu.scoreBtnTween = buttons[2];
		menu.tutorialBtnTween = buttons[3]; menu.optionsBtnTween = buttons[4]; menu.moreGamesBtnTween = buttons[5];
		menu.menuAnchor1 = anchors[0]; menu.menuAnchor2 = anchors[1]; menu.menuAnchor3 = anchors[2];
		menu.menuAnchor4 = anchors[3]; menu.menuAnchor5 = anchors[4]; menu.menuAnchor6 = anchors[5];

		// At x 4000 the panel and its children are far past Show's 240 limit. Their labels and
		// checkboxes stay unprinted until the tween moves the panel.
		GameObject options = Node("OptionsPanel", null, 4000, 0);
		menu.optionsTween = Tween<TweenPosition>(options, ui, null);
		menu.optionsTitleLbl = Label("OptionsTitle", options, 0, 120);
		menu.soundLbl = Label("SoundLabel", options, -60, 60);
		menu.musicLbl = Label("MusicLabel", options, -60, 20);
		menu.languageTitleLbl = Label("LanguageLabel", options, -60, -20);
		// Host's check command finds these two by the names SoundCheckbox and MusicCheckbox, so
		// renaming either breaks that command. Each reports to ui through SoundEnable or
		// MusicEnable.
		menu.soundCheckbox = Checkbox("SoundCheckbox", options, 60, 60, ui, "SoundEnable");
		menu.musicCheckbox = Checkbox("MusicCheckbox", options, 60, 20, ui, "MusicEnable");
		// Host's select command finds LanguageList by name and sets its selection directly, which
		// starts as English. Changes are reported to ui through OnLanguageChange.
		menu.languageList = Node("LanguageList", options, 60, -20).AddComponent<UIPopupList>();
		menu.languageList.selection = "English";
		menu.languageList.eventReceiver = ui;
		menu.languageList.functionName = "OnLanguageChange";
		menu.optionsAnchor1 = options.AddComponent<UIAnchor>();
		menu.optionsAnchor2 = menu.optionsTitleLbl.gameObject.AddComponent<UIAnchor>();
		menu.optionsAnchor3 = menu.soundLbl.gameObject.AddComponent<UIAnchor>();
		menu.optionsAnchor4 = menu.musicLbl.gameObject.AddComponent<UIAnchor>();
		menu.optionsAnchor5 = menu.languageTitleLbl.gameObject.AddComponent<UIAnchor>();
		menu.optionsAnchor6 = menu.soundCheckbox.gameObject.AddComponent<UIAnchor>();
		menu.optionsAnchor7 = menu.languageList.gameObject.AddComponent<UIAnchor>();

		GameObject tutorial = Node("TutorialPanel", null, 4000, 0);
		menu.tutorialTween = Tween<TweenPosition>(tutorial, ui, null);
		UISprite[] boxes = new UISprite[4];
		UILabel[] texts = new UILabel[4];
		UIAnchor[] tutorialAnchors = new UIAnchor[9];
		// The panel's own anchor takes the last slot, index 8, which leaves 0 to 7 for the loop.
		// Box i goes to slot 2i and its text to slot 2i + 1, so box 1 fills slots 2 and 3.
		tutorialAnchors[8] = tutorial.AddComponent<UIAnchor>();
		for (int i = 0; i < 4; i++)
		{
			// Boxes sit 70 units apart at y 105, 35, -35 and -105, each scaled to 300 by 60.
			boxes[i] = Node("TutorialBox" + i, tutorial, 0, 105 - 70 * i).AddComponent<UISprite>();
			boxes[i].transform.localScale = new Vector3(300, 60, 1);
			texts[i] = Label("Tutorial" + i, boxes[i].gameObject, 0, 0);
			tutorialAnchors[2 * i] = boxes[i].gameObject.AddComponent<UIAnchor>();
			tutorialAnchors[2 * i + 1] = texts[i].gameObject.AddComponent<UIAnchor>();
		}
		menu.boxText1 = boxes[0]; menu.boxText2 = boxes[1]; menu.boxText3 = boxes[2]; menu.boxText4 = boxes[3];
		menu.tutorial1Lb = texts[0]; menu.tutorial2Lbl = texts[1]; menu.tutorial3Lbl = texts[2]; menu.tutorial4Lbl = texts[3];
		menu.tutorialAnchor1 = tutorialAnchors[0]; menu.tutorialAnchor2 = tutorialAnchors[1]; menu.tutorialAnchor3 = tutorialAnchors[2];
		menu.tutorialAnchor4 = tutorialAnchors[3]; menu.tutorialAnchor5 = tutorialAnchors[4]; menu.tutorialAnchor6 = tutorialAnchors[5];
		menu.tutorialAnchor7 = tutorialAnchors[6]; menu.tutorialAnchor8 = tutorialAnchors[7]; menu.tutorialAnchor9 = tutorialAnchors[8];

		// The level chooser: a level button spins and grows, and its scale tween calls Load.
		GameObject newgame = Node("NewGamePanel", null, 4000, 0);
		menu.newgameTween = Tween<TweenPosition>(newgame, ui, null);
		menu.titleNewGameLbl = Label("NewGameTitle", newgame, 0, 110);
		menu.newgameAnchor1 = newgame.AddComponent<UIAnchor>();
		menu.newgameAnchor2 = menu.titleNewGameLbl.gameObject.AddComponent<UIAnchor>();
		GameObject[] levels = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			// Buttons go at x -120, 0 and 120, with sprites level1 to level3.
			levels[i] = Node("Level" + (i + 1), newgame, -120 + 120 * i, 0);
			levels[i].transform.localScale = new Vector3(80, 80, 1);
			levels[i].AddComponent<UISprite>().spriteName = "level" + (i + 1);
			levels[i].AddComponent<UIStretch>();
			// When a level button's scale tween finishes, it sends Load to ui. The rotation tween
			// turns the button to 360 degrees about z.
			Tween<TweenScale>(levels[i], ui, "Load");
			Tween<TweenRotation>(levels[i], ui, null).to = new Vector3(0, 0, 360);
		}
		// Only the first and third level buttons get anchors.
		menu.newgameAnchor3 = levels[0].AddComponent<UIAnchor>();
		menu.newgameAnchor4 = levels[2].AddComponent<UIAnchor>();
		menu.level1ButtonStretch = levels[0].GetComponent<UIStretch>(); menu.level1ScaleTween = levels[0].GetComponent<TweenScale>(); menu.level1RotationTween = levels[0].GetComponent<TweenRotation>();
		menu.level2ButtonStretch = levels[1].GetComponent<UIStretch>(); menu.level2ScaleTween = levels[1].GetComponent<TweenScale>(); menu.level2RotationTween = levels[1].GetComponent<TweenRotation>();
		menu.level3ButtonStretch = levels[2].GetComponent<UIStretch>(); menu.level3ScaleTween = levels[2].GetComponent<TweenScale>(); menu.level3RotationTween = levels[2].GetComponent<TweenRotation>();

		// Few labels get text here. The rest start empty, and Show skips empty labels, so they
		// appear only once scripts fill them.
		menu.loadingGO = Node("Loading", null, 0, 0);
		Label("LoadingLabel", menu.loadingGO, 0, 0, "Loading...");
		// Points are read as x, y pairs, so MenuPath1 runs through (60, 280), (200, 300), (300,
		// 270) and (420, 290).
		menu.fly1 = Fly("Fly1", Path("MenuPath1", 60, 280, 200, 300, 300, 270, 420, 290));
		menu.fly2 = Fly("Fly2", Path("MenuPath2", 420, 30, 300, 60, 180, 20, 60, 50));

		// The scores panel waits at x -4000, on the side opposite the options, tutorial and level
		// panels.
		GameObject scoresPanel = Node("ScoresPanel", null, -4000, 0);
		scores.scoresTween = Tween<TweenPosition>(scoresPanel, ui, null);
		scores.titleLbl = Label("ScoresTitle", scoresPanel, 0, 120);
		UILabel[] names = new UILabel[5];
		UILabel[] points = new UILabel[5];
		for (int i = 0; i < 5; i++)
		{
			// There are five rows 35 units apart, from y 70 down to -70, with names at x -60 and
			// points at x 80.
			names[i] = Label("ScoreName" + i, scoresPanel, -60, 70 - 35 * i);
			points[i] = Label("ScorePoints" + i, scoresPanel, 80, 70 - 35 * i);
		}
		scores.score1NameLbl = names[0]; scores.score2NameLbl = names[1]; scores.score3NameLbl = names[2]; scores.score4NameLbl = names[3]; scores.score5NameLbl = names[4];
		scores.score1Lbl = points[0]; scores.score2Lbl = points[1]; scores.score3Lbl = points[2]; scores.score4Lbl = points[3]; scores.score5Lbl = points[4];
		scores.scoreNameAnchor1 = AnchorOf(names[0]); scores.scoreNameAnchor2 = AnchorOf(names[1]); scores.scoreNameAnchor3 = AnchorOf(names[2]);
		scores.scoreNameAnchor4 = AnchorOf(names[3]); scores.scoreNameAnchor5 = AnchorOf(names[4]);
		scores.scorePointsAnchor1 = AnchorOf(points[0]); scores.scorePointsAnchor2 = AnchorOf(points[1]); scores.scorePointsAnchor3 = AnchorOf(points[2]);
		scores.scorePointsAnchor4 = AnchorOf(points[3]); scores.scorePointsAnchor5 = AnchorOf(points[4]);
		// The close and achievements buttons sit at the panel's right side, 130 units above and
		// below its centre.
		scores.topRightButtonAnchor = Node("CloseButton", scoresPanel, 200, 130).AddComponent<UIAnchor>();
		scores.achievementsBtnAnchor = Node("AchievementsButton", scoresPanel, 200, -130).AddComponent<UIAnchor>();
		scores.centerAnchor = scoresPanel.AddComponent<UIAnchor>();
		scores.scoreTitleAnchor = AnchorOf(scores.titleLbl);

		// The achievements list: a template row (icon, lock, description) copied once a row.
		GameObject achievementsPanel = Node("AchievementsPanel", null, -4000, 0);
		achievements.achievementsTween = Tween<TweenPosition>(achievementsPanel, ui, null);
		achievements.titleLbl = Label("AchievementsTitle", achievementsPanel, 0, 145, "Achievements");
		achievements.titleAnchor = AnchorOf(achievements.titleLbl);
		achievements.closeButtonAnchor = Node("CloseButton", achievementsPanel, 200, 145).AddComponent<UIAnchor>();
		achievements.centerAnchor = achievementsPanel.AddComponent<UIAnchor>();
		achievements.rootScrollPanelGO = Node("ScrollPanel", achievementsPanel, 0, 0);
		achievements.scrollPanel = achievements.rootScrollPanelGO.AddComponent<UIPanel>();
		achievements.topLeftScrollAnchor = achievements.rootScrollPanelGO.AddComponent<UIAnchor>();
		achievements.backgroundImg = Node("Background", achievements.rootScrollPanelGO, 0, 0).AddComponent<UISlicedSprite>();
		achievements.backgroundImg.transform.localScale = new Vector3(440, 300, 1);
		achievements.rootItemsListGO = Node("Grid", achievements.rootScrollPanelGO, 0, 120);
		achievements.scrollGrid = achievements.rootItemsListGO.AddComponent<UIGrid>();
		// The template stays under a panel at x -4000, so Show does not print its [locked] label
		// while the panel is away. Its y scale of 0.4 flattens the row.
		GameObject template = Node("Template", achievements.rootItemsListGO, 0, 0);
		template.transform.localScale = new Vector3(1, 0.4f, 1);
		Node("Icon", template, -190, 0).AddComponent<UISprite>();
		GameObject lockIcon = Node("IconLock", template, -150, 0);
		lockIcon.AddComponent<UISprite>().spriteName = "lock";
		Label("LockLabel", lockIcon, 0, 0, "[locked]");
		Label("Label", template, 40, 0);
		achievements.templateAchievementGO = template;
	}

	/// <summary>
	/// This object is named UI like the menu's root, so press reaches GameUI and GameManager here.
	/// It is also tagged GameUI.
	/// </summary>
	static void MainGameLevel()
	{
		SpriteCamera();
		GameObject ui = new GameObject("UI");
		ui.tag = "GameUI";
		GameUI game = ui.AddComponent<GameUI>();
		GameManager manager = ui.AddComponent<GameManager>();

		game.loadingScreenGO = Node("Loading", null, 0, 0);
		Label("LoadingLabel", game.loadingScreenGO, 0, 0, "Loading...");

		game.pausePanelGO = Node("PausePanel", null, 0, 0);
		game.pauseAnchor = game.pausePanelGO.AddComponent<UIAnchor>();
		game.titlePauseLbl = Label("PauseTitle", game.pausePanelGO, 0, 60);
		game.continueLbl = Label("Continue", game.pausePanelGO, 0, 0);
		game.exitLbl = Label("Exit", game.pausePanelGO, 0, -40);

		// The achievement pop-up waits below the screen's bottom edge.
		game.achievementsRootGO = Node("AchievementPopup", Node("AchievementAnchor", null, 0, -140), 0, -105);
		// The anchor sits at y -140 and the popup 105 below it, at world y -245, which is past
		// Show's 160 limit until its tween moves it.
		game.achievementsTween = Tween<TweenPosition>(game.achievementsRootGO, ui, null);
		game.achievementTitleLbl = Label("AchievementTitle", game.achievementsRootGO, 0, 10);
		game.achievementMsgLbl = Label("AchievementMessage", game.achievementsRootGO, 0, -10);

		// Both label sets sit at the origin with score labels at y 140, inside the screen. Show
		// skips inactive objects, so which set prints depends on which one is active.
		game.UIPlayer1Solo = Node("OnePlayer", null, 0, 0);
		game.scorePlayer1SoloLbl = Label("Score", game.UIPlayer1Solo, -150, 140);
		game.comboPlayer1SoloLbl = Label("Combo", game.UIPlayer1Solo, 150, 140);
		// When a combo's scale tween finishes it sends a Disable message to ui, with a separate
		// message name for each combo label.
		game.comboPlayer1SoloTween = Tween<TweenScale>(game.comboPlayer1SoloLbl.gameObject, ui, "DisableCombo1PSolo");
		game.combo1PSoloStretch = game.comboPlayer1SoloLbl.gameObject.AddComponent<UIStretch>();

		// Enemies from the right count for the labels on the right (scorePlayer2Lbl), and the
		// other way round.
		game.UIPlayer2Players = Node("TwoPlayers", null, 0, 0);
		game.scorePlayer1Lbl = Label("Score1", game.UIPlayer2Players, -150, 140);
		game.comboPlayer1Lbl = Label("Combo1", game.UIPlayer2Players, -150, 115);
		game.scorePlayer2Lbl = Label("Score2", game.UIPlayer2Players, 150, 140);
		game.comboPlayer2Lbl = Label("Combo2", game.UIPlayer2Players, 150, 115);
		game.comboPlayer1Tween = Tween<TweenScale>(game.comboPlayer1Lbl.gameObject, ui, "DisableCombo1P");
		game.comboPlayer2Tween = Tween<TweenScale>(game.comboPlayer2Lbl.gameObject, ui, "DisableCombo2P");
		game.combo1PStretch = game.comboPlayer1Lbl.gameObject.AddComponent<UIStretch>();
		game.combo2PStretch = game.comboPlayer2Lbl.gameObject.AddComponent<UIStretch>();

		game.startTextPanelGO = Node("MessagePanel", null, 0, 40);
		game.startTextFadeOut = game.startTextPanelGO.AddComponent<FadePanel>();
		// FadePanel's functionName keeps its empty default here, so a finished fade sends nothing
		// to ui unless a script sets the name.
		game.startTextFadeOut.receiver = ui;
		game.startTextLbl = Label("Message", game.startTextPanelGO, 0, 0);
		game.msgEndLevelPanelGO = Node("EndWavePanel", null, 0, -20);
		game.endWaveTextLbl = Label("EndWaveMessage", game.msgEndLevelPanelGO, 0, 0);

		// The game-over panel sits 60 below centre, with Retry and ExitGameOver 60 units to either
		// side.
		game.gameoverPanelGO = Node("GameOverPanel", null, 0, -60);
		game.gameoverStretch = game.gameoverPanelGO.AddComponent<UIStretch>();
		game.gameoverSclTween = Tween<TweenScale>(game.gameoverPanelGO, ui, null);
		game.retryGameoverLbl = Label("Retry", game.gameoverPanelGO, -60, 0);
		game.exitGameoverLbl = Label("ExitGameOver", game.gameoverPanelGO, 60, 0);

		// Each sprite lists three names, and Show prints the one at its spriteId. Both sprites sit
		// at (240, 160), the middle of a 480 by 320 screen.
		manager.backgroundSprite = Sprite("Background", "level1", "level2", "level3");
		manager.picnicSprite = Sprite("Picnic", "picnic1", "picnic2", "picnic3");

		// Even paths enter from the right, odd ones from the left; all end by the picnic.
		manager.waveManager = new GameObject("WaveManager").AddComponent<WaveManager>();
		// Enemies is the group object handed to the wave manager, placed at the origin.
		manager.waveManager.enemyGroupObj = Node("Enemies", null, 0, 0);
		// pathID matches the list index. Paths 0 and 1 start at y 290 and end at 165, and paths 2
		// and 3 start at 30 and end at 155. The start x of 500 or -20 lies just outside a 480-wide
		// screen.
		manager.waveManager.pathList.Add(new PathWaveData { pathID = 0, PathWaypoints = Path("Path0", 500, 290, 400, 250, 330, 200, 250, 165) });
		manager.waveManager.pathList.Add(new PathWaveData { pathID = 1, PathWaypoints = Path("Path1", -20, 290, 80, 250, 150, 200, 230, 165) });
		manager.waveManager.pathList.Add(new PathWaveData { pathID = 2, PathWaypoints = Path("Path2", 500, 30, 400, 70, 330, 120, 250, 155) });
		manager.waveManager.pathList.Add(new PathWaveData { pathID = 3, PathWaypoints = Path("Path3", -20, 30, 80, 70, 150, 120, 230, 155) });
	}

	/// <summary>
	/// The position is local to the parent, so a child at (0, 20) under a panel at (4000, 0) lies
	/// at world (4000, 20), and Show compares that world value with its limits.
	/// </summary>
	static GameObject Node(string name, GameObject parent, float x, float y)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>
	/// The text defaults to empty, which Show treats as nothing to print.
	/// </summary>
	static UILabel Label(string name, GameObject parent, float x, float y, string text = "")
	{
		UILabel label = Node(name, parent, x, y).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	static UIAnchor AnchorOf(UILabel label)
	{
		return label.gameObject.AddComponent<UIAnchor>();
	}

	/// <summary>
	/// The checkbox sends functionName to receiver, which every caller here sets to the UI object.
	/// </summary>
	static UICheckbox Checkbox(string name, GameObject parent, float x, float y, GameObject receiver, string functionName)
	{
		UICheckbox checkbox = Node(name, parent, x, y).AddComponent<UICheckbox>();
		checkbox.eventReceiver = receiver;
		checkbox.functionName = functionName;
		return checkbox;
	}

	/// <summary>
	/// The tween is added disabled, so it runs only after a script enables it.
	/// </summary>
	static T Tween<T>(GameObject go, GameObject receiver, string callWhenFinished) where T : UITweener
	{
		T tween = go.AddComponent<T>();
		tween.enabled = false;
		tween.eventReceiver = receiver;
		tween.callWhenFinished = callWhenFinished;
		return tween;
	}

	/// <summary>
	/// The node has no parent and is placed at the screen's middle in pixels.
	/// </summary>
	static tk2dSprite Sprite(string name, params string[] spriteNames)
	{
		tk2dSprite sprite = Node(name, null, 240, 160).AddComponent<tk2dSprite>();
		sprite.spriteNames = spriteNames;
		return sprite;
	}

	static void SpriteCamera()
	{
		GameObject go = Node("SpriteCamera", null, 0, 0);
		go.transform.position = new Vector3(0, 0, -1000);
		go.AddComponent<Camera>();
		go.AddComponent<tk2dCamera>();
	}

	/// <summary>
	/// Each pair becomes a child node named Waypoint, in order. WaypointsManager is added last,
	/// after all the children exist.
	/// </summary>
	static WaypointsManager Path(string name, params float[] points)
	{
		GameObject go = Node(name, null, 0, 0);
		for (int i = 0; i < points.Length; i += 2)
			Node("Waypoint", go, points[i], points[i + 1]);
		return go.AddComponent<WaypointsManager>();
	}

	/// <summary>
	/// Menu flies use class FlyMenu, score 0 and health 100, and are marked to loop along their
	/// path.
	/// </summary>
	static Enemy Fly(string name, WaypointsManager path)
	{
		Enemy fly = EnemyObject(name, EnemyClass.FlyMenu, TypeOfEnemy.Flying, 0, 100);
		fly.loopInPath = true;
		fly.assignedPathWP = path;
		return fly;
	}

	static void Prefab(EnemyClass enemyClass, TypeOfEnemy type, int score, int health)
	{
		// The builder runs once, now, inside RegisterPrefab, so its objects are marked as assets
		// and kept out of the scene list. Its scripts wake only in the copies Instantiate makes.
		EngineHost.RegisterPrefab("Prefabs/Enemies/" + enemyClass, () => EnemyObject(enemyClass.ToString(), enemyClass, type, score, health).gameObject);
	}

	/// <summary>
	/// An enemy: its script, health and box, an animated sprite with its walk clip and a death clip
	/// that ends, and the two particle systems.
	/// </summary>
	static Enemy EnemyObject(string name, EnemyClass enemyClass, TypeOfEnemy type, int score, int health)
	{
		GameObject go = Node(name, null, 0, 0);
		Enemy enemy = go.AddComponent<Enemy>();
		enemy.enemyClass = enemyClass;
		enemy.typeEnemy = type;
		enemy.scoreEnemy = score;
		// Health comes from Prefab, and every enemy gets the same 40 by 40 by 10 box.
		go.AddComponent<Health>().health = health;
		go.AddComponent<BoxCollider>().size = new Vector3(40, 40, 10);
		// Show leaves animated sprites out of its sprite lines, so an enemy appears only in an
		// enemy line, and only while alive.
		enemy.animatedCharacter = Node("Sprite", go, 0, 0).AddComponent<tk2dAnimatedSprite>();
		// The walk clip's name is Walk plus the class, so Spider gets WalkSpider, while menu flies
		// use WalkFly rather than WalkFlyMenu. Lengths pair with names by index: 0 for the walk
		// clip and 0.5 for deadAnimation.
		enemy.animatedCharacter.clipNames = new[] { "Walk" + (enemyClass == EnemyClass.FlyMenu ? "Fly" : enemyClass.ToString()), "deadAnimation" };
		enemy.animatedCharacter.clipLengths = new[] { 0f, 0.5f };
		enemy.beingHitParticleSystem = Node("HitParticles", go, 0, 0).AddComponent<ParticleSystem>();
		enemy.deathParticleSystem = Node("DeathParticles", go, 0, 0).AddComponent<ParticleSystem>();
		return enemy;
	}
}
