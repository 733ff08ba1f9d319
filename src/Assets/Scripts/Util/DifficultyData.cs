/*
 * A ScriptableObject asset holding AI tuning per AILevel; GetDifficulty returns the first set
 * whose level matches, or null when none does.
 */
using UnityEngine;

[System.Serializable]
public class DifficultyDataSet {
	public AILevel level;
	public float reactionTime;
	public float groundSlamChance;
	public float playerAttackChance;
	public float aiAttackChance;
	public float objectStrikeChance;
}

public class DifficultyData : ScriptableObject {

	public DifficultyDataSet[] difficultyLevels;
	
	public DifficultyDataSet GetDifficulty (AILevel level) {
		foreach (DifficultyDataSet dSet in difficultyLevels) {
			if (dSet.level == level) {
				return dSet;
			}
		}
		return null;
	}
	
}
