/*
 * Plays the fire animation from a random point and turns the object's up axis back toward where it
 * was last frame.
 */
using UnityEngine;

public class FireEffect : MonoBehaviour {
	Vector2 _lastPos;
	Animator _anim;
	void Awake () {
		// Seeding one unit above makes the first frame face straight up.
		_lastPos = (Vector2)transform.position + new Vector2(0,1);
		_anim = GetComponent<Animator>();
		_anim.Play("DebrisFire", 0, Random.Range(0.0f, 1.0f));
	}

	void Update () {
		transform.up = _lastPos - (Vector2)transform.position;
		_lastPos = transform.position;
	}
}
