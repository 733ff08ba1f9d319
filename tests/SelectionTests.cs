// Character select (scene 2), single player (4), level select (11), loading screen (13).
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;
using Img = UnityEngine.UI.Image;

public class SelectionTests : GameTest
{
	/// <summary>
	/// These are the scene objects that Find looks up. They belong to the scene last opened, so
	/// after any scene change they must be found again, as the level-select cancel test does.
	/// </summary>
	CharacterSelect select;
	GameSetupMenuHandler setup;
	LevelSelectController levels;
	SinglePlayerProgress progress;

	static Game G { get { return Game.inst; } }
	static CharacterSetup Char(int c) { return G.characters[c]; }
	/// <summary>
	/// This is the index of the scene Unity loaded last. It checks where a confirm or cancel leads:
	/// 1 menu, 2 character select, 4 single player, 11 level select, 13 loading screen.
	/// </summary>
	static int Level { get { return Application.loadedLevel; } }

	// the boot objects and the main menu; jump on the left keyboard joins player 1
	static void Boot(bool join = true)
	{
		Load(0, 1);
		// Tests that pass false join player 1 themselves, so the first LeftShift they send is that
		// join.
		if (join) Press(KeyCode.LeftShift);
	}

	// a scene load, its screens, then the frame its objects start in
	void Open(int scene)
	{
		Load(scene);
		Find();
		Host.Frame();
	}

	void Find()
	{
		select = Object.FindObjectOfType<CharacterSelect>();
		setup = Object.FindObjectOfType<GameSetupMenuHandler>();
		levels = Object.FindObjectOfType<LevelSelectController>();
		progress = Object.FindObjectOfType<SinglePlayerProgress>();
	}

	/// <summary>
	/// Sends the same key the given number of times in a row. Zero or a negative count sends
	/// nothing.
	/// </summary>
	static void Press(KeyCode key, int times)
	{
		for (int i = 0; i < times; i++) Press(key);
	}

	static void Press(params KeyCode[] keys)
	{
		// Calls the base by its class name, because an unqualified Press(key) here would bind to
		// this params overload and recurse without end. C# drops base methods when a method of the
		// derived class applies.
		foreach (KeyCode key in keys) GameTest.Press(key);
	}

	/// <summary>
	/// Image on the first child of the next-stage box's mask zone at index mask. The single-player
	/// tests read the opponent's face from zone 0 on stage 1 and zone 1 on stage 2.
	/// </summary>
	Img Face(int mask) { return progress.selectStage._nextBox._maskZones[mask].GetChild(0).GetComponent<Img>(); }

	[Fact]
	public void CharacterSelect_PlayerJoinsPicksAndSetsUpAIGame()
	{
		Boot(false);
		Open(2);
		// Player 1's cursor and panel are read before joining. The asserts below keep using these
		// same objects through the join and the pick.
		SelectionCursorData cursor = select.selectionCursors[0];
		CharacterSelectPanelData panel = select.characterPanels[0];
		// Joining shows the cursor on the first button and character 0's full portrait. D then
		// moves one button right, to character 1.
		Press(KeyCode.LeftShift);
		Assert.True(cursor.GetComponent<Img>().enabled);
		Assert.Same(select.charButtons[0], cursor.transform.parent);
		Assert.Same(Char(0).characterFull, panel.portrait.sprite);
		Press(KeyCode.D);
		Assert.Same(select.charButtons[1], cursor.transform.parent);
		Assert.Same(Char(1).characterName, panel.characterName.sprite);
		// Picking seats player 1 with character 1 and dims the cursor to half alpha. It also swaps
		// in the first alternative portrait and shows the start prompt.
		Press(KeyCode.LeftShift);
		Assert.True(G.players[0].InGame);
		Assert.Same(Char(1), G.players[0].characterRef);
		Assert.Equal(0.5f, cursor.GetComponent<Img>().color.a);
		Assert.Same(Char(1).characterAltPortraits[0], panel.portrait.sprite);
		Assert.True(select.pressStart.gameObject.activeSelf);

		// Start opens the setup menu and fades the character grid out. The CPU count starts at 1.
		Press(KeyCode.Space);
		Assert.True(select.setupMenu.menuEnabled);
		Assert.Equal(0f, select.characterSelectWidget.alpha);
		Assert.Equal("1", setup._countMenuOption.selectorArea.text);
		// Each S moves down a row and each D raises that row. The asserts show the result: four
		// rounds, then on confirm two hard CPUs in seats 2 and 3, three players in all, and seat 4
		// empty.
		for (int i = 0; i < 3; i++) Press(KeyCode.S, KeyCode.D);
		Press(KeyCode.S);
		Assert.Equal(4, G.NumRounds);
		Press(KeyCode.LeftShift);
		Assert.Equal(11, Level);
		Assert.Equal(3, G.selectedCount);
		Assert.Equal(0, G.controlPlayerIndex);
		Assert.All(G.players.Skip(1).Take(2), p => Assert.True(p.InGame && p.IsAI && p.AILevel == AILevel.hard));
		Assert.False(G.players[3].InGame);
	}

	[Fact]
	public void LevelSelect_PicksCityAndHeightAndLoads()
	{
		Boot();
		G.selectedCount = 2;
		Open(11);
		// With no move the cursor sits on the random box. Two presses of D reach Sakura Heights
		// and light its pin name on the map.
		Assert.Equal("Random building", levels.buildingData.text);
		Assert.True(levels.cursorIcons[0].enabled && !levels.cursorIcons[1].enabled);
		Press(KeyCode.D, 2);
		Assert.Equal("Sakura Heights", levels.buildingData.text);
		Assert.Same(levels.selectionZoneAnchor.GetChild(1), levels.selectionZoneCursor.parent);
		Assert.True(levels.map._pinNameObjects[1].enabled);
		// S raises the height one step, from the default 250 to 300 m. The text ends in a smaller
		// m.
		Press(KeyCode.S);
		Assert.Equal("300<size=48>m</size>", levels.buildingHeight.text);
		Press(KeyCode.LeftShift);
		// Confirm goes to the loading screen, scene 13. It stores the Japan in-game scene as the
		// level to load and 300 as the building height.
		Assert.Equal(SceneNumbers.inGameStart + (int)Location.Japan, G.CurrentLoadLevel);
		Assert.Equal(300f, G.NextBuildingHeight);
		Assert.Equal(13, Level);
	}

	[Fact]
	public void LoadingScreen_ShowsTipThenJumpStartsMatch()
	{
		Boot(false);
		// Two humans with characters 0 and 1 are seated by hand, so LoadGameMulti starts without
		// passing through character select.
		G.players[0].InGame = G.players[1].InGame = true;
		G.players[0].characterRef = Char(0);
		G.players[1].characterRef = Char(1);
		G.selectedCount = 2;
		G.LoadGameMulti(7);
		// Two frames at 60 per second let the loading screen appear before it is looked up.
		Host.Run(2 / 60f);
		LoadingScreen screen = Object.FindObjectOfType<LoadingScreen>();
		// The tip shown is one whole line of the tips file.
		Assert.Contains(screen._tipArea.text, Data("Text/LoadingTips.txt").Split('\n'));
		Assert.Equal("LOADING...", screen._headingText.text);
		// A jump while the heading reads LOADING... is ignored and the scene stays 13. Two seconds
		// later the heading asks for jump, and the next jump loads scene 7 with two players.
		Press(KeyCode.LeftShift);
		Assert.Equal(13, Level);
		Host.Run(2f);
		Assert.Equal("PRESS JUMP TO START", screen._headingText.text);
		Press(KeyCode.LeftShift);
		Assert.Equal(7, Level);
		Assert.NotNull(Object.FindObjectOfType<GameProgress>());
		Assert.Equal(2, G.GetAllPlayers().Count);
	}

	[Fact]
	public void HowToPlay_PagesStepThroughBackToMenu()
	{
		Boot(false);
		G.LoadHowToPlay();
		Host.Run(2 / 60f);
		LoadingScreen screen = Object.FindObjectOfType<LoadingScreen>();
		Assert.Equal("HOW TO PLAY 1/6", screen._headingText.text);
		// Five jumps step from page 1 to page 6. Page 6 shows sprite 5, so sprite names count from
		// 0, and one more jump leaves for the menu.
		Press(KeyCode.LeftShift, 5);
		Assert.Equal("HOW TO PLAY 6/6", screen._headingText.text);
		Assert.Equal("First to reach the roof wins the round.", screen._tipArea.text);
		Assert.Equal("5", screen._screenShotArea.sprite.name);
		Press(KeyCode.LeftShift);
		Assert.Equal(1, Level);
	}

	[Fact]
	public void SinglePlayer_NewCampaignPicksCharacterAndStartsStage()
	{
		Boot();
		// A fresh save has no progress, so the campaign opens on character select with the stage
		// box hidden.
		SaveLoad.inst.InitialSave();
		G.singlePlayerIndex = 0;
		G.players[2].InGame = G.players[3].InGame = true; // left from a four-player match
		Open(4);
		Assert.True(select.gameObject.activeInHierarchy);
		Assert.False(progress.selectStage.gameObject.activeSelf);
		// Join and move to character 1. The next jump picks it, and four seconds let the screen
		// switch to the first stage.
		Press(KeyCode.LeftShift, KeyCode.D);
		Assert.Same(Char(1).characterFull, select.characterPanels[0].portrait.sprite);
		Press(KeyCode.LeftShift);
		Host.Run(4f);
		Assert.False(select.gameObject.activeInHierarchy);
		// Stage 1 of 3 faces character 2, named here with the city and a 150 m height. Only the
		// first face zone is filled.
		Assert.Equal("STAGE 1/3", progress.playerProgressText.text);
		Assert.Equal("Solene", progress.playerNameText.text);
		Assert.Equal("Liberty Tower - 150m", progress.selectStage._marker._text.text);
		Assert.Same(Char(2).characterHUDPortrait, Face(0).sprite);
		Assert.False(Face(1).gameObject.activeInHierarchy);
		// Confirming saves character index 1 and progress 0, then sets up a one-against-one with
		// an easy CPU. The seats left from the earlier match are cleared, leaving two players, two
		// rounds and 150 m.
		Press(KeyCode.LeftShift);
		Assert.Equal(1, PlayerPrefs.GetInt("SinglePlayerCharacterIndex"));
		Assert.Equal(0, PlayerPrefs.GetInt("SinglePlayerProgress"));
		Assert.Equal(SceneNumbers.inGameStart + (int)Location.USA, G.CurrentLoadLevel);
		Assert.Same(Char(1), G.players[0].characterRef);
		Assert.True(G.players[1].IsAI && G.players[1].characterRef == Char(2) && G.players[1].AILevel == AILevel.easy);
		Assert.Equal(2, G.players.Count(s => s.InGame));
		Assert.Equal(2, G.NumRounds);
		Assert.Equal(150f, G.NextBuildingHeight);
		Assert.Equal(13, Level);
	}

	[Fact]
	public void CharacterSelect_RandomBoxCyclesThenPicksAnyCharacter()
	{
		Boot(false);
		Open(2);
		CharacterSelectPanelData panel = select.characterPanels[0];
		// A from the first button wraps to the fifth, the random box, which shows the random name
		// image. Half a second later the portrait has cycled away from character 0.
		Press(KeyCode.LeftShift, KeyCode.A);
		Assert.Same(select.charButtons[4], select.selectionCursors[0].transform.parent);
		Assert.Same(select.RandomNameImage, panel.characterName.sprite);
		Host.Run(0.5f);
		Assert.NotSame(Char(0).characterFull, panel.portrait.sprite);
		// Confirming the random box seats one of the four characters and shows its alternative
		// portrait.
		Press(KeyCode.LeftShift);
		int c = System.Array.IndexOf(G.characters, G.players[0].characterRef);
		Assert.InRange(c, 0, 3);
		Assert.Same(Char(c).characterAltPortraits[0], panel.portrait.sprite);
	}

	[Fact]
	public void CharacterSelect_CancelStepsBackToMenu()
	{
		Boot(false);
		Open(2);
		Img cursor = select.selectionCursors[0].GetComponent<Img>();
		// Join, pick, open setup, then cancel. Each cancel below undoes one step: setup first,
		// then the pick, then the join, and the last one leaves for the menu.
		Press(KeyCode.LeftShift, KeyCode.LeftShift, KeyCode.Space, KeyCode.LeftControl);
		Assert.False(select.setupMenu.menuEnabled);
		Assert.Equal(1f, select.characterSelectWidget.alpha);
		Press(KeyCode.LeftControl);
		Assert.False(G.players[0].InGame);
		Assert.Equal(1f, cursor.color.a);
		Press(KeyCode.LeftControl);
		Assert.False(cursor.enabled);
		Assert.False(select.pressStart.gameObject.activeSelf);
		Press(KeyCode.LeftControl);
		Assert.Equal(1, Level);
	}

	// two humans leave two seats: the CPU count wraps and clamps to them, and the CPUs take the characters left
	[Fact]
	public void GameSetup_AICountClampsToFreeSeatsAndAIsTakeUnusedCharacters()
	{
		Boot(false);
		Open(2);
		// Both keyboards join and Return opens setup. S moves to the CPU count row, which reads 0
		// here.
		Press(KeyCode.LeftShift, KeyCode.RightShift, KeyCode.Return, KeyCode.S);
		Assert.Equal("0", setup._countMenuOption.selectorArea.text);
		// Lowering from 0 wraps to the top value, 2, the number of free seats.
		Press(KeyCode.A);
		Assert.Equal("2", setup._countMenuOption.selectorArea.text);
		// Confirming fills all four seats with four different characters. The CPUs sit in seats 3
		// and 4, and player 2 stays human.
		Press(KeyCode.W, KeyCode.LeftShift);
		Assert.Equal(4, G.selectedCount);
		Assert.Equal(4, G.players.Select(p => p.characterRef).Distinct().Count());
		Assert.True(G.players[2].IsAI && G.players[3].IsAI && !G.players[1].IsAI);
	}

	[Theory]
	[InlineData(KeyCode.W, "50")]
	[InlineData(KeyCode.S, "400")]
	public void LevelSelect_HeightClamps(KeyCode key, string height)
	{
		Boot();
		Open(11);
		// Six steps of 50 from 250 run past both limits. Down ends at 50, and up at 400, since 250
		// + 6 × 50 = 550 is clamped.
		Press(key, 6);
		Assert.Equal(height + "<size=48>m</size>", levels.buildingHeight.text);
	}

	[Fact]
	public void LevelSelect_WrapsAndRandomBoxLoadsAnyCity()
	{
		Boot();
		Open(11);
		// A from the random box wraps to the last city, Tour Lumiere. D returns to the random box,
		// and confirming loads one of four in-game scenes at the default height of 250.
		Press(KeyCode.A);
		Assert.Equal("Tour Lumiere", levels.buildingData.text);
		Press(KeyCode.D, KeyCode.LeftShift);
		Assert.InRange(G.CurrentLoadLevel, SceneNumbers.inGameStart, SceneNumbers.inGameStart + 3);
		Assert.Equal(250f, G.NextBuildingHeight);
	}

	[Fact]
	public void LevelSelect_CancelReturnsToCharacterSelectWithPicks()
	{
		Boot();
		// Player 1 is seated with character 2 before level select opens.
		G.players[0].InGame = true;
		G.players[0].characterRef = Char(2);
		Open(11);
		// Cancel loads character select, so Find must run again before its objects are read. The
		// cursor is back on character 2 at a pick's half alpha, and AutoAddChars is cleared.
		Press(KeyCode.LeftControl);
		Find();
		Assert.Equal(2, Level);
		Assert.Same(select.charButtons[2], select.selectionCursors[0].transform.parent);
		Assert.Equal(0.5f, select.selectionCursors[0].GetComponent<Img>().color.a);
		Assert.False(G.AutoAddChars);
	}

	[Fact]
	public void HowToPlay_CancelReturnsToMenu()
	{
		Boot(false);
		G.LoadHowToPlay();
		Host.Run(2 / 60f);
		// Cancel on the first page returns to the menu at once.
		Press(KeyCode.LeftControl);
		Assert.Equal(1, Level);
	}

	[Fact]
	public void SinglePlayer_ContinueShowsNextStageAndCancelQuits()
	{
		Boot();
		// Progress 1 skips character select and opens on stage 2 of 3.
		SaveLoad.inst.SinglePlayerProgress = 1;
		G.singlePlayerIndex = 0;
		Open(4);
		Assert.False(select.gameObject.activeInHierarchy);
		Assert.Equal("STAGE 2/3", progress.playerProgressText.text);
		// After three seconds the marker names the next stage and the opponent's face fills the
		// second zone. Cancel here quits to the menu.
		Host.Run(3f);
		Assert.Equal("Sakura Heights - 200m", progress.selectStage._marker._text.text);
		Assert.Same(Char(2).characterHUDPortrait, Face(1).sprite);
		Press(KeyCode.LeftControl);
		Assert.Equal(1, Level);
	}

	[Fact]
	public void SinglePlayer_CancelOnFirstStageGoesBackToCharacterSelect()
	{
		Boot();
		SaveLoad.inst.InitialSave();
		G.singlePlayerIndex = 0;
		Open(4);
		// Join and pick character 0, then wait for the first stage.
		Press(KeyCode.LeftShift, 2);
		Host.Run(1f);
		// Cancel on stage 1 goes back to character select and unseats player 1. A second cancel
		// leaves for the menu.
		Press(KeyCode.LeftControl);
		Assert.True(select.gameObject.activeInHierarchy);
		Assert.False(progress.selectStage.gameObject.activeSelf);
		Assert.False(G.players[0].InGame);
		Press(KeyCode.LeftControl);
		Assert.Equal(1, Level);
	}
}
