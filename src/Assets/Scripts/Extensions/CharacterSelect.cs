/*
 * Runs the character select screen. Each frame Update reads per-player jump, cancel and stick
 * input from FrontEndInput and moves each player through joined, browsing and confirmed states
 * kept in playerTracking. Joining, browsing and confirming drive that player's
 * CharacterSelectPanelData panel and selection cursor. Confirming writes the character, AI flag
 * and AI level into Game's player records. Once a human has joined, pressing Start opens the setup
 * menu, which pauses Update and locks in players still browsing. LoadGame then fills free slots
 * with AI players, picks a random human to control and loads the level select scene.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class CharacterSelect : MonoBehaviour {
	/// <summary>
	/// Per-player screen state; it is a struct, so code changes it through playerTracking[i].field
	/// or a ref to that element rather than through a copy.
	/// </summary>
	struct PlayerSelection{
		public bool playerInGame;
		public bool characterSelected;
		/// <summary>
		/// Grid column (x) and row (y) of the highlighted button; GetIndex turns it into a
		/// charButtons index.
		/// </summary>
		public Vector2 currentSelection;
		/// <summary>
		/// Set once a stick push moves the cursor and cleared when the stick falls back under 0.8,
		/// so holding a direction moves only one step.
		/// </summary>
		public bool hToggleOn;
		public bool vToggleOn;
		public SelectionCursorData selectionCursor;
	}
	public SelectionCursorData[] selectionCursors;
	public CharacterSelectPanelData[] characterPanels;
	/// <summary>
	/// Grid buttons in index order; any index at or beyond the character count acts as a random
	/// pick.
	/// </summary>
	public RectTransform[] charButtons;
	public Sprite RandomNameImage;
	public TextMeshProUGUI pressStart;

	public CountDown countDown;

	public ScrollMenu setupMenu;
	public CanvasGroup characterSelectWidget;


	public TextMeshProUGUI cpuCountText;
	public TextMeshProUGUI cpuLevelText;

	public int characterRowLength = 2;

	AILevel aiLevel = AILevel.medium;
	int aiCount = 0;

	/// <summary>
	/// Bounds for the setup menu's AI count; Update sets them when Start is pressed.
	/// </summary>
	[HideInInspector]
	public int minAiCount = 0;
	[HideInInspector]
	public int maxAiCount = 4; 

	public string [] difficultyLevels;

	Game game;
	PlayerSelection[] playerTracking;

	KeyCode[] aiKeyCodes = new KeyCode[]{
		KeyCode.Alpha1,
		KeyCode.Alpha2,
		KeyCode.Alpha3,
		KeyCode.Alpha4,
	};

	/// <summary>
	/// Humans joined, players with a confirmed character (humans and AI), and the size of Game's
	/// player array.
	/// </summary>
	int ingameCount;
	int selectedCount;
	int playerCount;

	AudioObject currentAudioObject;
	bool setupMenuActive;



	/// <summary>
	/// Indexes past the array fall back to the first panel, so extra player slots share it.
	/// </summary>
	CharacterSelectPanelData CharacterPanels(int index){
		if (index >= characterPanels.Length)return characterPanels[0];
		return characterPanels[index];
	}

	/// <summary>
	/// Same fallback to element 0 as CharacterPanels.
	/// </summary>
	SelectionCursorData SelectionCursors(int index){
		if (index >= selectionCursors.Length)return selectionCursors[0];
		return selectionCursors[index];
	}
	void Start () {
		game = GameObject.FindGameObjectWithTag("GameController").GetComponent<Game>();
		playerCount = game.players.Length;
		playerTracking = new PlayerSelection[playerCount];
		foreach (SelectionCursorData c in selectionCursors){
			c.Hide();
		}
		if (pressStart != null){
			pressStart.transform.DOScale(new Vector3(0.9f, 0.9f, 1), 1).SetLoops(-1, LoopType.Yoyo);
			pressStart.gameObject.SetActive(false);
		}
		// Re-adds humans who were in the last game with their old characters and confirms them
		// without voice lines, then clears the flag so this runs once.
		if (Game.inst.AutoAddChars){
			for (int i = 0 ; i < Game.inst.players.Length ; i++){
				if (Game.inst.players[i].InGame && !Game.inst.players[i].IsAI){
					AddPlayer(i, CharacterToIndex(Game.inst.players[i].characterRef), false, true);
					ConfirmCharacter(i, false, true);
				}
			}
			Game.inst.AutoAddChars = false;
		}

	}

	/// <summary>
	/// Returns the character's slot in Game.inst.characters, or -1 when it is absent.
	/// </summary>
	int CharacterToIndex(CharacterSetup character){
		for (int i = 0 ; i < Game.inst.characters.Length ; i++){
			if (character == Game.inst.characters[i])return i;
		}
		return -1;
	}

	/// <summary>
	/// Example with characterRowLength 2: index 5 gives (1, 2), and GetIndex maps (1, 2) back to 1
	/// + 2*2 = 5.
	/// </summary>
	Vector2 GetPos(int index){
		return new Vector2(index % characterRowLength, index / characterRowLength);
	}
	int GetIndex( Vector2 pos){
		return (int)(pos.x + pos.y * characterRowLength);
	}

	/// <summary>
	/// Joining by button preselects the character whose index matches the player slot.
	/// </summary>
	void AddPlayer(int playerIndex){
		AddPlayer(playerIndex, playerIndex, false, false);
	}

	public void AddPlayer(int playerIndex, int characterIndex, bool isAI, bool isAuto){

		// AI players only get tracking state: no panel, cursor or voice, and no change to
		// ingameCount.
		if (!isAI){
			ingameCount++;
			// Recomputes the free-slot cap on aiCount now that a human has taken a slot.
			SetMaxAi();
		}
		playerTracking[playerIndex].playerInGame = true;
		playerTracking[playerIndex].currentSelection = GetPos(characterIndex);
		if (!isAI){
			CharacterPanels(playerIndex).PlayerEnter(characterIndex);

			// The announcer clip is kept so the character voice in ConfirmCharacter can queue
			// after it.
			if (!isAuto)currentAudioObject = AudioController.Play("vo_an_player"+(playerIndex+1));
			SelectionCursors(playerIndex).Show();
			SelectionCursors(playerIndex).PlaceAtParent(charButtons[characterIndex]);
			playerTracking[playerIndex].selectionCursor = SelectionCursors(playerIndex);
		}
	}

	/// <summary>
	/// Leaves the confirmed state alone; Update only calls this when no character is confirmed.
	/// </summary>
	void RemovePlayer(int playerIndex){
		ingameCount--;
		playerTracking[playerIndex].playerInGame = false;
		CharacterPanels(playerIndex).PlayerRemove(playerIndex);
		SelectionCursors(playerIndex).Hide();
		AudioController.Play("menu_cancel");
	}

	/// <summary>
	/// Undoes ConfirmCharacter: marks the slot out of the game and unlocks the cursor. If the
	/// random button was confirmed, its panel resumes cycling portraits.
	/// </summary>
	public void RemoveCharacter(int playerIndex){
		selectedCount--;
		playerTracking[playerIndex].characterSelected = false;
		game.players[playerIndex].InGame = false;
		playerTracking[playerIndex].selectionCursor.Unlock();
		int character = GetIndex(playerTracking[playerIndex].currentSelection);
		if (character >= game.characters.Length){
			CharacterPanels(playerIndex).CycleCharacters(RandomNameImage);
		}
		AudioController.Play("menu_cancel");
	}

	/// <summary>
	/// makeAI marks an AI slot and skips the panel, cursor and voice; isAuto only suppresses the
	/// voice line. Every call sets the AI level from aiLevel.
	/// </summary>
	public void ConfirmCharacter(int playerIndex, bool makeAI, bool isAuto){
		selectedCount++;
		playerTracking[playerIndex].characterSelected = true;
		game.players[playerIndex].InGame = true;
		game.players[playerIndex].IsAI = makeAI;
		game.players[playerIndex].AILevel = aiLevel;

		int character = 0;
		// A random button resolves here to a uniformly chosen character, and the panel switches to
		// show it.
		if (GetIndex(playerTracking[playerIndex].currentSelection) >= game.characters.Length){
			character = Random.Range(0, game.characters.Length);
			CharacterPanels(playerIndex).SwapCharacter(character);
		}else{
			character = GetIndex(playerTracking[playerIndex].currentSelection);
		}

		game.players[playerIndex].characterRef = game.characters[character];
		if (!makeAI){
			if (!isAuto){
				string toPlay = "vo_an_"+game.players[playerIndex].characterRef.name.ToLower();
				// If the join announcement is still playing, the character voice queues after it
				// instead of overlapping.
				if (currentAudioObject == null){
					AudioController.Play(toPlay);
				}else{
					if (currentAudioObject.IsPlaying()){
						AudioController.PlayAfter(toPlay, currentAudioObject);
					}else{
						AudioController.Play(toPlay);
					}
				}
			}
			CharacterPanels(playerIndex).Select(character);
			playerTracking[playerIndex].selectionCursor.Lock();
		}
	}

	/// <summary>
	/// Moves the cursor one cell per push past 0.8 on the axis and wraps at the grid edges. The y
	/// value is subtracted, so a positive value moves to a lower row. Example with 6 buttons in
	/// rows of 2: limit is 2, so pushing positive from row 0 gives -1, which wraps to row 2.
	/// </summary>
	void CheckAxis(int playerIndex, float axis, ref bool axisToggle, bool yAxis){
		if (Mathf.Abs(axis) > 0.8f && !axisToggle){
			axisToggle = true;
			int newValue = 0;
			int limit = 0;
			if (yAxis){
				newValue = (int)(playerTracking[playerIndex].currentSelection.y - Mathf.Sign(axis));
				limit = (charButtons.Length / characterRowLength) - 1;
			}else{
				newValue = (int)(playerTracking[playerIndex].currentSelection.x + Mathf.Sign(axis));
				limit = characterRowLength -1;
			}
			if (newValue < 0)newValue = limit;
			if (newValue > limit)newValue = 0;
			if (yAxis){
				playerTracking[playerIndex].currentSelection = new Vector2(playerTracking[playerIndex].currentSelection.x, newValue);
			}else{
				playerTracking[playerIndex].currentSelection = new Vector2(newValue, playerTracking[playerIndex].currentSelection.y);
			}

			int buttonIndex = GetIndex(playerTracking[playerIndex].currentSelection);
			playerTracking[playerIndex].selectionCursor.PlaceAtParent(charButtons[buttonIndex]);
			// A real character slides into the panel; the random button starts the panel cycling
			// portraits.
			if (buttonIndex < game.characters.Length){
				CharacterPanels(playerIndex).SwapCharacter(buttonIndex);
			}else{
				CharacterPanels(playerIndex).CycleCharacters(RandomNameImage);
			}
			AudioController.Play("menu_move");
		}
		if (Mathf.Abs(axis) < 0.8f){
			axisToggle = false;
		}
	}

	int GetRandomPlayer(){
		int count = 0;
		int[] inGameArray = new int[4];
		for (int i = 0 ; i < Game.inst.players.Length ; i++){
			if (Game.inst.players[i].InGame && !Game.inst.players[i].IsAI){
				inGameArray[count] = i;
				count++;
			}
		}

		return inGameArray[Random.Range(0, count)];
	}

	/// <summary>
	/// First slot with no tracking state, or -1 when every slot is taken.
	/// </summary>
	int GetNextUnusedPlayer(){
		int index = -1;
		for (int i = 0 ; i < Game.inst.players.Length ; i++){
			if (!playerTracking[i].playerInGame){
				index = i;
				break;
			}
				
		}
		return index;
	}

	/// <summary>
	/// Random choice among grid indexes 0 to 3 that no joined player's cursor is on.
	/// </summary>
	int GetUnusedCharacter(){
		System.Collections.Generic.List<int>re = new System.Collections.Generic.List<int>{ 0, 1, 2, 3 };
		for (int i = 0 ; i < Game.inst.players.Length ; i++){
			if (playerTracking[i].playerInGame){
				re.Remove(GetIndex(playerTracking[i].currentSelection));
			}
		}
		return re[Random.Range(0, re.Count)];

	}
	/// <summary>
	/// Does nothing when no slot is free; the AI level applied comes from the aiLevel field inside
	/// ConfirmCharacter.
	/// </summary>
	void AddAIPlayer(AILevel level){
		int playerIndex = GetNextUnusedPlayer();
		int characterIndex = GetUnusedCharacter();

		if (playerIndex >= 0){
			AddPlayer(playerIndex, characterIndex, true, false);
			ConfirmCharacter(playerIndex, true, true);
		}
	}



	/// <summary>
	/// Example: 4 slots with 3 humans caps aiCount at 1, and the label shows the clamped value.
	/// Single-player skips this step.
	/// </summary>
	void SetMaxAi(){
		if (Game.inst.isSinglePlayer)return;
		int max = Game.inst.players.Length - ingameCount;
		if (aiCount > max){
			aiCount = max;
		}
		if (cpuCountText != null){
			cpuCountText.text = aiCount.ToString();
		}
	}

	/// <summary>
	/// Stores the AI count and level that LoadGame and ConfirmCharacter read.
	/// </summary>
	public void SetUpAI(int count, AILevel level){
		aiCount = count;
		aiLevel = level; 
	}
	void Update () {
		// The setup menu takes over input while it is shown.
		if (setupMenuActive){
			return;
		}
		int localPlayerIndex = FrontEndInput.inst.GetPlayerIndex();


		for (int i = 0 ; i < playerCount ; i++){
			// Single-player handles only the slot of the device that last gave input.
			if (Game.inst.isSinglePlayer){
				if (i != localPlayerIndex)continue;
			}

			// The first Jump press joins the player, and a second press confirms the highlighted
			// character.
			if (FrontEndInput.inst.GetJumpButton(i)){
				if (playerTracking[i].playerInGame == false){
					AddPlayer(i);
					AudioController.Play("menu_select");
				}else if (playerTracking[i].characterSelected == false){
					ConfirmCharacter(i, false, false);
					AudioController.Play("menu_characterselect");
				}
			}

			// Cancel steps back one state: unconfirm, then leave. In multiplayer with nobody
			// joined, it returns to the splash scene.
			if (FrontEndInput.inst.GetCancelButton(i) ){
				if (playerTracking[i].characterSelected == true){
					RemoveCharacter(i);
				}else if (playerTracking[i].playerInGame == true){
					RemovePlayer(i);
				}else if (ingameCount == 0 && !Game.inst.isSinglePlayer ){
					AudioController.Play("menu_cancel");
					Application.LoadLevel((int)SceneNumbers.sceneNos.SSSplash);
				}
			}

			AxisResult axis0 = FrontEndInput.inst.GetAxis(i, false);
			AxisResult axis1 = FrontEndInput.inst.GetAxis(i, true);
			// Stick input moves the cursor only while the player is joined and still browsing.
			if (playerTracking[i].playerInGame && !playerTracking[i].characterSelected){
				if (axis0 != null){
					CheckAxis(i, axis0.value, ref playerTracking[i].hToggleOn, false);
				}
				if (axis1 != null){
					CheckAxis(i, axis1.value, ref playerTracking[i].vToggleOn, true);
				}
			}
		}

		if (!Game.inst.isSinglePlayer){


			if (ingameCount > 0){
				pressStart.gameObject.SetActive(true);
				// Start only counts when the pressing device belongs to a joined player. Free
				// slots become the AI maximum, and outside debug mode a lone human needs at least
				// one AI opponent.
				if (FrontEndInput.inst.GetAnyStartButton() && playerTracking[FrontEndInput.inst.GetPlayerIndex()].playerInGame ){
					maxAiCount = Game.inst.players.Length - ingameCount;

					if (ingameCount == 1 && Game.gameMode != Game.GameMode.debug)minAiCount = 1;
					ShowSetupMenu(true);
				}
			}else{
				pressStart.gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Swaps between the character grid and the setup menu by alpha, and resets the menu defaults
	/// on each call. Showing the menu also confirms every joined player who is still browsing.
	/// </summary>
	public void ShowSetupMenu(bool show){
		setupMenuActive = show;
		setupMenu.GetComponent<GameSetupMenuHandler>().SetDefaults();
		if (show){
			characterSelectWidget.alpha = 0;
			setupMenu._fullMenu.alpha =1;
			setupMenu.Activate(null);
			LockInCharacters();
		}else{
			characterSelectWidget.alpha = 1;
			setupMenu._fullMenu.alpha =0;

			setupMenu.menuEnabled = false;
		}
	}

	void LockInCharacters(){
		for (int i = 0 ; i < playerCount ; i++){
			if (playerTracking[i].playerInGame == true && playerTracking[i].characterSelected == false){
				ConfirmCharacter(i, false, true);
			}
		}
	}

	/// <summary>
	/// Adds aiCount AI players (the loop runs from ingameCount to ingameCount + aiCount). It then
	/// picks a random human as the controlling player and passes the confirmed count to Game before
	/// loading level select.
	/// </summary>
	public void LoadGame(){
		int numPlayer = ingameCount;
		int numAI = ingameCount + aiCount;
		for (int i = numPlayer ; i < numAI ; i++){
			AddAIPlayer(aiLevel);
		}


		Game.inst.controlPlayerIndex = GetRandomPlayer();

		Game.inst.selectedCount = selectedCount;

		Application.LoadLevel((int)SceneNumbers.sceneNos.LevelSelect);
	}
}
