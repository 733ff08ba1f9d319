// The start's scenes: what the Unity scenes and prefabs would hold, built in code from the project's classes and data.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UMP.Prototype;
using Object = UnityEngine.Object;

/// <summary>
/// Builds every scene of the game in code and registers each builder with Host under its scene
/// number. Register maps the numbers to builder methods, and Scene wraps every builder except Boot
/// so that a DebugReset is added after the scene's own objects. The builders share a few helpers:
/// Data and Json read files under the Assets folder next to the running program, Make creates named
/// and optionally parented objects, and Art supplies blank sprites for every art slot. Some
/// builders depend on others having run first: MainMenu calls MakeGame, and InGame binds its
/// end-game menus to whatever Game.inst holds at the moment it runs.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Paths are relative to an Assets folder under AppContext.BaseDirectory, so
	/// Data("Data/Players.json") reads &lt;base&gt;/Assets/Data/Players.json in full.
	/// File.ReadAllText throws if the file is missing, which stops the scene that asked for it.
	/// </summary>
	public static string Data(string path) { return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", path)); }

	public static T Json<T>(string path) where T : ScriptableObject
	{
		// JsonUtility.FromJson cannot create a ScriptableObject, so an instance is created first
		// and then filled. Fields the JSON does not mention keep their default values.
		T asset = ScriptableObject.CreateInstance<T>();
		JsonUtility.FromJsonOverwrite(Data(path), asset);
		return asset;
	}

	// blank placeholder art of the given size in pixels (100 a unit)
	public static Sprite Art(float width = 64, float height = 64, float pivotY = 0.5f)
	{
		// The texture takes the truncated integer size, while the rect keeps the float size. A
		// pivot y of 0 puts the pivot at the bottom centre, so Art(100, 200, 0f) is one unit wide
		// and two units tall, standing on its position.
		return Sprite.Create(new Texture2D((int)width, (int)height), new Rect(0, 0, width, height), new Vector2(0.5f, pivotY));
	}

	public static T Make<T>(string name, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		// Passing false keeps the child's local position, rotation and scale instead of its world
		// values.
		if (parent != null) go.transform.SetParent(parent, false);
		// A fresh object only has its Transform. So Make<Transform> returns that Transform, and
		// any other type, RectTransform included, is added.
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	/// <summary>
	/// The component is added to the object that GameObject.Prefab returns for the name. Callers
	/// reach that object through the component's gameObject.
	/// </summary>
	public static T Prefab<T>(string name) where T : Component { return GameObject.Prefab(name).AddComponent<T>(); }

	public static TextMeshProUGUI Text(string name, Transform parent, string text = "")
	{
		TextMeshProUGUI t = Make<TextMeshProUGUI>(name, parent);
		// Every text made here gets the same 1600 by 200 rect, and no caller resizes it.
		t.rectTransform.sizeDelta = new Vector2(1600, 200);
		t.text = text;
		return t;
	}

	public static Image Image(string name, Transform parent, Sprite sprite = null)
	{
		Image i = Make<Image>(name, parent);
		// A null sprite is replaced by a new 64 by 64 blank. Each call creates its own texture.
		i.sprite = sprite ?? Art();
		return i;
	}

	/// <summary>
	/// LayerMask.NameToLayer gives -1 for a layer name the project does not define.
	/// </summary>
	static int Layer(string name) { return LayerMask.NameToLayer(name); }
	/// <summary>
	/// One bit per layer index, recomputed on every read. If Platforms were layer 8 and
	/// StaticPlatform layer 9, the mask would be 256 | 512 = 768.
	/// </summary>
	public static int PlatformLayers { get { return (1 << Layer("Platforms")) | (1 << Layer("StaticPlatform")); } }

	// every scene the game's code loads; each but the boot scene holds a DebugReset (started alone, it goes to the boot scene)
	public static void Register()
	{
		// the project's input settings: the named buttons on both keyboards' jump and start keys
		Input.buttons["Jump"] = new[] { KeyCode.RightShift, KeyCode.LeftShift };
		Input.buttons["Start"] = new[] { KeyCode.Return, KeyCode.Escape, KeyCode.Space };
		// Scene 0 goes straight to Host, bypassing the Scene wrapper used for every other number.
		Host.RegisterScene(0, Boot);
		Scene(1, MainMenu);
		Scene(2, CharacterSelectScene);
		Scene(3, Audio);
		Scene(4, SinglePlayer);
		Scene(5, InGame);
		// Every in-game number, from inGameStart for inGameLength numbers, gets the same City
		// builder, so those scenes build identical levels.
		for (int i = 0; i < SceneNumbers.inGameLength; i++) Scene(SceneNumbers.inGameStart + i, City);
		Scene(11, LevelSelect);
		Scene(13, Loading);
		// k copies c on each pass. All passes of a for loop share a single c, so a lambda
		// capturing c directly would read 4 by the time any outro is built. With k, outroStart + 2
		// builds Outro(2).
		for (int c = 0; c < 4; c++) { int k = c; Scene(SceneNumbers.outroStart + c, () => Outro(k)); }
		Scene(19, Credits);
	}

	/// <summary>
	/// Host receives a closure that runs the builder first and then creates the DebugReset, so the
	/// reset is the last object in each such scene.
	/// </summary>
	static void Scene(int number, Action build) { Host.RegisterScene(number, () => { build(); Make<DebugReset>("Debug Reset"); }); }

	// ---- scene 0: the objects kept across loads, then the intro movie, which goes on to the main menu ----
	public static void Boot()
	{
		GameObject boot = new GameObject("Boot");
		// A single object carries every component kept across loads. The settings start at full
		// music and sound volume.
		boot.AddComponent<SaveLoad>().settings = new SettingsData { musicVolume = 1f, soundVolume = 1f };
		boot.AddComponent<FrontEndInput>();
		boot.AddComponent<ControlBinder>();
		boot.AddComponent<MusicPlayer>();
		boot.AddComponent<DebugDrawHelper>();
		// The platform manager gets three empty sprite assets as its button art.
		boot.AddComponent<PlatformManager>().buttonAssets = new[] { ScriptableObject.CreateInstance<SpriteAsset>(), ScriptableObject.CreateInstance<SpriteAsset>(), ScriptableObject.CreateInstance<SpriteAsset>() };
		// Marking only the root object keeps all of its components, because DontDestroyOnLoad
		// applies to the whole object.
		Object.DontDestroyOnLoad(boot);
		Object.DontDestroyOnLoad(new GameObject("VersionNumber"));
		// Load Audio is not marked to persist, so it belongs to scene 0 alone.
		Make<LoadAudioController>("Load Audio");

		MoviePlayer movie = Make<MoviePlayer>("Intro Movie");
		// NextScreen is on the same object as the movie player, with 1 as its target scene.
		movie.gameObject.AddComponent<NextScreen>().nextScene = 1;
		movie.PCMovie = new MovieTexture();
		movie.PCMaterial = new Material((Shader)null);
		movie.plane = Make<SpriteRenderer>("Plane").gameObject;
		movie.plane.AddComponent<AudioSource>();
		// The plane starts inactive.
		movie.plane.SetActive(false);
	}

	// ---- scene 3: the audio controller, kept across loads ----
	public static void Audio()
	{
		// The scene's only built object is the persistent audio controller. The DebugReset that
		// Scene adds is not marked to persist.
		Object.DontDestroyOnLoad(Make<AudioController>("Audio Controller").gameObject);
	}

	// the game manager, with its players, characters, difficulty data and prefabs
	public static Game MakeGame()
	{
		Game game = Make<Game>("Game");
		// The controller is also tagged GameController.
		game.tag = "GameController";
		// Both files overwrite the same component. Each fills only the fields it holds, and on a
		// field in both, Characters.json wins because it is applied second.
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
			// The chained assignment gives all five character fields one shared sprite instance.
			c.characterPortrait = c.characterFull = c.characterOSI = c.characterName = c.characterHUDPortrait = Art();
			// Each character has four alternate portraits.
			c.characterAltPortraits = new[] { Art(), Art(), Art(), Art() };
		}
		game.difficultyData = Json<DifficultyData>("Data/DifficultyData.json");
		game.playerPrefab = PlayerPrefab();
		// The HUD kind follows the static Game.camMode at the moment MakeGame runs: the split mode
		// takes SplitHudPrefab, and any other mode takes HudPrefab.
		game.playerHUDPrefab = Game.camMode == Game.CameraMode.split ? SplitHudPrefab() : HudPrefab();
		game.playerOSIPrefab = IndicatorPrefab();
		game.splitCameraPrefab = SplitCameraPrefab();
		return game;
	}

	static GameObject SplitCameraPrefab()
	{
		// The camera and the SplitScreenCamera live on the same prefab object.
		SplitScreenCamera camera = Prefab<Camera>("Split Camera").gameObject.AddComponent<SplitScreenCamera>();
		// One value with a default FOV of 10 is assigned to both orientations.
		camera.landscapeFOVSettings = camera.portraitFOVSettings = new fovSettings { defaultFOV = 10f };
		return camera.gameObject;
	}

	// the HUD a player's own camera shows in split screen
	static GameObject SplitHudPrefab()
	{
		HUDBehaviour hud = Prefab<HUDBehaviour>("Split HUD");
		Transform t = hud.transform;
		// The canvas is a child like the images, not their parent; every image below is placed
		// directly under the HUD object.
		Make<Canvas>("Canvas", t);
		hud.bgRef = Image("Background", t);
		hud.portraitRef = Image("Portrait", t);
		hud.comboIndicator = Image("Combo", t);
		hud.deadCross = Image("Dead Cross", t);
		hud.bgPanel = Image("Panel", t);
		hud.textRef = Make<Text>("Name", t);
		// Both masks sit on plain RectTransform objects. Only the health mask is given a size, 200
		// by 20, and the combo mask keeps its default rect.
		hud.healthBarMask = Make<RectTransform>("Health", t).gameObject.AddComponent<Mask>();
		hud.comboBarMask = Make<RectTransform>("Combo Bar", t).gameObject.AddComponent<Mask>();
		hud.healthBarMask.rectTransform.sizeDelta = new Vector2(200f, 20f);
		// The win markers are an empty array, not null, so code looping over them does nothing.
		hud.winMarkers = new Image[0];
		return hud.gameObject;
	}

	// an effect that stays in view at the camera's lower edge, or one that stays where it was made
	static GameObject HitEffectPrefab(bool cameraEdge = false)
	{
		GameObject fx = GameObject.Prefab("Hit Effect");
		fx.AddComponent<SpriteRenderer>().sprite = Art();
		fx.AddComponent<Animator>();
		// cameraEdge picks exactly one of the two effect components.
		if (cameraEdge) fx.AddComponent<CameraEdgeEffect>();
		else fx.AddComponent<Effect>();
		return fx;
	}

	public static PlayerController PlayerPrefab()
	{
		GameObject go = GameObject.Prefab("Player");
		go.tag = "Player";
		// The sprite is 100 by 200 pixels with a bottom pivot: one unit wide and two units tall,
		// rising from the player's position.
		go.AddComponent<SpriteRenderer>().sprite = Art(100, 200, 0f);
		go.AddComponent<Animator>();
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(1f, 2f);
		// A size of 1 by 2 with an offset of (0, 1) makes the box span y 0 to 2 above the
		// position, covering the same area as the sprite.
		box.offset = new Vector2(0f, 1f);
		go.AddComponent<HealthManager>().startingHealth = 100f;
		go.AddComponent<TrickManager>();
		AI ai = go.AddComponent<AI>();
		// The AI component exists on every player but starts disabled.
		ai.enabled = false;
		ai.drawDebug = false;
		// The AI keeps the two platform kinds in separate masks, while the controller below uses
		// both in one.
		ai.staticLayers = 1 << Layer("StaticPlatform");
		ai.smallPlatformLayers = 1 << Layer("Platforms");
		PlayerController player = go.AddComponent<PlayerController>();
		player.layers = PlatformLayers;
		go.AddComponent<PlayerDebugGizmos>().drawDebug = false;
		MotionShadow shadow = go.AddComponent<MotionShadow>();
		// The motion shadow copies the renderer added at the top of this method.
		shadow._target = go.GetComponent<SpriteRenderer>();
		shadow._count = 4;
		shadow._duration = 0.4f;
		// Four copies over 0.4 seconds, fading from half alpha to fully clear.
		shadow._startColor = new Color(1f, 1f, 1f, 0.5f);
		shadow._endColor = new Color(1f, 1f, 1f, 0f);
		Make<SpriteRenderer>("Shadow", go.transform).gameObject.AddComponent<CharacterShadow>();

		// The power wave is a separate prefab that the player only refers to through the powerWave
		// field.
		PowerWave wave = Prefab<PowerWave>("PowerWave");
		wave.speed = 10f;
		wave.hitEffect = HitEffectPrefab();
		wave.gameObject.AddComponent<SpriteRenderer>().sprite = Art();
		BoxCollider2D waveBox = wave.gameObject.AddComponent<BoxCollider2D>();
		// The wave is a trigger with a kinematic body: it reports overlaps but is not pushed by
		// physics.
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
		// A RectTransform is added to the prefab object.
		hud.gameObject.AddComponent<RectTransform>();
		Transform t = hud.transform;
		hud.bgRef = Image("Background", t);
		hud.portraitRef = Image("Portrait", t);
		hud.deadCross = Image("Dead Cross", t);
		// The dead cross and, further down, the MAX marker start hidden.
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
		// Five win markers, named "Win 0" to "Win 4", each with its own Tick image as a child.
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
		// The character image is nested under the main image, so it moves with it.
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
		// Each tuple is deconstructed into its text and its action.
		foreach ((string text, Action activate) in options)
		{
			MenuOption option = Option<MenuOption>(menu, text);
			// AddListener takes a UnityAction, so the plain Action is wrapped in a lambda. A null
			// action leaves the option without a listener, which Options relies on to add its own
			// listener to OPTIONS later.
			if (activate != null) option.activateEvent.AddListener(() => activate());
			// The first option becomes the default. With no options at all, as in the Options
			// sub-menu, the default stays null until set by the caller.
			if (menu._defaultMenuOption == null) menu._defaultMenuOption = option;
		}
		return menu;
	}

	// an option of the given kind with its text, added to a menu
	static T Option<T>(ScrollMenu menu, string text) where T : MenuOption
	{
		// The option's object is the text object itself, named after its text. That name is what
		// transform.Find("OPTIONS") looks up in Options.
		T option = Text(text, menu.transform, text).gameObject.AddComponent<T>();
		option.arrows = new Image[0];
		// New events replace whatever the option type starts with, so no listeners carry over.
		option.activateEvent = new ActivateEvent();
		option.changeEvent = new ChangeEvent();
		return option;
	}

	// an option that picks one of its values (or counts, from min), and what its change does
	static MenuSelector Selector(ScrollMenu menu, string name, int value, Action<MenuOption> change, params string[] values)
	{
		// The value text is a child of the option, beside the option's own label.
		MenuSelector s = Option<MenuSelector>(menu, name);
		s.selectorArea = Text("Value", s.transform);
		s.options = values;
		s.defaultOption = value;
		s.translations = new TranslatableObjectSet[0];
		// The lambda hands the selector itself to the change callback. s is already assigned when
		// the lambda first runs.
		s.changeEvent.AddListener(() => change(s));
		return s;
	}

	public static WarningBox Warning(Transform parent)
	{
		WarningBox box = Make<WarningBox>("Warning Box", parent);
		// YES and NO are bound to this box's Okay and Cancel methods.
		box._menu = Menu("Are you sure?", box.transform, ("YES", box.Okay), ("NO", box.Cancel));
		box._menu._disableOnStart = false;
		// The box's menu starts inactive.
		box._menu.gameObject.SetActive(false);
		return box;
	}

	// ---- scene 1: the main menu ----
	public static void MainMenu()
	{
		// Each load of scene 1 builds its own Game object.
		MakeGame();
		Make<AttractMode>("Attract Mode");
		Canvas canvas = Make<Canvas>("Main Menu Canvas");
		canvas.gameObject.AddComponent<RectTransform>();
		MainMenuHandler handler = canvas.gameObject.AddComponent<MainMenuHandler>();
		// The options are indexed 0 to 6 in the order given here.
		ScrollMenu menu = Menu("Main Menu", canvas.transform,
			("CONTINUE", handler.ContinueGame), ("NEW GAME", handler.NewGame), ("MULTIPLAYER", handler.MultiplayerGame), ("OPTIONS", null),
			("HOW TO PLAY", handler.LoadHowToPlay), ("CREDITS", handler.LoadCredits), ("QUIT", handler.Quit));
		menu.menuType = MenuType.RESUME;
		// GetComponentsInChildren returns options in hierarchy order, so index 1 is NEW GAME. This
		// overrides the default of CONTINUE that Menu set.
		menu._defaultMenuOption = menu.GetComponentsInChildren<MenuOption>()[1];
		// Options must come after the menu is built, because it looks up the OPTIONS child to
		// attach its listener.
		menu._subMenu = Options(menu);
		handler._warningBox = Warning(canvas.transform);
		PressStart start = Make<PressStart>("Press Start", canvas.transform);
		TextMeshProUGUI prompt = Text("Text", start.transform, "PRESS START");
		prompt.gameObject.AddComponent<InlineGraphicManager>();
		prompt.gameObject.AddComponent<InlineGraphicManagerSwapper>();
		start._startMenu = menu;

		// the skyscraper behind the menu: sections fill its height under the top section the scene holds
		StretchyBuilding building = Make<SpriteRenderer>("Menu Building", canvas.transform).gameObject.AddComponent<StretchyBuilding>();
		building.fillSprite = Art(100, 200);
		building.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 10f);
		// childPrefab is not public, so reflection sets it. If the field did not exist, GetField
		// would return null and SetValue would throw. The top section is made as a child of the
		// building.
		typeof(StretchyBuilding).GetField("childPrefab", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(building, Make<SpriteRenderer>("Top Section", building.transform).gameObject);

		SimpleAudioPlay jingle = Make<SimpleAudioPlay>("Jingle");
		// The jingle is given a clip name and a music name to play.
		jingle.audioClipName = "menu_jingle";
		jingle.musicName = "Menu Music";
	}

	// the options sub-menu: each option shows the saved setting when it opens and writes its change into the settings; closing saves them
	static ScrollMenu Options(ScrollMenu main)
	{
		// The sub-menu's parent is the main menu's parent, the canvas, so the two menus are
		// siblings.
		ScrollMenu options = Menu("Options", main.transform.parent);
		options._isClosable = true;
		options._disableOnStart = false;
		MenuSlider music = Slider(options, "MUSIC"), sound = Slider(options, "SOUND");
		MenuToggle chat = Option<MenuToggle>(options, "CHAT");
		// Index 0 of the toggle's labels is OFF and index 1 is ON.
		chat._toggle = new[] { Text("Off", chat.transform, "OFF"), Text("On", chat.transform, "ON") };
		MenuResolution resolution = Option<MenuResolution>(options, "RESOLUTION");
		resolution.selectorArea = Text("Value", resolution.transform);
		// The assignment inside the call stores the slider's value in the settings and passes the
		// same value on as the category volume.
		music.changeEvent.AddListener(() => AudioController.SetCategoryVolume("Music", SaveLoad.inst.settings.musicVolume = music.CurrentValue()));
		sound.changeEvent.AddListener(() => AudioController.SetCategoryVolume("SoundFX", SaveLoad.inst.settings.soundVolume = sound.CurrentValue()));
		// The toggle's value is cast to an int before it is stored.
		chat.changeEvent.AddListener(() => SaveLoad.inst.settings.multiPlayerChat = (int)chat.CurrentValue());
		options._defaultMenuOption = music;
		options.gameObject.SetActive(false);
		// Find returns null if no child is named OPTIONS, and this line would then throw.
		main.transform.Find("OPTIONS").GetComponent<MenuOption>().activateEvent.AddListener(() =>
		{
			main.ShowSubMenu();
			SettingsData settings = SaveLoad.inst.settings;
			// Saved volumes are scaled to slider steps. A volume of 0.75 with 10 intervals gives
			// 7.5, which RoundToInt makes 8.
			music.SetCurrentValue(Mathf.RoundToInt(settings.musicVolume * music._sliderIntervals));
			sound.SetCurrentValue(Mathf.RoundToInt(settings.soundVolume * sound._sliderIntervals));
			chat.SetCurrentValue(settings.multiPlayerChat);
		});
		return options;
	}

	static MenuSlider Slider(ScrollMenu menu, string name)
	{
		MenuSlider slider = Option<MenuSlider>(menu, name);
		slider._slider = Image("Bar", slider.transform).rectTransform;
		slider._changeAudioString = "menu_move";
		return slider;
	}

	// ---- scene 2: character select, with its set-up menu (START, then CPU count, CPU level, rounds) ----
	public static void CharacterSelectScene()
	{
		Transform t = Make<Canvas>("Character Select").transform;
		// Four players, each with a cursor and a panel.
		CharacterSelect select = Select<CharacterSelectPanelData>(t, 4);
		select.countDown = Text("Count Down", t).gameObject.AddComponent<CountDown>();
		ScrollMenu menu = Menu("Setup", t, ("START", select.LoadGame));
		select.setupMenu = menu;
		GameSetupMenuHandler setup = menu.gameObject.AddComponent<GameSetupMenuHandler>();
		setup._characterSelect = select;
		// The defaults are indexes into the listed values: CPUS 0, LEVEL 1 (MEDIUM), ROUNDS 3.
		setup._countMenuOption = Selector(menu, "CPUS", 0, setup.ChangeAICount, "0", "1", "2", "3");
		setup._levelMenuOption = Selector(menu, "LEVEL", 1, setup.ChangeAILevel, "EASY", "MEDIUM", "HARD");
		setup._roundsCount = Selector(menu, "ROUNDS", 3, setup.ChangeRoundCount, "0", "1", "2", "3", "4", "5");
		// Rounds is marked as a counter with a minimum of 1.
		setup._roundsCount._isCounter = true;
		setup._roundsCount._min = 1;
	}

	// a row of the four characters and the random box; a portrait panel and a cursor per player
	static CharacterSelect Select<P>(Transform t, int players) where P : CharacterSelectPanelData
	{
		CharacterSelect select = Make<CharacterSelect>("Select", t);
		// A row length of 5 matches the five boxes, Box 0 to Box 4.
		select.characterRowLength = 5;
		// The boxes are placed directly under the canvas transform, not under the select object.
		select.charButtons = Enumerable.Range(0, 5).Select(i => Make<RectTransform>("Box " + i, t)).ToArray();
		select.RandomNameImage = Art();
		select.characterSelectWidget = select.gameObject.AddComponent<CanvasGroup>();
		select.pressStart = Text("Press Start", t, "PRESS START");
		select.pressStart.gameObject.AddComponent<FlashText>();
		// Both arrays are sized by the player count, and each index i gets one cursor and one
		// panel.
		select.selectionCursors = new SelectionCursorData[players];
		select.characterPanels = new CharacterSelectPanelData[players];
		for (int i = 0; i < players; i++)
		{
			SelectionCursorData c = select.selectionCursors[i] = Image("Cursor", t).gameObject.AddComponent<SelectionCursorData>();
			c.selectionCursorLeft = c.selectionCursorRight = Art();
			P p = Make<P>("Panel", t);
			select.characterPanels[i] = p;
			// _panelIndex records the panel's position in characterPanels.
			p._panelIndex = i;
			p.portrait = Image("Portrait", p.transform);
			p.portrait.material = new Material((Shader)null);
			p.characterName = Image("Name", p.transform);
			p.pressJump = Text("Press Jump", p.transform, "PRESS JUMP").gameObject.AddComponent<FlashText>();
		}
		return select;
	}

	static SinglePlayerMap Map(Transform t)
	{
		SinglePlayerMap map = Make<RectTransform>("Map", t).gameObject.AddComponent<SinglePlayerMap>();
		// Range(1, 4) only sets the count at four pins; its values are not used.
		map._pins = Enumerable.Range(1, 4).Select(i => Make<RectTransform>("Pin", map.transform)).ToArray();
		// The pins sit at x 100, 200, 300 and 400, all at y 50.
		for (int i = 0; i < 4; i++) map._pins[i].localPosition = new Vector3(100 * i + 100, 50, 0);
		// Each pin gets its own text child named City.
		map._pinNameObjects = map._pins.Select(p => Text("City", p)).ToArray();
		return map;
	}

	// ---- scene 11: level select ----
	public static void LevelSelect()
	{
		Transform t = Make<Canvas>("Level Select").transform;
		LevelSelectController levels = Make<LevelSelectController>("Controller", t);
		levels.map = Map(t);
		levels.bgImage = Image("Background", t);
		levels.buildingImage = Image("Building", t);
		levels.buildingData = Text("Building Name", t);
		levels.buildingHeight = Text("Height", t);
		levels.selectionZoneAnchor = Make<RectTransform>("Zone", t);
		levels.selectionZoneCursor = Make<RectTransform>("Cursor", t);
		// Four cursor icons, all placed under the canvas.
		levels.cursorIcons = Enumerable.Range(0, 4).Select(i => Image("Icon", t)).ToArray();
		Image box = Prefab<Image>("Selection Box");
		// The selection box prefab is 200 by 100.
		box.rectTransform.sizeDelta = new Vector2(200, 100);
		levels.selectionBox = box.gameObject;
		levels.locationInfo = Json<LocationData>("Data/Locations.json");
		// The new LocationInfo is assigned to the field inside the call, so the object the JSON
		// fills is the one the controller keeps.
		JsonUtility.FromJsonOverwrite(Data("Data/LocationRandom.json"), levels.defaultLocationInfo = new LocationData.LocationInfo());
	}

	// ---- scene 4: the campaign: the map, the character select and the stage screen ----
	public static void SinglePlayer()
	{
		SinglePlayerMap map = Map(Make<Canvas>("Map").transform);
		// One player, so characterPanels has a single entry.
		CharacterSelect select = Select<CharacterSelectPanelSingle>(Make<Canvas>("Character Select").transform, 1);
		((CharacterSelectPanelSingle)select.characterPanels[0]).map = map;
		Transform t = Make<Canvas>("Campaign").transform;
		SinglePlayerProgress progress = Make<SinglePlayerProgress>("Progress", t);
		// The four level files are loaded in this order, one per name.
		progress.levelDataSets = new[] { "Phileas", "Solene", "Jessica", "Kichirou" }.Select(c => Json<LevelContainer>("Data/Levels/" + c + ".json")).ToArray();
		progress.characterSelect = select;
		progress.border = Image("Border", t);
		progress.portraitBack = Image("Back", t);
		progress.portrait = Image("Portrait", t);
		progress.playerIndicatorText = Text("P", t);
		progress.playerNameText = Text("Name", t);
		progress.playerProgressText = Text("Stage", t);
		// {0} and {1} are placeholders in the stage text format.
		progress.playerProgressText.gameObject.AddComponent<TranslatableString>()._languageStrings = new[] { "STAGE {0}/{1}" };
		SinglePlayerStage stage = progress.selectStage = Make<SinglePlayerStage>("Stage", t);
		stage._map = map;
		Marker m = stage._marker = Image("Marker", stage.transform).gameObject.AddComponent<Marker>();
		(m._connector = Make<RectTransform>("Connector", m.transform)).sizeDelta = new Vector2(10, 100);
		(m._box = Make<RectTransform>("Box", m.transform)).sizeDelta = new Vector2(300, 80);
		m._flag = Image("Flag", m._box);
		m._text = Text("Text", m._box);
		m._flagSprites = new[] { Art(), Art(), Art(), Art() };
		m._locations = Json<LocationData>("Data/Locations.json");
		NextBox next = stage._nextBox = Make<RectTransform>("Next", stage.transform).gameObject.AddComponent<NextBox>();
		next._totalFillWidth = 600;
		// Each of the three zones is a Mask RectTransform holding a Face image. The expression
		// builds the image and then takes its parent as the zone.
		next._maskZones = Enumerable.Range(0, 3).Select(i => Image("Face", Make<RectTransform>("Mask", next.transform)).transform.parent as RectTransform).ToArray();
	}

	// ---- scenes 15-18: the outro of character c, its slides' texts read from the character's outro file ----
	public static void Outro(int c)
	{
		OutroController o = Make<OutroController>("Outro");
		// One flag bit per character: c = 0 gives 1, and c = 2 gives 4.
		o.character = (CompleteState)(1 << c);
		// The trophy is offset from CompletePhileas by c, so c = 2 gives the value two past it.
		o._trophyToAward = TrophyManager.Trophy.CompletePhileas + c;
		o._audioPrefix = "outro_";
		// The file name uses the Character enum's name for c.
		o._localisedOutroAssets = new[] { new TextAsset(Data("Text/Outro_" + (Character)c + ".txt")) };
		o._panels = new GameObject[3];
		// Each of the three slides is an empty root object holding a TextMeshPro child, and the
		// panels refer to those roots.
		for (int i = 0; i < 3; i++) o._panels[i] = Make<TextMeshPro>("Text", new GameObject("Slide " + i).transform).transform.parent.gameObject;
		Make<ScrollLoop>("Clouds");
	}

	// ---- scene 19: the credits: a camera over a rising ground, the roll from the credits file, a fire marker it hides ----
	public static void Credits()
	{
		Make<Camera>("Camera").tag = "MainCamera";
		Ground g = Make<Ground>("Ground");
		// The ground moves upward at 4 on y, with a kinematic body.
		g.moveSpeed = new Vector3(0f, 4f, 0f);
		g.gameObject.AddComponent<BoxCollider2D>();
		g.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
		CreditsController c = Make<CreditsController>("Credits");
		c._creditObject = GameObject.Prefab("Credit");
		c._creditObject.AddComponent<TextMeshPro>();
		c._creditsText = new TextAsset(Data("Text/Credits.txt"));
		c._logos = new[] { Art(), Art() };
		// The fire marker is an empty object known only by its tag.
		new GameObject("Fire").tag = "FireMarker";
		Make<ScrollLoop>("Clouds");
	}

	// ---- scene 13: the loading screen (and how to play) ----
	public static void Loading()
	{
		LoadingScreen screen = Make<LoadingScreen>("Loading Screen");
		Transform t = screen.transform;
		// These four areas are root objects, not children of the screen.
		screen._mainArea = new GameObject("Main Area");
		screen._textBox = new GameObject("Text Box");
		screen._loadingArea = new GameObject("Loading");
		screen._continueArea = new GameObject("Continue");
		screen._loadingTips = new[] { new TextAsset(Data("Text/LoadingTips.txt")) };
		screen._tipArea = Text("Tip", t);
		screen._headingText = Text("Heading", t);
		screen._screenShotArea = Image("Screenshot", t);
		// The load time is 2.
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
		// The ground is on the StaticPlatform layer, which is separate from the falling objects'
		// Platforms layer.
		ground.gameObject.layer = statics;
		ground.moveSpeed = new Vector3(0f, 1f, 0f);
		ground.bounceHeightOffset = 1.5f;
		ground.transform.position = new Vector3(0f, -1f, 0f);
		// The collider is centred on the ground's position at y -1, so a height of 2 makes it span
		// y -2 to 0, giving a top surface at 0, 60 units wide.
		ground.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(60f, 2f);
		ground.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
		ground.gameObject.AddComponent<StaticPlatform>();

		BuildingGenerator building = Make<BuildingGenerator>("Building");
		building.gameObject.AddComponent<BuildingMovementOffset>();
		building.buildingSize = new Vector2(40f, 120f);
		building.maxRotation = 3f;
		building.ledgeFrequency = new Vector2(2f, 3f);
		// The building's mask holds only the Platforms layer.
		building.layers = 1 << platforms;
		// The ground floor and both floor kinds have no collider. The roof and ledge are solid,
		// and only the roof is tagged BuildingTop.
		building.buildingSectionGround = Section("Ground Floor", false, false);
		building.buildingSectionTop = Section("Roof", true, false);
		building.ledgeSection = Section("Ledge", true, true);
		building.buildingSection = new[] { Section("Floors A", false, false), Section("Floors B", false, false) };

		SmallObject small = Prefab<SmallObject>("Crate");
		small.HitEffect = HitEffectPrefab();
		DangerousObject danger = Prefab<DangerousObject>("Gas Bottle");
		danger.HitEffect = HitEffectPrefab(true);
		danger.dangerMarker = Make<SpriteRenderer>("Danger Marker", danger.transform);
		danger.dangerMarker.transform.SetParent(danger.transform, false);
		Make<Animator>("Fire", danger.transform).gameObject.AddComponent<FireEffect>();
		Transform plank = Prefab<Platform>("Girder").transform, alan = Prefab<Alan>("Alan").transform;
		// All four prefabs are set up the same way: Platforms layer, blank sprite and kinematic
		// body.
		foreach (Transform o in new[] { plank, small.transform, danger.transform, alan })
		{
			o.gameObject.layer = platforms;
			o.gameObject.AddComponent<SpriteRenderer>().sprite = Art();
			Rigidbody2D body = o.gameObject.AddComponent<Rigidbody2D>();
			body.isKinematic = true;
			// The girder and Alan get mass 1 and a 5 by 0.5 box; the crate and gas bottle get mass
			// 20 and a 1 by 1 box.
			body.mass = o == plank || o == alan ? 1f : 20f;
			o.gameObject.AddComponent<BoxCollider2D>().size = o == plank || o == alan ? new Vector2(5f, 0.5f) : new Vector2(1f, 1f);
			// Each of the four must carry a component that is a Platform. Otherwise GetComponent
			// returns null and this line throws.
			o.GetComponent<Platform>().additionalFallSpeed = 0.5f;
		}
		danger.tag = "Dangerous";
		building.buildingDataSets = new[] { new BuildingGenerator.BuildingData
		{
			name = "Girders and objects", objects = new[] { plank, small.transform, danger.transform, alan },
			objectWeightings = new[] { 6f, 2f, 1f, 0.5f }, segmentSize = new Vector2(10f, 6f), objectDensity = 1, maxRotation = 10f
		} };

		LevelStats stats = Make<LevelStats>("Level Stats");
		// The four start positions are mirrored pairs at height 3: x ±9 and ±3.
		stats._startPositions = new[] { new Vector2(-9f, 3f), new Vector2(9f, 3f), new Vector2(-3f, 3f), new Vector2(3f, 3f) };
		// The first camera setting keeps its defaults; the second downsamples by 2 with a blur
		// size of 5 over 3 iterations.
		stats.blurSettings = new[] { new CameraSettings(), new CameraSettings { downsample = 2, blurSize = 5f, blurIterations = 3 } };

		// dust rising from the ground, and building dust falling through the view while playing
		DustFade fade = Make<DustFade>("Dust Fade");
		// 4000 by 200 pixels makes the dust 40 units wide, the same as the building, and 2 units
		// tall.
		Make<SpriteRenderer>("Dust", fade.transform).sprite = Art(4000, 200);
		BuildingDust dust = Prefab<BuildingDust>("Building Dust");
		dust.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(10f, 1f);
		dust.dustSprites = new[] { Art() };
		// Both speeds are negative, from -10 to -5.
		dust.minSpeed = -10f;
		dust.maxSpeed = -5f;
		Make<SpriteRenderer>("Puff", dust.transform);
		DustSpawner spawner = Make<DustSpawner>("Dust Spawner");
		spawner.dustPrefab = dust;
		// The spawner is capped at 3 dust objects and spawns from the Building Dust prefab.
		spawner.maxDust = 3;
	}

	// a building section: ledges and the roof can be stood on
	static Transform Section(string name, bool solid, bool ledge)
	{
		GameObject section = GameObject.Prefab(name);
		// 4000 pixels is 40 units, matching the building's width of 40. A ledge is 1 unit tall and
		// every other section is 6, all with a bottom pivot.
		section.AddComponent<SpriteRenderer>().sprite = Art(4000, ledge ? 100 : 600, 0f);
		if (solid)
		{
			section.layer = Layer("StaticPlatform");
			BoxCollider2D box = section.AddComponent<BoxCollider2D>();
			box.size = new Vector2(40f, 1f);
			// A 40 by 1 box offset by 0.5 spans the first unit above the section's base.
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
		// One value is assigned to both orientations: FOV 10, zoom 6, limits 8 to 14, with an
		// indicator threshold of 1.
		follow.landscapeFOVSettings = follow.portraitFOVSettings = new fovSettings { defaultFOV = 10f, zoomFOV = 6f, min = 8f, max = 14f, osiThreshold = 1f };
		cam.gameObject.AddComponent<VisibleCamera>();
		// The off-screen indicators use an Arrow prefab holding an OffScreenSprite.
		cam.gameObject.AddComponent<OffScreenIndicators>().indicatorPrefab = Prefab<OffScreenSprite>("Arrow").gameObject;
		cam.gameObject.AddComponent<Blur>();
		cam.gameObject.AddComponent<CopyBlurSettings>()._camChoice = CopyBlurSettings.CameraChoice.Building;
		cam.gameObject.AddComponent<ColorCorrectionCurves>().saturation = 1f;
		cam.gameObject.AddComponent<Desaturate>();
		GameObject layers = new GameObject("Parallax");
		layers.tag = "ParallaxLayers";
		// The skyline layer is given a parallax percentage of 0.5.
		Make<RectTransform>("Skyline", layers.transform).gameObject.AddComponent<ParallaxLayer>().parallaxPercentage = 0.5f;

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
		// The curve rises from 0 to 20 at the midpoint and returns to 0 at the end.
		intro.fightMain.gameObject.AddComponent<CurveUIText>().curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 20f), new Keyframe(1f, 0f));
		FightLogo logo = intro.fightMain.gameObject.AddComponent<FightLogo>();
		// The chained assignments make the fight logo and the round intro share the same two font
		// assets.
		logo.normalFont = intro.fightFont = ScriptableObject.CreateInstance<TextMeshProFont>();
		logo.whiteFont = intro.whiteFont = ScriptableObject.CreateInstance<TextMeshProFont>();
		intro.outroText = Text("Winner", t);
		intro.outroPlayerImage = Image("Winner Image", t).rectTransform;
		Image("Portrait", intro.outroPlayerImage);
		// The method groups bind to the Game.inst instance current when this scene is built, so a
		// Game must already exist at that point.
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
		// RESUME, RESTART and QUIT are bound to this pause menu's own methods.
		pause.scrollMenu = Menu("Pause Options", pause.menuPanel.transform, ("RESUME", pause.Resume), ("RESTART", pause.Restart), ("QUIT", pause.Quit));
		pause.scrollMenu._disableOnStart = false;
		pause._warningBox = Warning(t);
		pause._pauseHeaderText = new[] { "PLAYER {0} PAUSED" };

		DemoLogo demo = Make<DemoLogo>("Demo Logo", t);
		demo.gameObject.AddComponent<RectTransform>();
		demo.pressStart = Text("Press Start", t, "PRESS START").gameObject;
		demo.pressStart.AddComponent<FlashText>();

		Text timer = Make<Text>("Timer", t);
		timer.gameObject.AddComponent<Timer>();
		// The timer starts inactive.
		timer.gameObject.SetActive(false);

		Text("Metres", t).gameObject.AddComponent<DistanceMeter>();
		RectTransform axis = Make<RectTransform>("Axis Marker", t);
		// The axis marker refers to its own RectTransform.
		axis.gameObject.AddComponent<AxisTest>().axisMarker = axis;
		Make<DebugOptions>("Debug Options");
		Conversations(t);
		Make<GameStart>("Game Start");
	}

	// the pre-fight conversations: the campaign's and the multiplayer ones, with each character's moods
	static void Conversations(Transform parent)
	{
		IntroManager m = Make<IntroManager>("Intro Manager", parent);
		Transform t = m.transform;
		m.panel = Image("Panel", t);
		m.leftImage = Image("Left", t);
		m.rightImage = Image("Right", t);
		// Each arrow is nested inside its side's box image.
		m.leftArrow = Image("Arrow", Image("Left Box", t).transform);
		m.rightArrow = Image("Arrow", Image("Right Box", t).transform);
		m.textArea = Text("Text", t);
		m.singlePlayerText = new[] { new TextAsset(Data("Text/SinglePlayerConversations.xml")) };
		m.multiplayerText = new[] { new TextAsset(Data("Text/MultiplayerConversations.xml")) };
		m.moodSprites = new CharacterMoodSprites[4];
		// Each of the four characters gets four mood sprites.
		for (int i = 0; i < 4; i++) m.moodSprites[i] = new CharacterMoodSprites { neutral = Art(), happy = Art(), shocked = Art(), angry = Art() };
	}
}
