/*
 * Runs a match round by round inside the InGame scene. Start either plays the intro or goes
 * straight to StartRound, which shows the HUDs, counts the round and hooks IntroComplete onto the
 * round intro's flash event so play begins when it fires. Update watches the players until one is
 * winning, one is left or none are; ShowWinPanel or ShowDrawPanel then stops play and hooks
 * OutroComplete. After that, a jump press, or a 2 second timer in attract mode, calls
 * RestartRound, which starts the next round or ends the match once a player reaches NumRounds
 * wins.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
public class GameProgress : MonoBehaviour
{
    public RoundIntro roundIntroController;

    [HideInInspector] public int[] wins;

    /// <summary>
    /// roundComplete stops the win checks in Update, outroComplete gates the restart input, and
    /// restarting keeps a restart from firing twice.
    /// </summary>
    bool roundComplete = false;
    bool gameComplete = false;
	bool outroComplete = false;

	bool restarting = false;
    int currentRound;
    IntroManager introManager;
    Tween flyTween;

    [HideInInspector] public bool isSuddenDeath;

    [HideInInspector] public List<int> playerOrder = new List<int>(); // Will end up in order of ranked loser first

    AudioObject ao_Announcer;

	void Start()
    {
		// Moved this to start to ensure HUIs have had a moment to allocate and possibly use wins information from [awake]
			introManager = FindObjectOfType<IntroManager>();
            
            // The intro only runs outside debug, attract and video modes, and in multiplayer only
            // when multiPlayerChat is 1; otherwise the IntroManager is destroyed and the round
            // starts at once.
            if (introManager != null && Game.gameMode != Game.GameMode.debug && !Game.inst.isAttractMode && !Game.inst.videoMode)
            {
				if (Game.inst.isSinglePlayer || SaveLoad.inst.settings.multiPlayerChat == 1)
				{
					// HUDs stay hidden during the intro; StartRound shows them again.
					foreach (GameObject hud in GameObject.FindGameObjectsWithTag("InGameHUD"))
					{
						hud.GetComponent<Canvas>().enabled = false;
					}
					
					introManager.StartIntro();
				}
				else
				{
					Destroy(introManager.gameObject);
					StartRound();
                }
			}
            else
            {
                if (introManager != null)
                    Destroy(introManager.gameObject);
                StartRound();
            }
    }

    /// <summary>
    /// Each handler unhooks itself after firing once, so a flash only triggers the step it was
    /// hooked for.
    /// </summary>
    void IntroComplete()
    {
        Game.isPlaying = true;
        roundIntroController.FlashCompleteEvent -= IntroComplete;
    }

    void OutroComplete()
    {
        outroComplete = true;
        roundIntroController.FlashCompleteEvent -= OutroComplete;
    }

    public void StartSuddenDeath()
    {
        roundIntroController.DoSuddenDeath();
        FindObjectOfType<PlayerCamera>().ForceRespawn();
        isSuddenDeath = true;
    }

    public void StartRound()
    {
        foreach (GameObject hud in GameObject.FindGameObjectsWithTag("InGameHUD"))
        {
            hud.GetComponent<Canvas>().enabled = true;
        }

        // currentRound begins at 0, so the first call passes round 1 to DoIntro.
        currentRound++;
        
        roundComplete = false;
        isSuddenDeath = false;
		restarting = false;

		// Total wins so far
		int winCount = 0;
		foreach (PlayerController p in Game.inst.GetAllPlayers()) 
		{
			p.PlayIntroAnim ();
			winCount += p.numWins;
        }

        roundIntroController.FlashCompleteEvent += IntroComplete;

        // No one reaches NumRounds wins without ending the match, so total wins equal players ×
        // (NumRounds - 1) only when everyone is one win short. Example: two players and three
        // rounds give 2 + 2 = 4 = 2 × 2, so DoIntro gets true.
        if (winCount == Game.inst.GetAllPlayers().Count * (Game.inst.NumRounds - 1))
        {
            roundIntroController.DoIntro(currentRound, true);
        }
        else
        {
            roundIntroController.DoIntro(currentRound, false);
        }
    }
    
    void RestartRound()
    {
        if(gameComplete)
        {
            if(Game.inst.isAttractMode)
            {
                Game.inst.QuitToMenu();
            }
            else
            {
                if (Game.inst.isSinglePlayer)
                {
                    // winner is only set when the match ends, which is the only case in which this
                    // branch runs.
                    if(winner.playerIndex == Game.inst.singlePlayerIndex)
                    {
                        SaveLoad.inst.SinglePlayerProgress++;
                        // Example: with 5 levels, winning at progress 4 makes it 5, which ends the
                        // run and plays the outro of the chosen character.
                        if(SaveLoad.inst.SinglePlayerProgress == SinglePlayerProgress.inst.currentLevelData.levels.Length)
                        {
                            SaveLoad.inst.SinglePlayerProgress = -1;
                            SaveLoad.inst.Save();
                            Game.inst.LoadOutro(SaveLoad.inst.SinglePlayerCharacterIndex);
                        }
                        else
                        {
                            SaveLoad.inst.Save();
                            Game.inst.QuitToMenu();
                        }
                    }
                    else
                    {

                        roundIntroController.HideFight();
                        roundIntroController._endGameSingle._fullMenu.gameObject.SetActive(true);
                        roundIntroController._endGameSingle.Activate(null);
                    }
                }
                else
                {
                    roundIntroController.HideFight();
                    roundIntroController._endGameMulti._fullMenu.gameObject.SetActive(true);
                    roundIntroController._endGameMulti.Activate(null);
                }
            }
        }
        else
        {
            // Mid-match: reset the intro, the manager (players, HUDs, floor, buildings, camera)
            // and the ranking, then begin the next round.
            roundIntroController.Reset();
            Game.inst.Reset();
            playerOrder.Clear();
            StartRound();
        }
    }

    void Update()
    {
        if (roundComplete)
        {
            if (outroComplete)
            {
                // Wait for jump or A button
                if (FrontEndInput.inst.GetAnyJumpButton() && !restarting)
                {
                    // restarting makes the press count once; CancelInvoke drops a pending
                    // attract-mode restart so RestartRound does not run a second time.
                    restarting = true;
                    CancelInvoke("RestartRound");
                    RestartRound();
                }
                if (Game.inst.isAttractMode && !restarting)
                {
                    restarting = true;
                    // Attract mode moves on by itself after 2 seconds.
                    Invoke("RestartRound", 2f);
                }
            }

            return;
        }

        if (Game.gameMode != Game.GameMode.debug)
        {
            // If only one player left, they win
            int playersAlive = 0;
            PlayerController lastPlayer = null;
            // Walks the list from the end; the first player found winning ends the check at once
            // with roofWin true, before the rest are counted.
            for (int x = Game.inst.GetAllPlayers().Count; x > 0 ; x--)
            {
                if (!Game.inst.GetAllPlayers()[x-1].IsDead()) // if player is alive
                {
                    playersAlive++;
                    lastPlayer = Game.inst.GetAllPlayers()[x-1];
                }

                // If a player is winning here
                if (Game.inst.GetAllPlayers()[x-1].IsWinning())
                {
                    lastPlayer = Game.inst.GetAllPlayers()[x-1];
                    ShowWinPanel(lastPlayer, true);
                    return;
                }
            }

            // If only one player remaining, they win
            if (playersAlive == 1)
            {
                // One survivor wins; returning here, plus roundComplete on later frames, makes
                // ShowWinPanel run once per round.
                ShowWinPanel(lastPlayer, false);
                return;
            }

            // If no players alive, round is drawn
            if (playersAlive == 0 && Game.inst.GetAllPlayers().Count > 0)
            {
                ShowDrawPanel();
                return;
            }
        }

		switch (Game.gameMode)
		{
			case Game.GameMode.race:
				break;
		}
    }

    void EndZoom()
    {
        Game.isPlaying = false;
    }

    PlayerController winner;

    public void ShowDrawPanel()
    {
        Game.isPlaying = false;

        foreach (PlayerController p in Game.inst.GetAllPlayers())
        {
            p.PlayRoundOutro();
        }

        outroComplete = false;
        roundComplete = true;


        // Restart input is accepted only after the draw outro's flash completes.
        roundIntroController.FlashCompleteEvent += OutroComplete;

        roundIntroController.DoDrawOutro();
    }

    public void ShowWinPanel(PlayerController p, bool roofWin)
    {
        int humanCount = 0;
        foreach (PlayerController c in Game.inst.GetAllPlayers())
        {
            c.PlayRoundOutro();

            // Surviving players other than the winner are added in list order, then the winner
            // last.
            if (!c.IsDead() && c != p)
            {
                playerOrder.Add(c.playerIndex);
            }

            if (!c.playerSetup.IsAI)
            {
                humanCount++;
            }
        }

        // Last player always last
        playerOrder.Add(p.playerIndex);
        // The marker gets the win count before it goes up, so a first win passes 0.
        p.playerSetup.HudInstance.AddWinMarker(p.numWins);
        p.numWins++;

        // Stop racing/all gameplay - loser is already flying away and will stop soon!
        Game.isPlaying = false;

        roundIntroController.FlashCompleteEvent += OutroComplete;

        // Reaching NumRounds wins ends the match and records the winner for RestartRound. Example:
        // with NumRounds 3, a player on 2 wins who takes this round reaches 3.
        if (p.numWins >= Game.inst.NumRounds)
        {
            // Trophy Vars
            winner = p;
            TrophyManager.AwardTrophy(TrophyManager.Trophy.FirstMatchWin, p.playerIndex);

            // humanCount covers every active player, so this needs four non-AI players in the
            // match.
            if (humanCount == 4)
            {
                TrophyManager.AwardTrophy(TrophyManager.Trophy.FourPlayerGame, p.playerIndex);
            }

            outroComplete = false;
            roundComplete = true;
            gameComplete = true;
            roundIntroController.DoOutro(p, false, true);
        }
        else
        {
            outroComplete = false;
            roundComplete = true;
            roundIntroController.DoOutro(p, false, false);
        }

        if (roofWin)
        {
            TrophyManager.AwardTrophy(TrophyManager.Trophy.RoofWin, p.playerIndex);
        }
        TrophyManager.AwardTrophy(TrophyManager.Trophy.WinFirstRound, p.playerIndex);

        // For health healing mode:
        //If the player wins without losing any health
        if (p.healthMan.Health() == p.healthMan.startingHealth)
        {
            TrophyManager.AwardTrophy(TrophyManager.Trophy.NoHealthLoss, p.playerIndex);
        }


        CameraBase[] cams = FindObjectsOfType<CameraBase>();
        foreach (CameraBase c in cams)
        {
            // Every camera zooms toward this object's transform.
            c.DoZoom(true, transform);
        }
    }
    
}
