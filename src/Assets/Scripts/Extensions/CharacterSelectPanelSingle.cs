/*
 * Single-player panel that recenters the map on the browsed character's home city. On selection it
 * resets saved progress, stores the character and opens the next stage after the flash fade.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CharacterSelectPanelSingle : CharacterSelectPanelData {
	public SinglePlayerMap map;
	int currentCharacter;


	public override void SwapCharacter(int c){
		Vector2 pos = new Vector2();
		map.CenterOnLocation((int)Game.inst.characters[c].homeCity, null, out pos );
		currentCharacter = c;
		base.SwapCharacter(c);
	}

	void FadeCallBack(){
		SinglePlayerProgress.inst.ShowNextStage();
	}

	/// <summary>
	/// Saves currentCharacter, the last character swapped in, rather than charIndex.
	/// </summary>
	public override void Select(int charIndex){
		SaveLoad.inst.SinglePlayerProgress = 0;
		SaveLoad.inst.SinglePlayerCharacterIndex = currentCharacter;
		flashAmount = 1;
		StartFade(FadeCallBack);
	}
}
