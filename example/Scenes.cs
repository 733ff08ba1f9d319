// The start's scenes: what the Unity scenes and prefabs would hold, built in code from the project's classes and data.
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UMP.Prototype;
using Object = UnityEngine.Object;

public static class Scenes
{
	public static string Data(string path) { return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", path)); }

	public static T Json<T>(string path) where T : ScriptableObject
	{
		T asset = ScriptableObject.CreateInstance<T>();
		JsonUtility.FromJsonOverwrite(Data(path), asset);
		return asset;
	}

	// blank placeholder art of the given size in pixels (100 a unit)
	public static Sprite Art(float width = 64, float height = 64, float pivotY = 0.5f)
	{
		return Sprite.Create(new Texture2D((int)width, (int)height), new Rect(0, 0, width, height), new Vector2(0.5f, pivotY));
	}

	public static T Make<T>(string name, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	public static T Prefab<T>(string name) where T : Component { return GameObject.Prefab(name).AddComponent<T>(); }

	public static TextMeshProUGUI Text(string name, Transform parent, string text = "")
	{
		TextMeshProUGUI t = Make<TextMeshProUGUI>(name, parent);
		t.rectTransform.sizeDelta = new Vector2(1600, 200);
		t.text = text;
		return t;
	}

	public static Image Image(string name, Transform parent, Sprite sprite = null)
	{
		Image i = Make<Image>(name, parent);
		i.sprite = sprite ?? Art();
		return i;
	}

	static int Layer(string name) { return LayerMask.NameToLayer(name); }
	public static int PlatformLayers { get { return (1 << Layer("Platforms")) | (1 << Layer("StaticPlatform")); } }

	public static void Register()
	{
		Host.RegisterScene(0, Boot);
		Host.RegisterScene(1, MainMenu);
		Host.RegisterScene(5, InGame);
		for (int i = 0; i < SceneNumbers.inGameLength; i++) Host.RegisterScene(SceneNumbers.inGameStart + i, City);
		Host.RegisterScene(13, Loading);
	}

	// ---- scene 0: the objects kept across loads ----
	public static void Boot()
	{
		GameObject boot = new GameObject("Boot");
		boot.AddComponent<SaveLoad>().settings = new SettingsData { musicVolume = 1f, soundVolume = 1f };
		boot.AddComponent<FrontEndInput>();
		boot.AddComponent<ControlBinder>();
		boot.AddComponent<MusicPlayer>();
		boot.AddComponent<AudioController>();
		Object.DontDestroyOnLoad(boot);
	}

	// the game manager, with its players, characters, difficulty data and prefabs
	public static Game MakeGame()
	{
		Game game = Make<Game>("Game");
		game.tag = "GameController";
		JsonUtility.FromJsonOverwrite(Data("Data/Players.json"), game);
		JsonUtility.FromJsonOverwrite(Data("Data/Characters.json"), game);
		foreach (PlayerSetup p in game.players)
		{
			p.fontAsset = ScriptableObject.CreateInstance<TextMeshProFont>();
			p.hudBackground = Art();
			p.hudPlayerMarker = Art();
		}
		foreach (CharacterSetup c in game.characters)
		{
			c.characterPortrait = c.characterFull = c.characterOSI = c.characterName = c.characterHUDPortrait = Art();
			c.characterAltPortraits = new[] { Art(), Art(), Art(), Art() };
		}
		game.difficultyData = Json<DifficultyData>("Data/DifficultyData.json");
		game.playerPrefab = PlayerPrefab();
		game.playerHUDPrefab = HudPrefab();
		game.playerOSIPrefab = IndicatorPrefab();
		return game;
	}

	static GameObject HitEffectPrefab()
	{
		GameObject fx = GameObject.Prefab("Hit Effect");
		fx.AddComponent<SpriteRenderer>().sprite = Art();
		fx.AddComponent<Animator>();
		fx.AddComponent<Effect>();
		return fx;
	}

	public static PlayerController PlayerPrefab()
	{
		GameObject go = GameObject.Prefab("Player");
		go.tag = "Player";
		go.AddComponent<SpriteRenderer>().sprite = Art(100, 200, 0f);
		go.AddComponent<Animator>();
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(1f, 2f);
		box.offset = new Vector2(0f, 1f);
		go.AddComponent<HealthManager>().startingHealth = 100f;
		go.AddComponent<TrickManager>();
		AI ai = go.AddComponent<AI>();
		ai.enabled = false;
		ai.drawDebug = false;
		ai.staticLayers = 1 << Layer("StaticPlatform");
		ai.smallPlatformLayers = 1 << Layer("Platforms");
		PlayerController player = go.AddComponent<PlayerController>();
		player.layers = PlatformLayers;

		PowerWave wave = Prefab<PowerWave>("PowerWave");
		wave.speed = 10f;
		wave.hitEffect = HitEffectPrefab();
		wave.gameObject.AddComponent<SpriteRenderer>().sprite = Art();
		BoxCollider2D waveBox = wave.gameObject.AddComponent<BoxCollider2D>();
		waveBox.isTrigger = true;
		waveBox.offset = new Vector2(0f, 0.5f);
		wave.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
		player.powerWave = wave.gameObject;

		Make<SpriteRenderer>("Sword Trail", go.transform).gameObject.AddComponent<SwordTrail>();
		return player;
	}

	static GameObject HudPrefab()
	{
		HUDBehaviourSlim hud = Prefab<HUDBehaviourSlim>("Player HUD");
		hud.gameObject.AddComponent<RectTransform>();
		Transform t = hud.transform;
		hud.bgRef = Image("Background", t);
		hud.portraitRef = Image("Portrait", t);
		hud.deadCross = Image("Dead Cross", t);
		hud.deadCross.enabled = false;
		hud.healthBar = Image("Health", t);
		hud.healthBar.rectTransform.sizeDelta = new Vector2(200, 20);
		hud.comboBar = Image("Combo", t);
		hud.comboBar.rectTransform.sizeDelta = new Vector2(200, 20);
		hud.informationGroup = Make<RectTransform>("Information", t);
		hud.informationGroupInner = Make<RectTransform>("Inner", hud.informationGroup);
		hud.maxMarker = Text("Max", t, "MAX");
		hud.maxMarker.enabled = false;
		hud.playerMarker = Image("Marker", t);
		hud.winMarkers = new Image[5];
		for (int i = 0; i < hud.winMarkers.Length; i++)
		{
			hud.winMarkers[i] = Image("Win " + i, t);
			Image("Tick", hud.winMarkers[i].transform);
		}
		return hud.gameObject;
	}

	static GameObject IndicatorPrefab()
	{
		OnScreenIndicatorHUD osi = Prefab<OnScreenIndicatorHUD>("On-screen indicator");
		osi.gameObject.AddComponent<RectTransform>();
		osi.mainSprite = Image("Main", osi.transform);
		osi.childSprite = Image("Character", osi.mainSprite.transform);
		return osi.gameObject;
	}

	// a menu of options: each option's text, and what its jump does
	public static ScrollMenu Menu(string name, Transform parent, params (string text, Action activate)[] options)
	{
		ScrollMenu menu = Make<ScrollMenu>(name, parent);
		menu.gameObject.AddComponent<RectTransform>();
		menu._fullMenu = menu.gameObject.AddComponent<CanvasGroup>();
		menu._selectedMaterial = ScriptableObject.CreateInstance<TextMeshProFont>();
		menu._unselectedMaterial = ScriptableObject.CreateInstance<TextMeshProFont>();
		foreach ((string text, Action activate) in options)
		{
			MenuOption option = Text(text, menu.transform, text).gameObject.AddComponent<MenuOption>();
			option.arrows = new Image[0];
			option.activateEvent = new ActivateEvent();
			option.changeEvent = new ChangeEvent();
			if (activate != null) option.activateEvent.AddListener(() => activate());
			if (menu._defaultMenuOption == null) menu._defaultMenuOption = option;
		}
		return menu;
	}

	public static WarningBox Warning(Transform parent)
	{
		WarningBox box = Make<WarningBox>("Warning Box", parent);
		box._menu = Menu("Are you sure?", box.transform, ("YES", box.Okay), ("NO", box.Cancel));
		box._menu._disableOnStart = false;
		box._menu.gameObject.SetActive(false);
		return box;
	}

	// ---- scene 1: the main menu ----
	public static void MainMenu()
	{
		MakeGame();
		Make<AttractMode>("Attract Mode");
		Canvas canvas = Make<Canvas>("Main Menu Canvas");
		canvas.gameObject.AddComponent<RectTransform>();
		MainMenuHandler handler = canvas.gameObject.AddComponent<MainMenuHandler>();
		ScrollMenu menu = Menu("Main Menu", canvas.transform,
			("CONTINUE", handler.ContinueGame), ("NEW GAME", handler.NewGame), ("MULTIPLAYER", handler.MultiplayerGame),
			("HOW TO PLAY", handler.LoadHowToPlay), ("CREDITS", handler.LoadCredits), ("QUIT", handler.Quit));
		menu.menuType = MenuType.RESUME;
		menu._defaultMenuOption = menu.GetComponentsInChildren<MenuOption>()[1];
		handler._warningBox = Warning(canvas.transform);
		PressStart start = Make<PressStart>("Press Start", canvas.transform);
		Text("Text", start.transform, "PRESS START");
		start._startMenu = menu;
	}

	// ---- scene 13: the loading screen (and how to play) ----
	public static void Loading()
	{
		LoadingScreen screen = Make<LoadingScreen>("Loading Screen");
		Transform t = screen.transform;
		screen._mainArea = new GameObject("Main Area");
		screen._textBox = new GameObject("Text Box");
		screen._loadingArea = new GameObject("Loading");
		screen._continueArea = new GameObject("Continue");
		screen._loadingTips = new[] { new TextAsset(Data("Text/LoadingTips.txt")) };
		screen._tipArea = Text("Tip", t);
		screen._headingText = Text("Heading", t);
		screen._screenShotArea = Image("Screenshot", t);
		screen._loadTime = 2f;
		screen._loadingText = new[] { "LOADING..." };
		screen._readyText = new[] { "PRESS JUMP TO START" };
		screen._howToPlayText = new[] { "HOW TO PLAY {0}/{1}" };
	}

	// ---- scenes 6-9: a city, with its collapsing building ----
	public static void City()
	{
		int platforms = Layer("Platforms"), statics = Layer("StaticPlatform");
		Ground ground = Make<Ground>("Ground");
		ground.tag = "Ground";
		ground.gameObject.layer = statics;
		ground.moveSpeed = new Vector3(0f, 1f, 0f);
		ground.bounceHeightOffset = 1.5f;
		ground.transform.position = new Vector3(0f, -1f, 0f);
		ground.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(60f, 2f);
		ground.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
		ground.gameObject.AddComponent<StaticPlatform>();

		BuildingGenerator building = Make<BuildingGenerator>("Building");
		building.gameObject.AddComponent<BuildingMovementOffset>();
		building.buildingSize = new Vector2(40f, 120f);
		building.maxRotation = 3f;
		building.ledgeFrequency = new Vector2(2f, 3f);
		building.layers = 1 << platforms;
		building.buildingSectionGround = Section("Ground Floor", false, false);
		building.buildingSectionTop = Section("Roof", true, false);
		building.ledgeSection = Section("Ledge", true, true);
		building.buildingSection = new[] { Section("Floors A", false, false), Section("Floors B", false, false) };

		GameObject hit = HitEffectPrefab();
		SmallObject small = Prefab<SmallObject>("Crate");
		small.HitEffect = hit;
		DangerousObject danger = Prefab<DangerousObject>("Gas Bottle");
		danger.HitEffect = hit;
		danger.dangerMarker = Make<SpriteRenderer>("Danger Marker", danger.transform);
		danger.dangerMarker.transform.SetParent(danger.transform, false);
		Transform plank = Prefab<Platform>("Girder").transform;
		foreach (Transform o in new[] { plank, small.transform, danger.transform })
		{
			o.gameObject.layer = platforms;
			o.gameObject.AddComponent<SpriteRenderer>().sprite = Art();
			Rigidbody2D body = o.gameObject.AddComponent<Rigidbody2D>();
			body.isKinematic = true;
			body.mass = o == plank ? 1f : 20f;
			o.gameObject.AddComponent<BoxCollider2D>().size = o == plank ? new Vector2(5f, 0.5f) : new Vector2(1f, 1f);
			o.GetComponent<Platform>().additionalFallSpeed = 0.5f;
		}
		danger.tag = "Dangerous";
		building.buildingDataSets = new[] { new BuildingGenerator.BuildingData
		{
			name = "Girders and objects", objects = new[] { plank, small.transform, danger.transform },
			objectWeightings = new[] { 6f, 2f, 1f }, segmentSize = new Vector2(10f, 6f), objectDensity = 1, maxRotation = 10f
		} };

		LevelStats stats = Make<LevelStats>("Level Stats");
		stats._startPositions = new[] { new Vector2(-9f, 3f), new Vector2(9f, 3f), new Vector2(-3f, 3f), new Vector2(3f, 3f) };
	}

	// a building section: ledges and the roof can be stood on
	static Transform Section(string name, bool solid, bool ledge)
	{
		GameObject section = GameObject.Prefab(name);
		section.AddComponent<SpriteRenderer>().sprite = Art(4000, ledge ? 100 : 600, 0f);
		if (solid)
		{
			section.layer = Layer("StaticPlatform");
			BoxCollider2D box = section.AddComponent<BoxCollider2D>();
			box.size = new Vector2(40f, 1f);
			box.offset = new Vector2(0f, 0.5f);
			section.AddComponent<StaticPlatform>();
			if (!ledge) section.tag = "BuildingTop";
		}
		return section.transform;
	}

	// ---- scene 5: the in-game scene, loaded over a city ----
	public static void InGame()
	{
		Camera cam = Make<Camera>("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 5f, -10f);
		cam.gameObject.AddComponent<AudioListener>();
		cam.gameObject.AddComponent<CameraShake>();
		PlayerCamera follow = cam.gameObject.AddComponent<PlayerCamera>();
		follow.m_cameraOffset = new Vector3(0f, 2f, -10f);
		follow.landscapeFOVSettings = follow.portraitFOVSettings = new fovSettings { defaultFOV = 10f, zoomFOV = 6f, min = 8f, max = 14f, osiThreshold = 1f };

		Canvas hudCanvas = Make<Canvas>("HUD Canvas");
		hudCanvas.tag = "HUD Canvas";
		hudCanvas.gameObject.AddComponent<RectTransform>();
		Make<Canvas>("In-game HUD").tag = "InGameHUD";
		Make<RectTransform>("OnScreenIndicators");

		Canvas ui = Make<Canvas>("UI");
		Transform t = ui.transform;
		RoundIntro intro = Make<RoundIntro>("Round Intro", t);
		intro.outroPanel = new GameObject("Outro Panel");
		intro.outroPanel.transform.SetParent(intro.transform, false);
		intro.roundOutline = Text("Round Outline", t);
		intro.roundMain = Text("Round", t);
		intro.roundMain.gameObject.AddComponent<TextFlyIn>();
		intro.fightMain = Text("Fight", t);
		intro.fightMain.gameObject.AddComponent<CurveUIText>().curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 20f), new Keyframe(1f, 0f));
		intro.fightFont = ScriptableObject.CreateInstance<TextMeshProFont>();
		intro.whiteFont = ScriptableObject.CreateInstance<TextMeshProFont>();
		intro.outroText = Text("Winner", t);
		intro.outroPlayerImage = Image("Winner Image", t).rectTransform;
		Image("Portrait", intro.outroPlayerImage);
		intro._endGameSingle = Menu("End Game Single", t, ("RETRY", Game.inst.Restart), ("QUIT", Game.inst.QuitToMenu));
		intro._endGameMulti = Menu("End Game Multi", t, ("REMATCH", Game.inst.Restart), ("CHARACTER SELECT", Game.inst.QuitToCharacterSelect), ("QUIT", Game.inst.QuitToMenu));
		intro._suddenDeathText = new[] { "SUDDEN DEATH" };
		intro._finalRoundText = new[] { "FINAL ROUND" };
		intro._fightText = new[] { "FIGHT!" };
		intro._winText = new[] { "WINS!" };
		intro._tieText = new[] { "DRAW!" };
		intro._victoryText = new[] { "VICTORIOUS!" };
		intro._roundText = new[] { "ROUND {0}" };
		intro._playerText = new[] { "PLAYER {0}" };

		Make<GameProgress>("Game Progress").roundIntroController = intro;

		PauseMenu pause = Make<PauseMenu>("Pause Menu", t);
		pause.menuPanel = Image("Pause Panel", pause.transform).gameObject;
		pause._headerPanel = Text("Header", pause.menuPanel.transform);
		pause.scrollMenu = Menu("Pause Options", pause.menuPanel.transform, ("RESUME", pause.Resume), ("RESTART", pause.Restart), ("QUIT", pause.Quit));
		pause._warningBox = Warning(t);
		pause._pauseHeaderText = new[] { "PLAYER {0} PAUSED" };

		DemoLogo demo = Make<DemoLogo>("Demo Logo", t);
		demo.gameObject.AddComponent<RectTransform>();
		demo.pressStart = Text("Press Start", t, "PRESS START").gameObject;

		Text timer = Make<Text>("Timer", t);
		timer.gameObject.AddComponent<Timer>();
		timer.gameObject.SetActive(false);

		Make<GameStart>("Game Start");
	}
}
