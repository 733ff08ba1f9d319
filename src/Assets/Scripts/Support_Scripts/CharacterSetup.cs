/*
 * Serializable per-character data: name, colour, portrait and HUD sprites, home location, animator
 * override, selection sort layer and alternate costume sprite sets.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CharacterSetup
{
    public string name;
    public Color playerColor;
    public Sprite characterPortrait;
    public Sprite characterFull;
    public Sprite characterOSI;
    public Sprite characterName;
    public Sprite characterHUDPortrait;
    public Sprite[] characterAltPortraits;
    public Location homeCity;

    public AnimatorOverrideController animController;
    public int selectionScreenSortLayer;
    public SpriteArrayData[] AltCostumes;
}
