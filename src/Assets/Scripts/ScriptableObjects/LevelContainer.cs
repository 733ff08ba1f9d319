/*
 * Level data: each level sets a location, game mode, AI opponents, round count and building
 * height, and LevelContainer stores the list as an asset.
 */
using UnityEngine;

[System.Serializable]
public class AIData
{
	public Character character;
	public AILevel aiLevel;
}

[System.Serializable]
public class LevelData
{
	public Location location;
	public Game.GameMode gameMode;
	public AIData[] enemyData;
	public int numRounds = 3;
	public float buildingHeight = 250;
}

public class LevelContainer : ScriptableObject {
	public LevelData[] levels;
}
