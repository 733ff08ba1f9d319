/*
 * Maps scene names to build index numbers, and derives the in-game level range and the first outro
 * index from them.
 */
using UnityEngine;

public class SceneNumbers
{
    public enum sceneNos
    {
        GSSplash        = 0,
        SSSplash        = 1,
        CharacterSelect = 2,
        AudioController = 3,

        CharacterSelectSingle = 4,
        InGame          = 5,
        USA             = 6,
        Japan           = 7,
        UK              = 8,
        France          = 9,
        Outro           = 10,

        LevelSelect     = 11,
        LoadingScreen   = 13,
        GameController  = 14,

        OutroPhileas    = 15,
        OutroSolene     = 16,
        OutroJessica    = 17,
        OutroKichirou   = 18,
        Credits         = 19

    }

    public static int inGameStart   = (int) sceneNos.USA;
    /// <summary>
    /// Outro 10 minus USA 6 gives 4, which covers the USA, Japan, UK and France entries that start
    /// at inGameStart.
    /// </summary>
    public static int inGameLength  = (int) sceneNos.Outro - (int) sceneNos.USA;

    public static int outroStart    = (int) sceneNos.OutroPhileas;
   
}
