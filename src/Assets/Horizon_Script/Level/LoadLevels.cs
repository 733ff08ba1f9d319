/*
 * Loads a random in-game scene additively, then the InGame scene on top, and removes the
 * loading-screen objects once both are in.
 */
using UnityEngine;
using System.Collections;

public class LoadLevels : MonoBehaviour {
    public GameObject[] _loadingScreen;

	// Use this for initialization
	void Start ()
    {
        StartCoroutine("Load");
	}

    IEnumerator Load ()
    {
        AsyncOperation async = Application.LoadLevelAdditiveAsync(SceneNumbers.inGameStart + Random.Range(0, SceneNumbers.inGameLength));
        // Activation is held back, so the load stalls at 0.9 progress; the loop then allows
        // activation so that isDone can become true.
        async.allowSceneActivation = false;
        while (!async.isDone)
        {
            if (async.progress >= 0.9f && !async.allowSceneActivation)
            {
                async.allowSceneActivation = true;
            }
            yield return null;
        }
        yield return async;
        Application.LoadLevelAdditive((int)SceneNumbers.sceneNos.InGame);
        foreach (GameObject g in _loadingScreen)
        {
            Destroy(g);
        }
    }
}
