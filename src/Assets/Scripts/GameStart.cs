using UnityEngine;

public class GameStart : MonoBehaviour {

    void Awake()
    {
        // We have to do this awake call since it can be called after start from Game depending on execution order
        if(Game.inst != null)
        {
            // The static event fires before Game builds the players, so its subscribers react
            // first.
            FakeOnLevelLoaded((int)SceneNumbers.sceneNos.InGame);
            Game.inst.OnLevelWasLoaded((int)SceneNumbers.sceneNos.InGame);
        }
    }

    public delegate void OnLevelLoaded(int level);
    public static event OnLevelLoaded FakeOnLevelLoaded;
}
