// Front end: save data, controls, menus, the main and pause menus, attract mode.
using System;
using System.Linq;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class FrontEndTests : GameTest
{
	/// <summary>
	/// Looked up by name on every use rather than cached, so it follows whichever scene is loaded
	/// now.
	/// </summary>
	static ScrollMenu Main { get { return GameObject.Find("Main Menu").GetComponent<ScrollMenu>(); } }
	/// <summary>
	/// An option counts as selected when its active text's font is the menu's selected material,
	/// the same test Program.Print uses for its &gt; mark.
	/// </summary>
	static bool Selected(ScrollMenu m, string option) { return GameObject.Find(option).GetComponent<MenuOption>()._activeObj.font == m._selectedMaterial; }

	static void RunUntil(Func<bool> done, float seconds = 20f)
	{
		// The bound counts a local 1/60 s step, not Time, so 20 s means about 1200 frames; it
		// stops early once done is true and gives up silently, which is why callers assert
		// afterwards.
		for (float t = 0; t < seconds && !done(); t += 1f / 60f) Host.Frame();
	}

	// the boot objects and the main menu, with a campaign at stage 2 saved
	static void Campaign()
	{
		Load(0, 1);
		// InitialSave comes first and Save then writes progress 2, which MainMenu_Actions expects
		// to survive every option but NEW GAME.
		SaveLoad.inst.InitialSave();
		SaveLoad.inst.SinglePlayerProgress = 2;
		SaveLoad.inst.Save();
		Host.Frame();
	}

	// a two-player match in the first city: jump at the loading screen starts it, each keyboard joins
	static PauseMenu Match()
	{
		Load(0, 1);
		for (int i = 0; i < 2; i++)
		{
			// Players 0 and 1 take the first two characters, and selectedCount is set to the same
			// two.
			Game.inst.players[i].InGame = true;
			Game.inst.players[i].characterRef = Game.inst.characters[i];
		}
		Game.inst.selectedCount = 2;
		// Scene 6 is the first of the in-game scenes 6 to 9 that the attract tests accept, and the
		// pause tests check loadedLevel == 6 against it.
		Game.inst.LoadGameMulti(6);
		Host.Run(2.5f);
		// Right shift is pressed first; in Controls_JoinReadPerPlayerOverlayBlocks this order
		// makes the right keyboard player 1 and the left keyboard player 2.
		Press(KeyCode.RightShift);
		Press(KeyCode.LeftShift);
		RunUntil(() => Game.isPlaying);
		// RunUntil times out without failing, so this assert is what catches a match that never
		// starts.
		Assert.True(Game.isPlaying);
		return Object.FindObjectOfType<PauseMenu>();
	}

	/// <summary>
	/// Delivers the callback to every live GameOverlayActivated_t listener; 1 opens the overlay and
	/// 0 closes it.
	/// </summary>
	static void Overlay(byte active) { Callback<GameOverlayActivated_t>.Raise(new GameOverlayActivated_t { m_bActive = active }); }

	[Fact]
	public void SaveData_PersistsAcrossRestart()
	{
		Load(0, 1);
		Host.Frame();
		SaveLoad save = SaveLoad.inst;
		save.SinglePlayerProgress = 2;
		save.SinglePlayerCharacterIndex = 3;
		// Marks all four CompleteState flags, so AllCharsComplete must hold after the reload.
		foreach (CompleteState c in Enum.GetValues(typeof(CompleteState))) save.GameComplete(c);
		save.Save();
		save.settings = new SettingsData { musicVolume = 0.3f, soundVolume = 0.6f, multiPlayerChat = 1 };
		save.SaveSettings();
		Application.Quit(); // writes the settings

		string folder = Application.persistentDataPath;
		Host.Clear();
		Scenes.Register();
		// Both volumes are reset to 1 after the clear, so reading back 0.3 and 0.6 can only come
		// from the reloaded settings.
		AudioController.SetCategoryVolume("Music", 1f);
		AudioController.SetCategoryVolume("SoundFX", 1f);
		// The save folder is kept across Host.Clear, so the second boot reads what the first one
		// wrote.
		Application.persistentDataPath = folder;
		Load(0, 1);
		Host.Frame();
		save = SaveLoad.inst;
		// Compared as floats: progress 2, character 3, music 0.3, sound 0.6 and chat 1.
		Assert.Equal(new[] { 2f, 3f, 0.3f, 0.6f, 1f }, new[] { save.SinglePlayerProgress, save.SinglePlayerCharacterIndex,
			AudioController.GetCategoryVolume("Music"), AudioController.GetCategoryVolume("SoundFX"), save.settings.multiPlayerChat });
		Assert.True(save.HasSinglePlayerStarted() && save.AllCharsComplete());
		// CONTINUE appears only with a saved campaign; SaveData_FirstStartSavesNoCampaign checks
		// that it is absent without one.
		Assert.NotNull(GameObject.Find("CONTINUE"));
	}

	[Fact]
	public void SaveData_FirstStartSavesNoCampaign()
	{
		Load(0, 1);
		Host.Frame();
		SaveLoad save = SaveLoad.inst;
		// A first start counts as a started game, but with no campaign, no completed characters
		// and music at its default of 1.
		Assert.True(save.HasGameStarted() && !save.HasSinglePlayerStarted() && !save.AllCharsComplete());
		Assert.Equal(1f, PlayerPrefs.GetFloat("MusicVolume"));
		Assert.Null(GameObject.Find("CONTINUE"));
		Press(KeyCode.Return);
		Press(KeyCode.RightShift); // NEW GAME starts the campaign's character select without asking
		Host.Frame();
		// Scene 4 is the destination that MainMenu_Actions also expects for CONTINUE and NEW GAME.
		Assert.Equal(4, Application.loadedLevel);
		Assert.True(Object.FindObjectOfType<CharacterSelect>() && !Object.FindObjectOfType<SinglePlayerStage>());
	}

	[Theory]
	[InlineData(true, 1, 2, 4, 8)]
	[InlineData(true, 8, 7)]
	[InlineData(false, 1, 2, 4)]
	[InlineData(false, 2, 2, 2, 2)]
	public void SaveData_AllCharsCompleteNeedsEveryFlag(bool all, params int[] flags)
	{
		Load(0);
		// Ints are cast to flags: 8 with 7 (1|2|4) covers all four bits, while 2 repeated four
		// times sets only Solene, so repeats do not add up to completion.
		foreach (int f in flags) SaveLoad.inst.GameComplete((CompleteState)f);
		Assert.Equal(all, SaveLoad.inst.AllCharsComplete());
	}

	/// <summary>
	/// Holds the keys for one frame and takes every FrontEndInput read in a fixed order, then
	/// releases them and runs a frame so the next call starts with nothing held.
	/// </summary>
	static object[] Reads(params KeyCode[] keys)
	{
		foreach (KeyCode k in keys) Input.SetKey(k, true);
		Host.Frame();
		FrontEndInput i = FrontEndInput.inst;
		// The axis reads may be null and pass through ?. as null; the last entry records whether
		// player 0 has no axis.
		object[] r = { i.GetPlayerIndex(), i.GetJumpButton(0), i.GetJumpButton(1), i.GetCancelButton(1), i.GetStartButton(1), i.GetAnyJumpButton(),
			i.GetAnyCancelButton(), i.GetAnyStartButton(), i.GetAxis(1, false)?.value, i.GetAnyAxis(true)?.value, i.GetAxis(0, false) == null };
		foreach (KeyCode k in keys) Input.SetKey(k, false);
		Host.Frame();
		return r;
	}

	[Fact]
	public void Controls_JoinReadPerPlayerOverlayBlocks()
	{
		// Turned on before loading, as the overlay pause test does too.
		SteamManager.Initialized = true;
		Load(0, 1, 2);
		Press(KeyCode.RightShift);
		Press(KeyCode.LeftShift);
		Press(KeyCode.RightShift);
		// Right shift joined first and left shift second; the third press adds no device, so there
		// are only two.
		Assert.Equal(new[] { "Keyboard Controls - Right", "Keyboard Controls - Left" }, ControlBinder.activeDevices.Select(d => d.Name));
		// Expected for the left keys: player index 1, jump false for player 0 and true for player
		// 1, every cancel, start and any read true, axis values -1 and 1, and no axis for player
		// 0.
		object[] live = { 1, false, true, true, true, true, true, true, -1f, 1f, true };
		KeyCode[] left = { KeyCode.LeftShift, KeyCode.LeftControl, KeyCode.Space, KeyCode.A, KeyCode.W };
		Assert.Equal(live, Reads(left));
		Overlay(1);
		// While the overlay is open, every button read is false and both axes are null, though the
		// player index still reads 1.
		Assert.Equal(new object[] { 1, false, false, false, false, false, false, false, null, null, true }, Reads(left));
		Overlay(0);
		Assert.Equal(live, Reads(left));
	}

	[Fact]
	public void Menus_SelectChangeActivateSubMenu()
	{
		Load(0, 1);
		Host.Frame();
		Press(KeyCode.Return);
		Assert.True(Main.menuEnabled && !Object.FindObjectOfType<PressStart>());
		Press(KeyCode.UpArrow); // wraps from the first option to the last
		Assert.True(Selected(Main, "QUIT") && !Selected(Main, "NEW GAME"));
		// Three downs from the last option wrap round and land on the option whose sub-menu holds
		// MUSIC and CHAT.
		for (int i = 0; i < 3; i++) Press(KeyCode.DownArrow);
		Press(KeyCode.RightShift);
		ScrollMenu opts = Main._subMenu;
		MenuSlider music = opts.transform.Find("MUSIC").GetComponent<MenuSlider>();
		Assert.True(opts.menuEnabled && !Main.menuEnabled);
		Assert.Equal(1f, music.CurrentValue()); // the saved setting
		Assert.True(opts.GetComponentsInChildren<MenuOption>().All(o => o._activeObj.enabled));
		// 31 s is past the 30 s of idling after which AttractMode_IdleStartsAiMatchButtonEnds sees
		// the AI match begin.
		Host.Run(31f); // no attract mode while in a sub-menu
		Assert.Equal(1, Application.loadedLevel);
		Press(KeyCode.LeftArrow);
		Press(KeyCode.LeftArrow);
		// Two lefts take the volume from 1 to 0.8, so each step is 0.1.
		Assert.Equal(0.8f, AudioController.GetCategoryVolume("Music"), 3); // heard at once
		Press(KeyCode.DownArrow);
		Press(KeyCode.DownArrow);
		// Left on CHAT picks On; its text then uses the selected material, and it is later saved
		// as PlayerChat 1.
		Press(KeyCode.LeftArrow);
		Assert.Same(opts._selectedMaterial, opts.transform.Find("CHAT/On").GetComponent<TextMeshProUGUI>().font);
		Press(KeyCode.RightControl); // cancel closes and saves the settings
		Assert.True(Main.menuEnabled && !opts.gameObject.activeSelf && Object.FindObjectOfType<AttractMode>().enabled);
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("MusicVolume"), 3);
		Assert.Equal(1, PlayerPrefs.GetInt("PlayerChat"));
	}

	// the options of the main menu's sub-menu (scene 1) and of character select's set-up menu (scene 2)
	[Theory]
	[InlineData(2, "CPUS", 0, -1, 3f)]
	[InlineData(2, "CPUS", 3, 1, 0f)]
	[InlineData(2, "ROUNDS", 5, 1, 1f)]
	[InlineData(2, "ROUNDS", 1, -1, 1f)]
	[InlineData(1, "MUSIC", 0, -1, 0f)]
	[InlineData(1, "MUSIC", 10, 1, 1f)]
	[InlineData(1, "MUSIC", 5, 1, 0.6f)]
	[InlineData(1, "CHAT", 0, -1, 1f)]
	[InlineData(1, "CHAT", 1, 1, 0f)]
	[InlineData(1, "RESOLUTION", 0, -1, 1f)]
	[InlineData(1, "RESOLUTION", 1, 1, 0f)]
	public void MenuValues_WrapAndClamp(int scene, string option, int start, int step, float expected)
	{
		Load(0, scene);
		// Scene 1's options live in the main menu's sub-menu and scene 2's on the
		// GameSetupMenuHandler's ScrollMenu; only scene 1 needs ShowSubMenu first.
		ScrollMenu menu = scene == 1 ? Main._subMenu : Object.FindObjectOfType<GameSetupMenuHandler>().GetComponent<ScrollMenu>();
		if (scene == 1) Main.ShowSubMenu();
		MenuOption o = menu.transform.Find(option).GetComponent<MenuOption>();
		o.SetCurrentValue(start);
		// CPUS wraps both ways (0 down gives 3, 3 up gives 0), MUSIC clamps at 0 and 1 in steps of
		// 0.1 (5 up gives 0.6), and CHAT and RESOLUTION flip between 0 and 1.
		o.Change(step);
		Assert.Equal(expected, o.CurrentValue(), 3);
	}

	[Theory]
	[InlineData(true, 19)]
	[InlineData(false, 1)]
	public void LoadLevel_OnlyFromEnabledOption(bool enabled, int level)
	{
		Load(0, 1);
		MenuOption o = GameObject.Find("CREDITS").GetComponent<MenuOption>();
		// The test expects a disabled option to leave scene 1 loaded, while an enabled one reaches
		// 19, the scene CREDITS leads to in MainMenu_Actions.
		o._isEnabled = enabled;
		LoadLevel l = o.gameObject.AddComponent<LoadLevel>();
		l._levelToLoad = SceneNumbers.sceneNos.Credits;
		l.LoadSelectedLevel();
		Host.Frame();
		Assert.Equal(level, Application.loadedLevel);
	}

	[Theory]
	[InlineData("CONTINUE", 4)]
	[InlineData("NEW GAME", 4)]
	[InlineData("MULTIPLAYER", 2)]
	[InlineData("HOW TO PLAY", 13)]
	[InlineData("CREDITS", 19)]
	[InlineData("QUIT", 1)]
	public void MainMenu_Actions(string option, int level)
	{
		Campaign();
		Press(KeyCode.Return);
		// Stops as soon as the option is selected; the bound of six matches the six options tried,
		// CONTINUE included, since Campaign saved a campaign.
		for (int i = 0; i < 6 && !Selected(Main, option); i++) Press(KeyCode.DownArrow);
		Press(KeyCode.RightShift);
		Assert.Equal(option == "NEW GAME" ? 1 : level, Application.loadedLevel); // new game asks first
		if (option == "NEW GAME") Press(KeyCode.RightShift); // YES
		Assert.Equal(level, Application.loadedLevel);
		Assert.Equal(option == "QUIT", Application.isQuitting);
		// Only NEW GAME clears the progress, to -1; QUIT stays on scene 1 and sets isQuitting.
		Assert.Equal(option == "NEW GAME" ? -1 : 2, SaveLoad.inst.SinglePlayerProgress);
		// singlePlayerIndex is 0 only for the options that reach scene 4, CONTINUE and NEW GAME,
		// and -1 for the rest.
		Assert.Equal(level == 4 ? 0 : -1, Game.inst.singlePlayerIndex);
	}

	[Fact]
	public void NewGame_WarningCancelKeepsCampaign()
	{
		Campaign();
		Press(KeyCode.Return);
		Press(KeyCode.RightShift);
		WarningBox box = Object.FindObjectOfType<WarningBox>();
		// While the warning box has the input, the main menu is off and its whole panel is faded
		// to alpha 0.
		Assert.True(box._menu.menuEnabled && !Main.menuEnabled && Main._fullMenu.alpha == 0f);
		Press(KeyCode.DownArrow);
		Press(KeyCode.RightShift); // NO
		Assert.True(Main.menuEnabled && Main._fullMenu.alpha == 1f && !box._menu.menuEnabled);
		Assert.Equal(2, SaveLoad.inst.SinglePlayerProgress);
		Press(KeyCode.DownArrow); // the menu takes input again
		Assert.True(Selected(Main, "MULTIPLAYER") && Application.loadedLevel == 1);
	}

	[Fact]
	public void PauseMenu_OwnerPausesResumesRestartAsks()
	{
		PauseMenu pause = Match();
		Press(KeyCode.Space); // player 2 pauses
		Assert.True(pause.menuPanel.activeSelf && !Game.isPlaying && Time.timeScale == 0f);
		Assert.Equal("PLAYER 2 PAUSED", pause._headerPanel.text);
		Assert.True(pause.scrollMenu.GetComponentsInChildren<MenuOption>().All(o => o._activeObj.enabled));
		// The panel takes the colour of the player who paused.
		Assert.Equal(Game.inst.players[1].selectionColor, pause.menuPanel.GetComponent<Image>().color);
		Press(KeyCode.Return); // only the owner resumes
		Assert.True(pause.menuPanel.activeSelf);
		Press(KeyCode.Space);
		Assert.True(!pause.menuPanel.activeSelf && Game.isPlaying && Time.timeScale == 1f);
		// Space pauses again, S moves down, and LeftShift, the key of the left keyboard (player 2
		// here), picks the option.
		Press(KeyCode.Space);
		Press(KeyCode.S);
		Press(KeyCode.LeftShift); // RESTART asks first
		Assert.True(pause._warningBox._menu.menuEnabled && Application.loadedLevel == 6);
		Press(KeyCode.LeftShift); // YES
		// Restarting scene 6 leads to 13, the scene HOW TO PLAY also reaches in MainMenu_Actions,
		// with time running at scale 1 again.
		Assert.Equal(13, Application.loadedLevel);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void PauseMenu_SteamOverlayPausesQuitCancelStays()
	{
		SteamManager.Initialized = true;
		PauseMenu pause = Match();
		Overlay(1);
		Overlay(0);
		// Opening and then closing the overlay leaves the game paused, shown as player 1's pause.
		Assert.True(pause.menuPanel.activeSelf && !Game.isPlaying);
		Assert.Equal("PLAYER 1 PAUSED", pause._headerPanel.text);
		Press(KeyCode.UpArrow);
		Press(KeyCode.RightShift); // QUIT asks first
		Press(KeyCode.DownArrow);
		Press(KeyCode.RightShift); // NO
		Assert.True(pause.scrollMenu.menuEnabled && pause.scrollMenu._fullMenu.alpha == 1f && !pause._warningBox._menu.menuEnabled);
		Assert.Equal(6, Application.loadedLevel);
		// Called directly rather than through a key; it leads to scene 2, character select.
		pause.CharacterSelect();
		Host.Frame();
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void AttractMode_IdleStartsAiMatchButtonEnds()
	{
		Load(0, 1);
		// After 29 s of idling the menu is still up; 1.5 s more (30.5 s in all) has one of the
		// in-game scenes 6 to 9 loaded.
		Host.Run(29f);
		Assert.Equal(1, Application.loadedLevel);
		Host.Run(1.5f);
		Assert.InRange(Application.loadedLevel, 6, 9);
		Assert.True(Game.inst.isAttractMode && Object.FindObjectOfType<DemoLogo>());
		// All four players run as AI, with their AI component enabled.
		Assert.Equal(4, Game.inst.GetAllPlayers().Count(p => p.playerSetup.IsAI && p.GetComponent<AI>().enabled));
		Press(KeyCode.Space);
		Assert.Equal(1, Application.loadedLevel);
		Assert.False(Game.inst.isAttractMode);
	}

	[Fact]
	public void AttractMode_MatchEndReturnsToMenu()
	{
		Load(0, 1);
		// One round is enough, so knocking out every player but the first with 1000 damage ends
		// the match and brings back the menu.
		Game.inst.NumRounds = 1;
		Host.Run(30.5f);
		Assert.InRange(Application.loadedLevel, 6, 9);
		RunUntil(() => Game.isPlaying);
		foreach (PlayerController p in Game.inst.GetAllPlayers().Skip(1)) p.healthMan.Damage(1000f);
		RunUntil(() => Application.loadedLevel == 1);
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void AttractMode_MenuInputRestartsIdleCount()
	{
		Load(0, 1);
		Host.Run(20f);
		// Return at 20 s restarts the idle count, so 29 s later (49 s in all) the menu is still
		// up, and 2 s more passes the 30 s mark.
		Press(KeyCode.Return);
		Host.Run(29f);
		Assert.Equal(1, Application.loadedLevel);
		Host.Run(2f);
		Assert.InRange(Application.loadedLevel, 6, 9);
	}
}
