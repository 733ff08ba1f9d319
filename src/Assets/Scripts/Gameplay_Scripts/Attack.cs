using UnityEngine;

/****************************************
 * @description - Stores damage and force data for when an attack strikes somebody
 * 
 * **************************************/ 

public class Attack
{
	/// <summary>
	/// Built by the striker and handed to the struck object's Strike message.
	/// </summary>
	public Vector3 force;
	public float damage;
	public PlayerController attacker;

	public Attack(Vector3 f, float d, PlayerController pc)
	{
		force = f;
		damage = d;
		attacker = pc;
	}
	
}
