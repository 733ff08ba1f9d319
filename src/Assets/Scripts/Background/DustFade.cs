/*
 * Once the delay has passed, dust rises at movementSpeed while all child sprites lose alpha at
 * 1/timePeriod per second. For example, with timePeriod 3 a full fade takes about 3 s. When alpha
 * drops below zero, it snaps back to full and returns to its starting offset from the ground,
 * repeating the cycle.
 */
using UnityEngine;

public class DustFade : MonoBehaviour {
	private Vector3 offset;
	private Ground ground;
	private bool moving;
	public float movementSpeed = 3.3f;
	public float timePeriod = 3;
	
	public float delay;
	
	private SpriteRenderer[] sprites;
	
	private float currentFade;

	private void SetSpriteFade (float fade) {
		for (int i = 0; i < sprites.Length; i ++) {
			// Sets the colour to white with only alpha varying, which replaces any tint the sprite
			// had.
			sprites[i].color = new Color(1,1,1,fade);
		}
	}
	
	private void Reset () {
		currentFade = 1;
		SetSpriteFade(currentFade);
		transform.position = ground.transform.position + offset;
	}

	// Use this for initialization
	void Start () {
		sprites = GetComponentsInChildren<SpriteRenderer>();
		ground = FindObjectOfType<Ground>();
		// The offset is captured once, so each reset places the dust relative to wherever the
		// ground has moved by then.
		offset = transform.position - ground.transform.position;
		Invoke("Begin", delay);
	}
	
	void Begin() {
		moving = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (moving) {
			transform.position += new Vector3(0, movementSpeed * Time.deltaTime);
			if (currentFade < 0) {
				Reset();
			}
			else {
				currentFade -= Time.deltaTime / timePeriod;
				SetSpriteFade (currentFade);
			}
		}
	}
}
