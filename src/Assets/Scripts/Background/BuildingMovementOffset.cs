/*
 * Raises the object each frame at half the ground's speed while the game is playing and no
 * override is set; Reset returns it to its Awake position.
 */
using UnityEngine;

public class BuildingMovementOffset : MonoBehaviour {

	private float movementOffset;
	
	private Vector3 resetPosition;
	
	private void Awake () {
		resetPosition = transform.position;
	}
	
	public void Reset () {
		transform.position = resetPosition;	
	}

// Update is called once per frame
	void Update () {
		movementOffset = Ground.movementSpeed / 2.0f;
		if (Game.isPlaying && !Game.BuildingMovementOverride) {
			transform.position += new Vector3(0, movementOffset * Time.deltaTime);
		}

	}
}
