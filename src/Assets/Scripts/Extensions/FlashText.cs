/*
 * Blinks every Text, TextMeshProUGUI, Image and InlineGraphic under the object by toggling their
 * enabled flags on a repeating timer started in Start. Hide stops the blinking and turns them all
 * off; Show lets the blinking resume.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class FlashText : MonoBehaviour {

	List<Behaviour> activeObjs = new List<Behaviour>();
	TextMeshProUGUI [] tmproTextObj;
	Text[] textObj;
	SpriteRenderer[] spriteObj;
	Image[] imageObj;
	InlineGraphic[] inlineObjs;
	public float flashDelay = 1;
	public float flashPeriod = 1;

	bool showText = true;

	/// <summary>
	/// Writes only to the first TextMeshProUGUI and the first Text found.
	/// </summary>
	public string text{
		set{
			if (tmproTextObj.Length > 0)tmproTextObj[0].text = value;
			if (textObj.Length > 0)textObj[0].text = value;
		}
	}
	void Awake () {
		textObj = GetComponentsInChildren<Text>();
		tmproTextObj = GetComponentsInChildren<TextMeshProUGUI>();
		imageObj = GetComponentsInChildren<Image>();
		inlineObjs = GetComponentsInChildren<InlineGraphic>();

		// Every object starts disabled, so nothing shows until the first Flash after flashDelay
		// seconds.
		foreach (Text i in textObj){
			activeObjs.Add(i);
			i.enabled = false;
		}
		foreach (TextMeshProUGUI i in tmproTextObj){
			activeObjs.Add(i);
			i.enabled = false;
		}
		foreach (Image i in imageObj){
			activeObjs.Add(i);
			i.enabled = false;
		}
		foreach (InlineGraphic i in inlineObjs){
			activeObjs.Add(i);
			i.enabled = false;
		}

		// With nothing to blink, the component removes itself.
		if (activeObjs.Count == 0){
			Debug.LogWarning("No text to flash, quitting");
			DestroyImmediate(this);
		}
	}

	void Flash(){
		if (showText){
			for (int i = 0 ; i < activeObjs.Count ; i++){
				activeObjs[i].enabled = (activeObjs[i].enabled) ? false : true;
			}
		}
	}

	public void Show(){
		showText = true;
	}
	/// <summary>
	/// Everything stays off after Hide; after Show, the next Flash toggles the objects back on.
	/// </summary>
	public void Hide(){
		showText = false;
		for (int i = 0 ; i < activeObjs.Count ; i++){
			activeObjs[i].enabled = false;
		}
	}
	void Start () {
		InvokeRepeating("Flash", flashDelay, flashPeriod);
	}

	
	protected virtual void Update () {
		
	}
}
