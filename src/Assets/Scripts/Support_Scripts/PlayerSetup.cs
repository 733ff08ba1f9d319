/*
 * Per-player slot settings edited in the inspector and filled in by match code such as
 * AttractMode; HudInstance and GameCamera are hidden from the inspector.
 */
using UnityEngine;
using TMPro;

[System.Serializable]
public class PlayerSetup
{
    public bool InGame;
    public bool IsAI;
    public AILevel AILevel;
    public CharacterSetup characterRef;
    public ControlSetup controls;
    public Color selectionColor;
    public TextMeshProFont fontAsset;
    public Sprite hudBackground;
    public Sprite hudPlayerMarker;

    [HideInInspector] public HUDBehaviourSlim HudInstance;
    [HideInInspector] public CameraBase GameCamera;
}
