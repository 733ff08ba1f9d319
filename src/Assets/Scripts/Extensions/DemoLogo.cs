/*
 * Shows the logo only in attract mode and destroys itself and the press-start object otherwise;
 * any jump or start press quits to the menu.
 */
using UnityEngine;

public class DemoLogo : MonoBehaviour {
	public GameObject pressStart;

	RectTransform rect;
	public float altHeight = 214;
	void Start () {
		if (!Game.inst.isAttractMode){
			Destroy(pressStart);
			Destroy(gameObject);
			return;
		}
		rect = GetComponent<RectTransform>();
		// With a fourth player in the game, the logo moves to altHeight.
		if (Game.inst.players[3].InGame){
			rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, altHeight);
		}
	}

	void EndAttractMode(){
		Game.inst.QuitToMenu();
	}
	void Update () {
		if (FrontEndInput.inst.GetAnyJumpButton() || FrontEndInput.inst.GetAnyStartButton()){
			EndAttractMode();
		}
	}
}
