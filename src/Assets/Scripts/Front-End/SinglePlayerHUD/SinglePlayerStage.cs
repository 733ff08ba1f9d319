/*
 * Shows the next single-player stage on the map and starts it. ShowStage clears the marker, snaps
 * the map to the previous level's location when past the first level, then pans to the current
 * one. When the pan ends, CallBack expands the marker and lists the upcoming opponents. A jump
 * press by the single player saves and loads the level.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class SinglePlayerStage : MonoBehaviour {
    public Marker _marker;
    public SinglePlayerMap _map;
    public NextBox _nextBox;

    private NextBox nextBox;

    public static SinglePlayerStage inst;

    private Vector2 markerPos;

    private Sprite[] sprites;

    void Awake() {
        if(inst == null) {
            inst = this;
        }
    }

    void CallBack() {
        _marker.PlaceAndExpand(markerPos);
        //shoow the next characters
        _nextBox.ShowCharacters(SinglePlayerProgress.inst.GetEnemySprites());
    }

    public void ShowStage() {
        _marker.Clear();

        if (SaveLoad.inst.SinglePlayerProgress != 0) {
            // The snap makes the pan start from the previous level's location.
            _map.JumpToPosition((int)SinglePlayerProgress.inst.currentLevelData.levels[SaveLoad.inst.SinglePlayerProgress-1].location);
        }
        _map.CenterOnLocation((int)SinglePlayerProgress.inst.CurrentLevelData().location, CallBack, out markerPos);

    }

    void Update() {
        if(SinglePlayerProgress.inst.characterSelect && FrontEndInput.inst.GetJumpButton(Game.inst.singlePlayerIndex) ) {
            SaveLoad.inst.Save();
            Game.inst.LoadGameSingle(Game.inst.singlePlayerIndex, SinglePlayerProgress.inst.CurrentLevelData());
        }
    }
}
