/*
 * Holds per-scene start positions and blur settings. The first instance becomes the static inst,
 * and GetStartPos maps a player to a start slot by turn order when one is set.
 */
using UnityEngine;
using System;

[Serializable]
public class CameraSettings
{
    public enum BlurType
    {
        StandardGauss,
        SgxGauss,
    }

    [Range(0f, 2f)]
    public int downsample = 1;

    [Range(0f, 10f)]
    public float blurSize = 3f;

    [Range(1, 4)]
    public int blurIterations = 2;
}

public class LevelStats : MonoBehaviour {
    public static LevelStats inst;

    public Vector2[] _startPositions;
    public CameraSettings[] blurSettings;

    void Awake ()
    {
        if (inst == null)
        {
            inst = this;
        }
    }

    public Vector2 GetStartPos(int playerIndex)
    {
        // With an order, the slot is the player's position in it: order [2,0,1] puts player 0 at
        // slot 1. Every player must appear in the order.
        if (Game.inst.currentGame.playerOrder.Count > 0)
        {
            return _startPositions[Game.inst.currentGame.playerOrder.IndexOf(playerIndex)];
        }
        return _startPositions[playerIndex];
    }
}
