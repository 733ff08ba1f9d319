/*
 * Swaps the text to the white font while its x scale is above 1.05, and back to the normal font
 * otherwise.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class FightLogo : MonoBehaviour {
	public TextMeshProFont normalFont;
	public TextMeshProFont whiteFont;
	TextMeshProUGUI text;
	void Awake () {
		text = GetComponent<TextMeshProUGUI>();
	}

	void Update () {
		if (text.transform.localScale.x > 1.05f){
			text.font = whiteFont;
		}else{
			text.font = normalFont;
		}
	}
}
