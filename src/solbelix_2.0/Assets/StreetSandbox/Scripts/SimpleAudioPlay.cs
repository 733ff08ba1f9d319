using UnityEngine;

public class SimpleAudioPlay : MonoBehaviour {
    public string audioClipName;
    public string musicName;

	public void Play ()
    {
        //play the audio clip
        AudioObject audioObject =  new PoolableReference<AudioObject>(AudioController.Play(audioClipName)).Get();
        // Music starts from the clip's completion delegate, not immediately.
        audioObject.completelyPlayedDelegate = PlayMusicOnComplete;
	}

    //when our audio object is completed, thanks the function above, we play the music
    void PlayMusicOnComplete(AudioObject audioObject)
    {
        AudioController.PlayMusic(musicName);
    }
}
