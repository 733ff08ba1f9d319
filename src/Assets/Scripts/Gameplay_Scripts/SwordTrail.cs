/*
 * Tints the sprite on this object to the given colour.
 */
using UnityEngine;

public class SwordTrail : MonoBehaviour {

	public void SetColour(Color colour) {
		GetComponent<SpriteRenderer>().color = colour;
	}
}
