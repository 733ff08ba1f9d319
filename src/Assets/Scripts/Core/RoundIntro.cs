/*
 * Runs the round announcements. DoIntro fades in an outline title, has TextFlyIn animate the main
 * title and, when it flies out, flashes the fight word, then resets. The link to TextFlyIn goes
 * through static events that these handlers add and remove; FlashCompleteEvent fires once when a
 * flash ends and is then cleared. DoOutro slides the winner's name and portrait in from a side
 * chosen by player index before flashing a win or victory word, and DoDrawOutro flashes the tie
 * word. audioLength, taken from the announcer clip, sets the pace of the fade and the fly-in.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;

public class RoundIntro : MonoBehaviour {

	public GameObject outroPanel;
	public TextMeshProUGUI roundOutline;
	public TextMeshProUGUI roundMain;

	public TextMeshProUGUI fightMain;
	public TextMeshProFont fightFont;
	public TextMeshProFont whiteFont;

	public TextMeshProUGUI outroText;
	public RectTransform outroPlayerImage;
	
	public ScrollMenu _endGameSingle;
	public ScrollMenu _endGameMulti;


	private float audioLength;
	private RectTransform outroRect;
	private Vector2 originalOutroPosition;
	private Vector2 outroImagePosition;

	[Header("Localisation")]	
	public string[] _suddenDeathText;	
	public string[] _finalRoundText;
	public string[] _fightText;
	public string[] _winText;
	public string[] _tieText;
	public string[] _victoryText;
	public string[] _roundText;
	public string[] _playerText;
	
	public float startingLogoScale = 1.2f;
	float logoScale = 1.2f;

	public delegate void CompleteDelegate();
	/// <summary>
	/// Raised once after FlashFight's last toggle and then emptied, so handlers apply to one flash
	/// only.
	/// </summary>
	public event CompleteDelegate FlashCompleteEvent;

	public void ResetFlashDelegate()
	{
		FlashCompleteEvent = null;
	}

	public void Reset()
    {
		roundOutline.color = new Color(roundOutline.color.r, roundOutline.color.g, roundOutline.color.b, 0);
		fightMain.enabled = false;
		roundMain.enabled = false;
		outroRect.anchoredPosition = originalOutroPosition;
		outroPlayerImage.anchoredPosition = outroImagePosition;

		roundMain.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		// Unhooks itself so that a direct call leaves no pending reset from DoIntro.
		FlashCompleteEvent -= Reset;
	}

	public void HideFight()
	{
		fightMain.enabled = false;
	}

	void Awake()
	{		
		outroRect = outroText.GetComponent<RectTransform>();
		originalOutroPosition = outroRect.anchoredPosition;
		outroImagePosition = outroPlayerImage.anchoredPosition;
	}

	// Use this for initialization
	void  Start () 
	{
		Reset();		
	}

	void ToggleLogo(TextMeshProUGUI textMesh)
	{
		// Each call swaps fonts, and each white frame shrinks the scale by 0.05; starting on
		// fightFont, ten toggles show white at 1.2, 1.15, 1.1, 1.05 and 1.0, and end back on
		// fightFont.
		if(textMesh.font == fightFont)
		{
			textMesh.font = whiteFont;
			textMesh.transform.localScale = new Vector3(logoScale, logoScale, 1);
			logoScale -= 0.05f; 
		}
		else
		{
			textMesh.font = fightFont;
			textMesh.transform.localScale = Vector3.one;
		}
	}

	void HideOutLine()
	{
		roundOutline.color = new Color(roundOutline.color.r, roundOutline.color.g, roundOutline.color.b, 0);
		TextFlyIn.InitialFlyInComplete -= HideOutLine;
	}

	void FlyOutComplete()
	{
		fightMain.text = _fightText[LanguageManager.language];
		AudioController.Play("vo_an_fight");
		Flash();
		TextFlyIn.FlyOutComplete -= FlyOutComplete;
	}

	void Flash()
	{
		fightMain.enabled = true;
		fightMain.SendMessage("Msg_SetCurve");
		logoScale = startingLogoScale;
		// Ten toggles 0.033 s apart last about a third of a second; WaitForSeconds uses scaled
		// time.
		StartCoroutine(FlashFight(10));
	}

	IEnumerator FlashFight(int count)
	{
		while(count > 0)
		{
			ToggleLogo(fightMain);
			count--;
			yield return new WaitForSeconds(0.033f);				 
		}
		
		if(FlashCompleteEvent != null)
		{
			FlashCompleteEvent();
			FlashCompleteEvent = null;
		}
	}

	void DoFlyIn()
	{
		roundMain.enabled = true;
		// SendMessage reaches TextFlyIn.Msg_StartFlyIn on the roundMain object, passing
		// audioLength as the total fly-in time.
		roundMain.SendMessage("Msg_StartFlyIn", audioLength);
	}

	public void DoSuddenDeath()
	{
		roundOutline.text = roundMain.text = _suddenDeathText[LanguageManager.language];
		
		AudioController.Play("vo_an_suddendeath");

		// Only HideOutLine is hooked, so no fight flash follows; audioLength keeps the value from
		// the last intro.
		TextFlyIn.InitialFlyInComplete += HideOutLine;

		Sequence s = DOTween.Sequence();		
		s.Append(DOTween.ToAlpha(()=>roundOutline.color, x=>roundOutline.color = x, 1.0f, audioLength/2));
		s.AppendCallback(DoFlyIn);
	}

	public void DoIntro(int roundNo, bool isFinalRound)
	{		
		outroPanel.SetActive(false);

		Sequence s = DOTween.Sequence();
		float beatSeconds = Time.fixedDeltaTime;

		string sfx;
		if(isFinalRound)
		{
			roundOutline.text = roundMain.text = _finalRoundText[LanguageManager.language];
			sfx = "vo_an_finalround";
		}
		else
		{
			roundOutline.text = roundMain.text = string.Format(_roundText[LanguageManager.language], roundNo);
			// Clip names follow the round number: round 3 plays vo_an_round_3.
			sfx = "vo_an_round_"+roundNo.ToString();
		}

		// From round 9 on, unless it is the final round, no clip plays and audioLength keeps its
		// previous value.
		if(roundNo<9 || isFinalRound)
		{
			// Half the clip length: a 2 s clip gives audioLength 1, so the outline fades in over
			// 0.5 s and the fly-in gets 1 s.
			audioLength = AudioController.GetAudioItem(sfx).subItems[0].Clip.length * 0.5f;
			AudioController.Play(sfx);			
		}

		TextFlyIn.InitialFlyInComplete += HideOutLine;
		TextFlyIn.FlyOutComplete += FlyOutComplete;
		// Reset is queued to run once the fight flash ends.
		FlashCompleteEvent += Reset;

		s.Append(DOTween.ToAlpha(()=>roundOutline.color, x=>roundOutline.color = x, 1.0f, audioLength/2));   
		s.AppendCallback(DoFlyIn);   
	}

	public void DoDrawOutro()
	{	
		outroPanel.SetActive(true);
		AudioController.Play("menu_changescreen");
		fightMain.text = _tieText[LanguageManager.language];
		Flash();

	}

	public void DoOutro(PlayerController winner, bool isKO, bool isOverallVictory)
	{
		StartCoroutine(DoOutroCoroutine(winner, isKO, isOverallVictory));			
	}

	public IEnumerator DoOutroCoroutine(PlayerController winner, bool isKO, bool isOverallVictory)
	{
		outroPanel.SetActive(true);
		
		UnityEngine.UI.Image playerImage = outroPlayerImage.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>();
		string sfx;
		string localisedName;
		if(Game.inst.isSinglePlayer || Game.inst.isAttractMode)
		{
			// Single player and attract mode announce the character; otherwise the player number
			// is announced, with the sound name built from language 0 so that it is the same in
			// every language.
			sfx = localisedName = winner.playerSetup.characterRef.name;
			playerImage.sprite = winner.playerSetup.characterRef.characterFull;
		}
		else
		{
			sfx = string.Format(_playerText[0], winner.playerIndex+1);
			localisedName = string.Format(_playerText[LanguageManager.language], winner.playerIndex+1);
			playerImage.sprite = winner.playerSetup.characterRef.characterAltPortraits[winner.playerIndex];
		}				
		outroText.text = localisedName.ToUpper();		
		AudioController.Play("vo_an_"+sfx.ToLower());
		
		// Moves the name to the mirror of its start position over 1.2 s.
		Tween t = outroText.GetComponent<RectTransform>().DOAnchorPos(-originalOutroPosition, 1.2f).SetEase(Ease.Linear);
		int inOutVal;
		// Odd player indices come from the mirrored side: index 1 gives -1, which flips the image
		// position, the image scale and both end-game menu offsets.
		if(winner.playerIndex % 2 == 1)
		{
			inOutVal = -1;
		}
		else
		{
			inOutVal = 1;
		}
		outroPlayerImage.GetComponent<UnityEngine.UI.Image>().color = winner.playerSetup.selectionColor;
		outroPlayerImage.anchoredPosition = new Vector2(inOutVal*outroImagePosition.x, outroImagePosition.y);		
		outroPlayerImage.localScale = new Vector3(inOutVal, 1, 1);
		// Index 0 ends at x -480 and index 1 at x 480.
		outroPlayerImage.DOAnchorPos(new Vector2(-inOutVal*480, 0), 0.5f);

		_endGameMulti._fullMenu.GetComponent<RectTransform>().anchoredPosition = new Vector3(inOutVal * 240, 0);
		_endGameSingle._fullMenu.GetComponent<RectTransform>().anchoredPosition = new Vector3(inOutVal * 240, 0);

		// Waits until the name tween has run 0.8 s of its 1.2 s before announcing.
		yield return t.WaitForPosition(0.8f);

		if(!isOverallVictory)
		{
			AudioController.Play("vo_an_wins");
			fightMain.text = _winText[LanguageManager.language];
		}			
		else
		{
			AudioController.Play("vo_an_victorious");
			fightMain.text = _victoryText[LanguageManager.language];
		}
		
		Flash();
	}    
}
