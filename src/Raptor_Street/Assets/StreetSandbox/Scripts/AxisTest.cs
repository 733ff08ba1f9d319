using UnityEngine;

public class AxisTest : MonoBehaviour
{
    public RectTransform axisMarker;
    public int playerIndex; //defaults to the first player

    PlayerController player;


    // Use this for initialization
    void Start()
    {
        // Picks the first player whose playerIndex matches. If none matches, player stays null.
        foreach (PlayerController controller in Game.inst.GetAllPlayers())
        {
            if (controller.playerIndex == playerIndex)
            {
                player = controller;
                break;
            }
        }

        enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        axisMarker.anchoredPosition = 100 * new Vector2(player.xAxis, 0);
    }
}
