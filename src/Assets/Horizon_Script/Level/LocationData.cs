/*
 * Asset listing the per-level display data that the level select reads, with building names held
 * one per language.
 */
using UnityEngine;
using System;

public class LocationData : ScriptableObject
{
    [Serializable]
    public class LocationInfo
    {
        public string name;
        public string[] buildingName;
        public Sprite selectionImage;
        public Sprite previewImageBackground;
        public Sprite previewImageBuilding;
    }

    public LocationInfo[] levels;
}
