/*
 * The ground moves upward by moveSpeed each physics step while the game is playing, and is held
 * still otherwise. Its height, collider edges and speed are copied into static fields that other
 * classes read without a reference. Reset returns it to its start position.
 */
using UnityEngine;

public class Ground : MonoBehaviour {
	public Vector3 moveSpeed = new Vector3(0,10,0);
	public float bounceHeightOffset;
	
	/// <summary>
	/// Static, so the last Ground to run Awake sets the values every caller sees.
	/// </summary>
	private static float height;
	private static float bounceHeight;
	private static float xExtents;
	public static float basePos;
	public static float topPos;
	
	public static float movementSpeed;
	private Vector3 startPos;
	
	Rigidbody2D body;
	BoxCollider2D coll;

	public static Ground inst;
	
	private void Awake () {
		height = 0;
		movementSpeed = moveSpeed.y;
		bounceHeight = bounceHeightOffset;
		body = GetComponent<Rigidbody2D>();
		coll = GetComponent<BoxCollider2D>();
		basePos = coll.bounds.min.y;
		topPos = coll.bounds.max.y;
		xExtents = coll.bounds.extents.x;
		// Widened to 200 after xExtents was read, so XExtents reports the collider's original
		// half-width.
		coll.size = new Vector2(200, coll.size.y);
		startPos = transform.position;
	}
	
	private void Start () {
		AudioController.Play ("BuildingFall", transform.position, null);
	}
	
	public void Reset () {
		height = 0;
		transform.position = startPos;
		basePos = coll.bounds.min.y;
		topPos = coll.bounds.max.y;
	}
	
	public static float Height() {
		return height;
	}
	
	public static float BounceHeight() {
		return height + bounceHeight;
	}
	
	public static float XExtents() {
		return xExtents;
	}
	
	/// <summary>
	/// The horizontal shift of the tilted building at a given height. For example, an angle of 5°
	/// at yHeight 100 gives sin(−5°)·100 ≈ −8.7.
	/// </summary>
	public static float XOffset (float yHeight) {
		return Mathf.Sin(-BuildingGenerator.buildingAngle * Mathf.Deg2Rad) * yHeight;
	}
	
	void FixedUpdate () {
		// Refreshed every physics step because the collider moves with the body.
		basePos = coll.bounds.min.y;
		topPos = coll.bounds.max.y;
		
		height = transform.position.y;
		if (!Game.isPlaying) {
			body.velocity = Vector3.zero;
		} else {
			body.MovePosition (transform.position + moveSpeed * Time.fixedDeltaTime);
		}
	}
}
