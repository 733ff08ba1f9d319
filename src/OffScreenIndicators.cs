/*
 * Spawns one indicator prefab per player when the scene starts, and binds its OffScreenSprite
 * child to that player and to the CameraBase this component requires.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CameraBase))]
public class OffScreenIndicators : MonoBehaviour
{
    public GameObject indicatorPrefab;

    private CameraBase cam;
    private List<PlayerController> players;

    void Start()
    {
        cam = GetComponent<CameraBase>();
        players = Game.inst.GetAllPlayers();

        foreach (PlayerController pc in players)
        {
            GameObject go = Instantiate(indicatorPrefab);
            OffScreenSprite spr = go.GetComponentInChildren<OffScreenSprite>();
            spr.SetUp(pc, cam);
        }
    }
}
