/*
 * On start, additively loads the audio controller scene alongside the current one.
 */
using UnityEngine;

public class LoadAudioController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Debug.Log ("Loading Audio Controller");
		Application.LoadLevelAdditive ((int)SceneNumbers.sceneNos.AudioController);
	}
}
