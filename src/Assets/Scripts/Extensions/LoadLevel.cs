/*
 * Loads the scene chosen in _levelToLoad unless a MenuOption on the same object is disabled.
 */
using UnityEngine;

public class LoadLevel : MonoBehaviour {
	public SceneNumbers.sceneNos _levelToLoad ;

	public void LoadSelectedLevel(){
		if (GetComponent<MenuOption>() != null && GetComponent<MenuOption>()._isEnabled == false)return;
		Application.LoadLevel((int)_levelToLoad);
	}
}
