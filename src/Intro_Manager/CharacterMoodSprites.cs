/*
 * Serializable set of four expression sprites for one character, edited in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class CharacterMoodSprites
{
    public Sprite neutral;
    public Sprite happy;
    public Sprite shocked;
    public Sprite angry;

    public CharacterMoodSprites()
    {

    }
}
