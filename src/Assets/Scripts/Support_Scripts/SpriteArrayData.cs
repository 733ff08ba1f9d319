/*
 * An empty serializable class that declares no fields.
 */
using UnityEngine;

[System.Serializable]
public class SpriteArrayData
{
}
