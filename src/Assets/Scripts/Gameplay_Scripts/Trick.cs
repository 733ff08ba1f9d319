/*
 * Serializable definition of a trick with its thresholds and score, plus runtime fields for start
 * position, start time, count, active flag and platform.
 */
using UnityEngine;
using System;

/****************************************
 * @description - Stores trick definition data
 * 
 * **************************************/ 

[Serializable]
public class Trick
{
	public enum TrickType {instant, value};

	public string name;
	public string displayName;
	public string[] localisedName;
	public float angleThreshold;
	public float threshold;
	public float timeThreshold;
	public int score;
	
	[HideInInspector]
	public Vector3 startPos;

	[HideInInspector]
	public float startTime;
	public int currentCount;
	public TrickType trickType;
	public bool isActive;
	public Platform plat;
}
