/*
 * Pauses the match when an in-game player presses start or the Steam overlay opens, freezing
 * Time.timeScale and recording who paused so that only that player's start button resumes. Quit
 * and Restart first show a warning box, then a coroutine polls its result and either acts or hands
 * control back to the scroll menu. Pause saves the time scale that was in force, and Resume
 * restores it.
 */
using UnityEngine;
using UnityEngine.UI;
using Steamworks;
using TMPro;

public class PauseMenu : MonoBehaviour {

	public WarningBox _warningBox;
    public GameObject menuPanel;    
    public TextMeshProUGUI _headerPanel;
    public ScrollMenu scrollMenu;
    public string[] _pauseHeaderText;
    
    float currentTimeScale = 1.0f;
    int currentOwner = 0;

    protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;

    void Awake ()
    {
        if(SteamManager.Initialized) {
            // The overlay only pauses the game when Steam has initialised.
            m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
        }
    }

	void OnGameOverlayActivated(GameOverlayActivated_t pCallback) {
		// A nonzero m_bActive means the overlay opened; the pause is credited to player 0.
		if (pCallback.m_bActive != 0 && !Game.inst.isAttractMode && Game.isPlaying)
            Pause(0);
	}

	void Start () {		
		menuPanel.SetActive(false);
	}

	public void QuitImmediate()
	{
		// Pausing leaves the time scale at zero, so it is restored before leaving.
		Time.timeScale = 1.0f;
		Game.inst.QuitToMenu();
	}

	public void Quit()
	{
		_warningBox.Show( scrollMenu );
		StartCoroutine( QuitBox() );
	}

	public void RestartImmediate()
	{
		Time.timeScale = 1.0f;
		Game.inst.PreRestart();
	}

	public void Restart()
	{
		_warningBox.Show( scrollMenu );
		StartCoroutine( RestartBox() );		
	}

	System.Collections.IEnumerator QuitBox()
	{
		// Polls once per frame; yield return null still advances while timeScale is zero, so this
		// works during a pause.
		while(_warningBox.Result == WarningBox.WarningBoxResult.nonSet)
		{
			yield return null;
		}

		switch( _warningBox.Result )
		{
			case WarningBox.WarningBoxResult.okay:
				QuitImmediate();
			break;

			// On cancel the scroll menu takes input again and is shown at full opacity before the
			// box hides.
			case WarningBox.WarningBoxResult.cancel:
				scrollMenu.menuEnabled = true;
				scrollMenu._fullMenu.alpha = 1;
				_warningBox.Hide();
			break;
		}
	}

	System.Collections.IEnumerator RestartBox()
	{
		while(_warningBox.Result == WarningBox.WarningBoxResult.nonSet)
		{
			yield return null;
		}

		switch( _warningBox.Result )
		{
			case WarningBox.WarningBoxResult.okay:
				menuPanel.SetActive( false );				
				RestartImmediate();
			break;

			case WarningBox.WarningBoxResult.cancel:
				scrollMenu.menuEnabled = true;
				scrollMenu._fullMenu.alpha = 1;
				_warningBox.Hide();
			break;
		}
	}

	public void CharacterSelect()
	{
        Game.inst.QuitToCharacterSelect();
	}

    public void Resume()
    {
        menuPanel.SetActive(false);
        Game.isPlaying = true;
        Time.timeScale = currentTimeScale;
    }

    void Pause(int owner)
    {
        menuPanel.SetActive(true);
        if (!scrollMenu.menuEnabled)
            scrollMenu.Activate(null);
        
        // The header is tinted, worded and fonted for the pausing player; owner 0 is shown as
        // player 1.
        _headerPanel.transform.parent.GetComponent<Image>().color = Game.inst.players[owner].selectionColor;
        _headerPanel.text = string.Format(_pauseHeaderText[LanguageManager.language], owner + 1);
        _headerPanel.font = Game.inst.players[owner].fontAsset;

        currentOwner = owner;
        // Saving the old scale lets Resume return to slow motion or other non-1 speeds.
        currentTimeScale = Time.timeScale;
        Time.timeScale = 0.0f;
        Game.isPlaying = false;
    }

	void Update ()
	{
        if(!Game.isPlaying)
        {
            // isPlaying is also false outside pauses; the activeSelf check stops start from
            // resuming then.
            if(FrontEndInput.inst.GetStartButton(currentOwner) && menuPanel.activeSelf)
            {
                Resume();
            }
            return;
        }

		if(FrontEndInput.inst.GetAnyStartButton() && !Game.inst.isAttractMode)
        {   
            // The index comes from whichever start press was seen, and only an InGame player can
            // pause.
            int owner = FrontEndInput.inst.GetPlayerIndex();
            if(Game.inst.players[owner].InGame)
                Pause(owner);            
        }

	}
}
