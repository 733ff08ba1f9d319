/*
 * Spawns a dust cloud whose child sprites get random images and random x positions across its rect
 * width. While the game is playing, it drifts down at a random speed and goes back to its spawner
 * once it sinks below the main camera's view.
 */
using UnityEngine;

public class BuildingDust : MonoBehaviour {
	[HideInInspector]
	public DustSpawner spawner;
	public Sprite[] dustSprites;
	SpriteRenderer[] subSprites;
	RectTransform rectTransform;
	[Range(-10,0)] 
	public float minSpeed;
	[Range(-10,0)]
	public float maxSpeed;

	float fallSpeed;
	
	void Awake(){
		rectTransform = GetComponent<RectTransform>();
		// The Inspector limits both bounds to -10..0, so the speed is downward, e.g. somewhere
		// between -4 and -2.
		fallSpeed = Random.Range(minSpeed, maxSpeed);
		subSprites = GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer sprite in subSprites){
			sprite.sprite = dustSprites[Random.Range(0, dustSprites.Length)];
			sprite.transform.localPosition = new Vector3(Random.Range(-rectTransform.sizeDelta.x * 0.5f, rectTransform.sizeDelta.x * 0.5f), sprite.transform.localPosition.y);
		}
	}
	

	void Update () {
		if(Game.isPlaying){
			transform.position += new Vector3(0, fallSpeed * Time.deltaTime, 0);
			// This is the bottom edge of the main camera's view; the cloud is removed only when a
			// spawner is set.
			if(transform.position.y < Camera.main.transform.position.y - Camera.main.orthographicSize){
				if(spawner != null){
					spawner.Destroy(this);
				}
			}
		}
	}
	
	void OnDrawGizmos()
	{
		RectTransform rect = GetComponent<RectTransform>();
		Gizmos.DrawWireCube(rect.position, (Vector3)rect.sizeDelta);
	}
}
