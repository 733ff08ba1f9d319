// Stand-in for ClockStone Audio Toolkit (AudioController family): no sound; an AudioObject plays for its clip's length in scaled Time.time.
using System.Collections.Generic;
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
	public static T DoesInstanceExist() { return FindObjectOfType<T>(); }
}

public class AudioSubItem { public AudioClip Clip; }
public class AudioItem { public string Name; public AudioSubItem[] subItems; }

public class AudioObject {
	public delegate void AudioEventDelegate(AudioObject audioObject);
	public AudioEventDelegate completelyPlayedDelegate;
	public string audioID;
	public float startTime, endTime;
	public bool IsPlaying() { return Time.time < endTime; }
	public void Stop() { endTime = Time.time; completelyPlayedDelegate = null; }
}

public class PoolableReference<T> where T : class {
	T obj;
	public PoolableReference(T obj) { this.obj = obj; }
	public T Get() { return obj; }
}

public static class ObjectPoolController {
	/// <summary>
	/// This stub always makes a new copy, and Destroy always destroys it, unlike Audio Toolkit's
	/// ObjectPoolController, which reuses pooled instances of poolable prefabs.
	/// </summary>
	public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation) {
		return (GameObject)Object.Instantiate(prefab, position, rotation);
	}
	public static void Destroy(GameObject obj) { Object.Destroy(obj); }
}

public class AudioController : SingletonMonoBehaviour<AudioController> {
	// Stand-in: clip length of items the host did not configure (SetItemLength).
	public static float defaultLength = 0.5f;
	static readonly Dictionary<string, float> lengths = new Dictionary<string, float>(), volumes = new Dictionary<string, float>();
	static readonly List<AudioObject> playing = new List<AudioObject>();
	static AudioObject music;
	static Updater updater;

	class Updater : MonoBehaviour {
		void Update() {
			foreach (var a in playing.ToArray())
				if (!a.IsPlaying()) { playing.Remove(a); if (a.completelyPlayedDelegate != null) a.completelyPlayedDelegate(a); }
		}
	}

	public static void SetItemLength(string audioID, float seconds) { lengths[audioID] = seconds; }

	public static AudioItem GetAudioItem(string audioID) {
		float len;
		if (!lengths.TryGetValue(audioID, out len)) len = defaultLength;
		return new AudioItem { Name = audioID, subItems = new[] { new AudioSubItem { Clip = new AudioClip { name = audioID, length = len } } } };
	}

	// A new world (host cleared it) starts with nothing playing.
	static void Ensure() {
		if (updater != null) return;
		playing.Clear(); music = null;
		var go = new GameObject("AudioToolkit (stand-in)");
		DontDestroyOnLoad(go);
		updater = go.AddComponent<Updater>();
	}

	static AudioObject Begin(string audioID, float start, bool loop) {
		Ensure();
		var a = new AudioObject { audioID = audioID, startTime = start, endTime = loop ? float.PositiveInfinity : start + GetAudioItem(audioID).subItems[0].Clip.length };
		playing.Add(a);
		return a;
	}

	public static AudioObject Play(string audioID) { return Begin(audioID, Time.time, false); }
	/// <summary>
	/// worldPosition and parentObj are ignored here; Audio Toolkit plays the sound at that
	/// position, attached to the parent when one is given.
	/// </summary>
	public static AudioObject Play(string audioID, Vector3 worldPosition, Transform parentObj = null) { return Play(audioID); }
	public static AudioObject PlayAfter(string audioID, AudioObject playingAudio) {
		return Begin(audioID, Mathf.Max(Time.time, playingAudio.endTime), false);
	}

	public static AudioObject PlayMusic(string audioID) {
		StopMusic();
		return music = Begin(audioID, Time.time, true);
	}
	public static bool StopMusic() {
		if (music == null) return false;
		music.Stop(); playing.Remove(music); music = null;
		return true;
	}
	public static AudioObject GetCurrentMusic() { Ensure(); return music; }

	public static bool IsPlaying(string audioID) { Ensure(); return playing.Exists(a => a.audioID == audioID && a.IsPlaying()); }

	public static void SetCategoryVolume(string name, float volume) { volumes[name] = volume; }
	public static float GetCategoryVolume(string name) { float v; return volumes.TryGetValue(name, out v) ? v : 1f; }
}
