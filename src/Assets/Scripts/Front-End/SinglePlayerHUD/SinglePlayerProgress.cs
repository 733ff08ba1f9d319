/*
 * Runs the single-player progress screen as a singleton. At start it shows character select if the
 * saved progress is negative, and otherwise the next stage on the map. It fills in the player's
 * frame colour, P-number and portrait from Game and SaveLoad data, picks the level set for the
 * chosen character, and supplies the current level and enemy portraits to the stage view. Cancel
 * goes back from the first stage to character select, and otherwise leaves to the single-player
 * splash scene.
 */
using UnityEngine;

public class SinglePlayerProgress : MonoBehaviour {

    //mark whether or nont we're in single player progress
    [HideInInspector]
    public bool inProgress = false;

    public LevelContainer[] levelDataSets;

    public LevelContainer currentLevelData;

    public static SinglePlayerProgress inst;

    public CharacterSelect characterSelect;

    public SinglePlayerStage selectStage;

    public UnityEngine.UI.Image border;
    public TMPro.TextMeshProUGUI playerIndicatorText;
    public UnityEngine.UI.Image portraitBack;
    public UnityEngine.UI.Image portrait;
    public TMPro.TextMeshProUGUI playerNameText;
    public TMPro.TextMeshProUGUI playerProgressText;

    void Awake() {
        // Without a Game instance the component does not register, so inst stays unset.
        if(Game.inst == null) {
            return;
        }
        if (inst == null) {
            Game.inst.isSinglePlayer = true;
            inst = this;
        }
        else {
            // A later duplicate destroys only this component, not its GameObject.
            Destroy(this);
        }
    }

    void SetUpFrame() {
        border.color = Game.inst.players[Game.inst.singlePlayerIndex].selectionColor;
        // Player indices are zero-based, so index 0 is shown as P1.
        playerIndicatorText.text = "P" + (Game.inst.singlePlayerIndex+1).ToString();
        playerIndicatorText.font = Game.inst.players[Game.inst.singlePlayerIndex].fontAsset;
    }

    void SetUpPortrait() {
        //set features at random
        portraitBack.sprite = Game.inst.players[Game.inst.singlePlayerIndex].hudBackground;

        float x = 1f;
        float y = 1f;

        // Odd player indices mirror the background horizontally and indices 2 and up mirror it
        // vertically: index 3 gives a scale of (-1, -1).
        if(Game.inst.singlePlayerIndex % 2 == 1) {
            x = -1f;
        }

        if(Game.inst.singlePlayerIndex > 1) {
            y = -1f;
        }

        portraitBack.rectTransform.localScale = new Vector3(x, y, 1f);

        portrait.sprite = Game.inst.characters[SaveLoad.inst.SinglePlayerCharacterIndex].characterHUDPortrait;
        playerNameText.text = Game.inst.characters[SaveLoad.inst.SinglePlayerCharacterIndex].name;
        playerNameText.font = Game.inst.players[Game.inst.singlePlayerIndex].fontAsset;

        // Progress is zero-based in the save. With progress 0 and 5 levels, 1 and 5 are formatted
        // into the current language's template.
        playerProgressText.text = string.Format(playerProgressText.GetComponent<TranslatableString>()._languageStrings[LanguageManager.language],
            SaveLoad.inst.SinglePlayerProgress+1, currentLevelData.levels.Length);
        playerProgressText.font = Game.inst.players[Game.inst.singlePlayerIndex].fontAsset;
    }

    // Use this for initialization
    void Start() {
        if(SaveLoad.inst.SinglePlayerProgress >= 0) {
            ShowNextStage();
        }
        else {
            ShowCharacterSelect();
        }
    }

    // Update is called once per frame
    void Update() {
        if(FrontEndInput.inst.GetCancelButton(Game.inst.singlePlayerIndex)) {
            // Backing out to character select happens only on the first stage while the stage view
            // is showing. It also removes the character this player had chosen.
            if(SaveLoad.inst.SinglePlayerProgress == 0 && selectStage.gameObject.activeInHierarchy) {
                ShowCharacterSelect();

                characterSelect.RemoveCharacter(Game.inst.singlePlayerIndex);
            }
            else {
                Application.LoadLevel((int)SceneNumbers.sceneNos.SSSplash);
            }
        }
    }

    public void ShowCharacterSelect() {
        SetUpFrame();

        characterSelect.transform.root.gameObject.SetActive(true);
        selectStage.gameObject.SetActive(false);
    }

    public void ShowNextStage() {
        // The level set is indexed by the chosen character, so levelDataSets must line up with
        // Game.inst.characters.
        currentLevelData = levelDataSets[SaveLoad.inst.SinglePlayerCharacterIndex];
        SetUpFrame();
        SetUpPortrait();
        characterSelect.transform.root.gameObject.SetActive(false);
        selectStage.gameObject.SetActive(true);

        selectStage.ShowStage();
    }

    public Sprite[] GetEnemySprites() {
        var list = new System.Collections.Generic.List<Sprite>();

        // Collects the HUD portrait of each enemy in the current level, in order.
        foreach(var data in currentLevelData.levels[SaveLoad.inst.SinglePlayerProgress].enemyData) {
            list.Add(Game.inst.characters[(int)data.character].characterHUDPortrait);
        }

        Sprite[] arr = new Sprite[list.Count];
        list.CopyTo(arr);

        return arr;
    } 

    public LevelData CurrentLevelData() {
        return currentLevelData.levels[SaveLoad.inst.SinglePlayerProgress];
    }
}
