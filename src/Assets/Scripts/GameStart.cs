using UnityEngine;

public class GameStart : MonoBehaviour {

    void Awake()
    {
        // We have to do this awake call since it can be called after start from Game depending on execution order
        if(Game.inst != null)
        {
            FakeOnLevelLoaded(5);
            Game.inst.OnLevelWasLoaded(5);
        }
    }

    public delegate void OnLevelLoaded(int level);
    public static event OnLevelLoaded FakeOnLevelLoaded;
}
