/*
 * Makes a sprite copy its parent's sprite and sorting layer every frame, one sorting order below
 * the parent so it draws behind it.
 */
using UnityEngine;

public class CharacterShadow : MonoBehaviour {
	SpriteRenderer sprite;
	SpriteRenderer parentSprite;
	Vector3 lastPos;
	
	void Awake(){
		sprite = GetComponent<SpriteRenderer>();
	}
	void Start(){
		lastPos = transform.position;
		parentSprite = transform.parent.GetComponent<SpriteRenderer>();
	}
	
	void LateUpdate(){
		transform.position = transform.position;
		lastPos = parentSprite.transform.position;
		
		sprite.sprite = parentSprite.sprite;
		sprite.sortingLayerID = parentSprite.sortingLayerID;
		sprite.sortingOrder = parentSprite.sortingOrder - 1;
	}
}
