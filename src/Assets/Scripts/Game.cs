/*
 * Persistent game manager that carries match settings between scenes. LoadGameMulti and
 * LoadGameSingle fill the player slots, size charactersInGame and record the level in
 * currentLoadLevel, then PreRestart clears the active list and switches to the loading screen;
 * Restart loads that level with the InGame scene added on top. For InGame, OnLevelWasLoaded spawns
 * one PlayerController per in-game slot with its indicator, HUD and, in split mode, its own
 * camera, and PlaceChars positions them. Statics such as inst, camMode, gameMode and isPlaying are
 * shared with other scripts.
 */
using UnityEngine;
using System.Collections.Generic;
using rnd = UnityEngine.Random;

public class Game : MonoBehaviour
{
    /// <summary>
    /// Width of one split-screen viewport as a fraction of the screen; OnLevelWasLoaded shares what
    /// is left as equal gaps between the cameras.
    /// </summary>
    private const float VIEWPORT_WIDTH = 0.31640625f;

    public enum CameraMode
    {
        shared,
        split,
    }

    public enum GameMode
    {
        debug = -1,
        race = 0,
        battle = 1,
        lms = 2,
        follow = 3,
        styleBattle = 4,
        joust = 5
    }

    /// <summary>
    /// Singleton set in Awake; other scripts reach the manager through it.
    /// </summary>
    public static Game inst;
    public static CameraMode camMode = CameraMode.shared;
    public static GameMode gameMode = GameMode.battle;
    public static bool BuildingMovementOverride = false;

    private int numRounds;
    public int NumRounds
    {
        get { return numRounds; }
        set { numRounds = value; }
    }

    public bool videoMode;

    public PlayerController playerPrefab;
    public GameObject splitCameraPrefab;
    public GameObject sharedCameraPrefab;
    public GameObject listenerPrefab;
    public GameObject playerHUDPrefab;
    public GameObject playerOSIPrefab;

    // Used for HUD
    [HideInInspector] public string[] charactersInGame;

    public float screenOutDamage = 20f;
    public float screenOutComboLoss = 20f;

    public int _defaultNumRounds = 3;

    // Keeps track of the number of players alive
    private int aliveCount;
    public int AliveCount { get { return aliveCount; } }

    /// <summary>
    /// Only lowers the counter; the active list is left alone (the overload taking a
    /// PlayerController does that).
    /// </summary>
    public void RemovePlayer()
    {
        aliveCount--;
    }

    [HideInInspector] public Ground floor;

    public DifficultyData difficultyData;
    public GameProgress currentGame;

    public PlayerSetup[] players;
    public CharacterSetup[] characters;

    private int[] cameraLayers;
    public int staticLayer;
    public int platformLayer;

    public bool isAttractMode = false;

    public Rect safeFrame;

    int currentLoadLevel = -1;
    public int CurrentLoadLevel { get { return currentLoadLevel; } set { currentLoadLevel = value; } }

    /// <summary>
    /// The index is a slot in players, not a position in the active list.
    /// </summary>
    public ControlSetup controls(int index) { return players[index].controls; }

    /// <summary>
    /// Filled by OnLevelWasLoaded and emptied by PreRestart and QuitToMenu, so it holds the players
    /// of the current match.
    /// </summary>
    List<PlayerController> activePlayers = new List<PlayerController>();
    public List<PlayerController> GetAllPlayers() { return activePlayers; }
    public void AddPlayer(PlayerController newPlayer) { activePlayers.Add(newPlayer); }
    public void RemovePlayer(PlayerController removePlayer) { activePlayers.Remove(removePlayer); }

    /// <summary>
    /// Only assigned in shared camera mode; PlaceChars resets it when it is set.
    /// </summary>
    PlayerCamera cam;

    [HideInInspector] public bool isSinglePlayer;
    [HideInInspector] public int selectedCount;
    [HideInInspector] public int controlPlayerIndex;

	[HideInInspector] public int singlePlayerIndex = -1;

    public static bool isPlaying = false;
    public static bool isDebug = false;

    int nextOutroIndex = 0;
    public int OutroIndex { get { return nextOutroIndex; } }
    private float nextBuildingHeight = 0f;
    public float NextBuildingHeight { get { return nextBuildingHeight; } set { nextBuildingHeight = value; } }

    // AI Tryout
    private bool autoAddChars;
    public bool AutoAddChars { get { return autoAddChars; } set { autoAddChars = value; } }

    void Awake()
    {
        // Marked persistent before the duplicate check, so a second copy that comes with a later
        // scene is destroyed and the first survives.
        DontDestroyOnLoad(gameObject);
        if (inst != null && inst != this)
        {
            Debug.Log("Game manager already found, killing me!");
            Destroy(gameObject);
            return;
        }

        isPlaying = false;
        activePlayers = new List<PlayerController>();
        inst = this;

        staticLayer = LayerMask.NameToLayer("StaticPlatform");
        platformLayer = LayerMask.NameToLayer("Platforms");

        // The round count starts from the inspector default; the setup menu or LoadGameSingle can
        // overwrite it later.
        numRounds = _defaultNumRounds;
    }

    void Start()
    {
        safeFrame = new Rect(0f, 0f, 1f, 1f);
    }

    public void Reset()
    {
        // Recounts alive players from the active list rather than trusting the counter. Floor must
        // already have been found by OnLevelWasLoaded.
        aliveCount = 0;
        floor.Reset();

        foreach (PlayerController p in GetAllPlayers())
        {
            p.SendMessage("Reset");
            p.playerSetup.HudInstance.SendMessage("Reset");
            ++aliveCount;
        }

        FindObjectOfType<BuildingGenerator>().Reset();
        Camera.main.SendMessage("Reset");
    }

    public void QuitToMenu()
    {
        // Puts time back to normal speed before leaving the scene.
        Time.timeScale = 1f;
		activePlayers.Clear ();
		if (inst.isSinglePlayer) {
			Application.LoadLevel ((int)SceneNumbers.sceneNos.CharacterSelectSingle);
		} else {
			// Multiplayer exits tear down this persistent manager; single player keeps it and goes
			// back to its own character select.
			Destroy (FindObjectOfType<Game> ().gameObject);
			Application.LoadLevel ((int)SceneNumbers.sceneNos.SSSplash);
		}
    }

	public void QuitToCharacterSelect()
	{
		if (inst.isSinglePlayer) {
			Application.LoadLevel ((int)SceneNumbers.sceneNos.CharacterSelectSingle);
		} else {
			Application.LoadLevel ((int)SceneNumbers.sceneNos.CharacterSelect);
		}
	}

    #region DELEGATES


    // INGAME
    public void OnLevelWasLoaded(int level)
    {
        // Only the InGame scene triggers setup; GameStart also calls this directly with that scene
        // number.
        if (level == (int)SceneNumbers.sceneNos.InGame)
        {
            // Get rematch handle
            inst.currentGame = FindObjectOfType<GameProgress>();
            floor = FindObjectOfType<Ground>();

            // Instantiate characters
            int currentChar = 0;

            float totalViewportspace = 0f;
            float margin = 0f;
            if (camMode == CameraMode.split)
            {
                // Example with three characters: 1 - 3 × 0.31640625 = 0.05078125 spare, split into
                // four gaps of about 0.0127, so the cameras start at about 0.0127, 0.3418 and
                // 0.6709.
                totalViewportspace = 1f - charactersInGame.Length * VIEWPORT_WIDTH;
                margin = totalViewportspace / (charactersInGame.Length + 1);
            }

            if (camMode == CameraMode.shared)
            {
                GameObject camFollow = GameObject.FindGameObjectWithTag("MainCamera");
                cam = camFollow.GetComponentInChildren<PlayerCamera>();
            }

            GameObject osiParent = GameObject.Find("OnScreenIndicators");

            for (int x = 0; x < players.Length; ++x)
            {
                if (players[x].InGame)
                {
                    charactersInGame[currentChar] = players[x].characterRef.name;

                    PlayerController inGame = Instantiate(playerPrefab, Vector2.zero, Quaternion.identity) as PlayerController;
                    // playerIndex keeps the slot number, which PlaceChars later uses to pick the
                    // start position.
                    inGame.playerIndex = x;
                    inGame.gameObject.name = "Player " + (x + 1).ToString() + " (" + players[x].characterRef.name + ")";
                    inGame.playerSetup = players[x];
                    inGame.GetComponentInChildren<SwordTrail>().SetColour(inGame.playerSetup.selectionColor);

                    GameObject osi = (GameObject) Instantiate(playerOSIPrefab);
                    osi.transform.SetParent(osiParent.transform,false);
                    OnScreenIndicatorHUD indicator = osi.GetComponent<OnScreenIndicatorHUD>();
                    inGame.onScreenIndicator = indicator;
                    inGame.onScreenIndicator.SetCharacter(inGame.playerSetup.characterRef.characterOSI, inGame.playerSetup.selectionColor, inGame.transform.GetComponent<BoxCollider2D>());

                    // Without a character-specific controller the prefab's animator stays in
                    // place.
                    if (players[x].characterRef.animController != null)
                    {
                        inGame.GetComponent<Animator>().runtimeAnimatorController = players[x].characterRef.animController;
                    }

                    AddPlayer(inGame);

                    GameObject hud;

                    // options specific to camera mode
                    if (camMode == CameraMode.split)
                    {
                        // Instantiate camera
                        GameObject cam = Instantiate(splitCameraPrefab);
                        hud = Instantiate(playerHUDPrefab);

                        HUDBehaviour hudBehaviour = hud.GetComponentInChildren<HUDBehaviour>();
                        hudBehaviour.SetPlayer(inGame, -1);

                        // Make this camera focus on canvas
                        hud.GetComponentInChildren<Canvas>().worldCamera = cam.GetComponent<Camera>();
                        hud.transform.parent = cam.transform;

                        // Set cameras layer
                        int layer = LayerMask.NameToLayer("Camera" + (currentChar + 1));

                        foreach (Transform t in cam.GetComponentsInChildren<Transform>())
                        {
                            t.gameObject.layer = layer;
                        }

                        SplitScreenCamera camScript = cam.GetComponent<SplitScreenCamera>();

                        inGame.playerSetup.GameCamera = camScript;
                        camScript.SetTarget(inGame.transform);

                        cam.GetComponent<Camera>().rect = new Rect((currentChar + 1) * margin + currentChar * VIEWPORT_WIDTH, 0f, VIEWPORT_WIDTH, 1f);

                        // add allCameras
                        cam.GetComponent<Camera>().cullingMask |= 1 << (cam.layer & 31);

                        GameObject parallaxLayers = GameObject.FindGameObjectWithTag("ParallaxLayers");
                        GameObject parallaxLayerParent;

                        // If parallax layers for this cam have already been created, use those
                        if (parallaxLayers.layer != layer)
                        {
                            parallaxLayerParent = Instantiate(parallaxLayers);
                            parallaxLayerParent.transform.parent = floor.transform;

                            foreach (Transform t in parallaxLayerParent.GetComponentsInChildren<Transform>())
                            {
                                t.gameObject.layer = layer;
                            }
                        }
                        else
                        {
                            parallaxLayerParent = parallaxLayers;
                        }

                        foreach (ParallaxLayer pl in parallaxLayerParent.GetComponentsInChildren<ParallaxLayer>())
                        {
                            pl.SetCam(camScript);
                        }

                    } // End if split screen
                    else
                    {
                        hud = Instantiate(playerHUDPrefab);

                        RectTransform rect = hud.GetComponent<RectTransform>();
                        HUDBehaviourSlim hudBehaviour = hud.GetComponentInChildren<HUDBehaviourSlim>();
                        // The shared-screen HUD gets the slot index, while the split HUD above
                        // gets -1.
                        hudBehaviour.SetPlayer(inGame, x);

                        RectTransform canvas = GameObject.FindGameObjectWithTag("HUD Canvas").GetComponent<RectTransform>();

                        if (canvas != null)
                        {
                            // Passing false keeps the HUD's local layout, and the anchors then
                            // stretch it over the whole canvas.
                            hud.transform.SetParent(canvas, false);
                            rect.anchorMin = new Vector2(0f, 0f);
                            rect.anchorMax = new Vector2(1f, 1f);
                            rect.sizeDelta = new Vector2(1f, 1f);
                            rect.anchoredPosition = new Vector2(0f, 0f);
                        }
                    } // End for multi screen camera

                    // Tell AI to start running
                    if (players[x].IsAI)
                    {
						inGame.GetComponent<AI> ().enabled = true;
                    }

                    ++currentChar;
                } // End if set to in game
            } // End for x to players
        }
    }

    public void PlaceChars()
    {
        // Set each character's start/respawn positions
        foreach (PlayerController p in GetAllPlayers())
        {
            // The start point comes from LevelStats by slot index.
            p.SetStartPoint(LevelStats.inst.GetStartPos(p.playerIndex), true, 2f);
        }

        // Moved here - stop camera tracking stationary character
        if (cam != null)
        {
            cam.Reset();
        }
    }

    #endregion

    public void PreRestart()
    {
        // Drops references to this match's players before the scene change removes them.
        activePlayers.Clear();
        Application.LoadLevel((int)SceneNumbers.sceneNos.LoadingScreen);
    }

	public void Restart()
	{
        // Intro flash and fly-in delegates are reset before the reload.
        if (inst.currentGame != null) //Not how to play
            inst.currentGame.roundIntroController.ResetFlashDelegate();

        TextFlyIn.ResetDelegates();
        
        // Loads the recorded level on its own, then adds the InGame scene on top of it.
        Application.LoadLevel (currentLoadLevel);
		Application.LoadLevelAdditive ((int)SceneNumbers.sceneNos.InGame);

	}

    public void LoadInGame()
    {
        Application.LoadLevelAdditive((int)SceneNumbers.sceneNos.InGame);
    }

    public void LoadHowToPlay()
    {
        currentLoadLevel = (int)SceneNumbers.sceneNos.LoadingScreen;
        Application.LoadLevel((int)SceneNumbers.sceneNos.LoadingScreen);
    }

    public void LoadOutro(int index)
    {
        // Stored so it can be read later through OutroIndex; the scene number is outroStart plus
        // the index, so index 2 loads outroStart + 2.
        nextOutroIndex = index;

        Application.LoadLevel(SceneNumbers.outroStart + index);        
    }

    public void LoadGameMulti(int levelIndex, bool attract = false)
    {
        isAttractMode = attract;

        // Both are sized from selectedCount, which must cover every slot marked InGame, or
        // OnLevelWasLoaded runs past the end of charactersInGame.
        charactersInGame = new string[selectedCount];
        aliveCount = selectedCount;

        if (attract)
        {
            // Attract-mode games restart at building height 0; otherwise the current
            // NextBuildingHeight is kept.
            inst.NextBuildingHeight = 0f;
        }

        currentLoadLevel = levelIndex;

        PreRestart();
    }

	public void LoadGameSingle(int playerID, LevelData currentLevel)
	{
        int enemyDataCounter = 0;

        // Users data
        numRounds = currentLevel.numRounds;

        // Set attract mode off 
        isAttractMode = false;


        // Set states correctly
        aliveCount = 0;
		// Slot playerID gets the human with the saved character, other slots take enemyData
		// entries in order until they run out, and the rest sit out. Example: four slots, playerID
		// 1 and two enemies give slot 0 enemy 0, slot 1 human, slot 2 enemy 1, slot 3 out,
		// aliveCount 3.
		for (int x = 0; x < players.Length; x++) 
		{
            if (x == playerID) // if this the currently selected player
            {
				players[x].InGame = true;
				players[x].IsAI = false;
				players[x].characterRef = characters[SaveLoad.inst.SinglePlayerCharacterIndex];
                ++aliveCount;
			}
            else if (enemyDataCounter < currentLevel.enemyData.Length) // if we haven't assgined all enemies yet
            {
				players[x].InGame = true;
				players[x].IsAI = true;
				players[x].AILevel = currentLevel.enemyData[enemyDataCounter].aiLevel;
				players[x].characterRef = characters[(int) currentLevel.enemyData[enemyDataCounter].character];
                ++enemyDataCounter;
                ++aliveCount;
			}
			else
				players[x].InGame = false;
		}

        NextBuildingHeight = currentLevel.buildingHeight;

        charactersInGame = new string[aliveCount];

        // The scene number is inGameStart offset by the level's location value.
        currentLoadLevel = SceneNumbers.inGameStart + (int)currentLevel.location;

        PreRestart();
	}

}
