using UnityEngine;
using System.Collections;

public class MusicPlayer : MonoBehaviour {	
	
	// Use this for initialization
	void Start () {
		GameStart.FakeOnLevelLoaded += OnLevelWasLoaded;
	}

    private void OnLevelWasLoaded(int level)
    {
        Debug.Log("Music Player Reporting In for level " + level);
        if (Game.inst==null) return;
        // Video mode silences music in every scene.
        if (Game.inst.videoMode)
        {
            AudioController.StopMusic();
        } else if (level == (int)SceneNumbers.sceneNos.CharacterSelect || level == (int)SceneNumbers.sceneNos.CharacterSelectSingle)
        {
            AudioController.PlayMusic("Character Select Music");
        }
        else if (level >= SceneNumbers.inGameStart && level < (SceneNumbers.inGameStart + SceneNumbers.inGameLength))
        {
            Debug.Log("Playing in-game music");
            // Track ids count from zero at the first in-game scene: scene inGameStart + 2 plays
            // Music_2.
            var musicID = "Music_" + (level - SceneNumbers.inGameStart);
            //wait until an audio listener exists before starting the music
            StartCoroutine(PlayMusicWhenReady(musicID));
        }// else We don't have music for certain screens, so just use what was left off previously
    }

    IEnumerator PlayMusicWhenReady(string musicID)
    {
        // Polls once per frame until any AudioListener exists.
        while (FindObjectOfType<AudioListener>() == null)
        {
            yield return null;
        }
        AudioController.PlayMusic(musicID);
    }

}
