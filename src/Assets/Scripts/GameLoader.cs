/*
 * Starts an async additive load of the GameController scene; AsyncLoaded stays false until Load
 * has run and finished.
 */
using UnityEngine;

public class GameLoader : MonoBehaviour
{
    AsyncOperation async;
    public static GameLoader inst;

    public bool AsyncLoaded() { return async != null ? async.isDone : false; }

    void Awake()
    {
        inst = this;
    }

    public void Load()
    {
        async = Application.LoadLevelAdditiveAsync((int)SceneNumbers.sceneNos.GameController);
    }
}
