/*
 * Callbacks for the main menu buttons. New game first checks for saved single-player progress. If
 * any exists, a warning box is shown and a coroutine polls its result each frame. Okay clears the
 * progress and cancel restores the menu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MainMenuHandler : MonoBehaviour
{
    private ScrollMenu parentMenu;
    public WarningBox _warningBox;
    AttractMode attractModeController;

    void Awake()
    {
        parentMenu = GetComponentInChildren<ScrollMenu>();
        attractModeController = FindObjectOfType<AttractMode>();
    }

    public void NewGame()
    {
        // The menu owner becomes the single-player controller before any scene load.
        Game.inst.singlePlayerIndex = parentMenu.MenuOwner;
        if (SaveLoad.inst.HasSinglePlayerStarted())
        {
            ShowWarningBox();
        }
        else
        {
            Application.LoadLevel((int)SceneNumbers.sceneNos.CharacterSelectSingle);
        }
    }

    public void ContinueGame()
    {
        Game.inst.singlePlayerIndex = parentMenu.MenuOwner;
        Application.LoadLevel((int)SceneNumbers.sceneNos.CharacterSelectSingle);
    }

    public void MultiplayerGame()
    {
        Game.inst.isSinglePlayer = false;
        Application.LoadLevel((int)SceneNumbers.sceneNos.CharacterSelect);
    }

    #region confirmations

    public void ShowWarningBox()
    {
        _warningBox.Show(parentMenu);
        StartCoroutine(WaitForBoxResult());
    }

    IEnumerator WaitForBoxResult()
    {
        // Polls once per frame until the box reports a choice other than nonSet.
        while (_warningBox.Result == WarningBox.WarningBoxResult.nonSet)
        {
            yield return null;
        }

        switch (_warningBox.Result)
        {
            case WarningBox.WarningBoxResult.okay:
                // Setting -1 clears progress before the single-player character select loads.
                SaveLoad.inst.SinglePlayerProgress = -1;
                Application.LoadLevel((int)SceneNumbers.sceneNos.CharacterSelectSingle);
                break;
            case WarningBox.WarningBoxResult.cancel:
                // Re-enables the menu and sets it back to full alpha before hiding the box.
                parentMenu.menuEnabled = true;
                parentMenu._fullMenu.alpha = 1;
                _warningBox.Hide();
                break;
        }
    }

    public void LoadHowToPlay()
    {
        Game.inst.LoadHowToPlay();
    }

    public void LoadCredits()
    {
        // Credits start with NextBuildingHeight set to 0.
        Game.inst.NextBuildingHeight = 0;
        Application.LoadLevel((int)SceneNumbers.sceneNos.Credits);
    }

    public void Quit()
    {
        Application.Quit();
    }

    #endregion
}
