/*
 * Keeps a marker above a player's collider each frame, or pins it inside a shrunken camera
 * rectangle while the player is off screen. SetCharacter must supply the collider before Update
 * runs, and Show and Hide switch every Image under this object together.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnScreenIndicatorHUD : MonoBehaviour {

	public Image mainSprite;
	public Image childSprite;

	public BoxCollider2D playerCol;
	CameraBase camScript;
	Bounds camBounds;

	private Image[] allSprites;
	private Vector3 defaultOffset;

	//Set the image and the player ref
	public void SetCharacter(Sprite sprite, Color color, BoxCollider2D player)
	{
		childSprite.sprite = sprite;
		mainSprite.color = color;
		playerCol = player;
	}

	// Use this for initialization
	void Awake () {
		allSprites = GetComponentsInChildren<Image>();
		// It starts hidden until Show is called.
		Hide();
	}

	void Start ()
	{
		camScript = Camera.main.GetComponent<CameraBase>();
	}

	public void Show()
	{
		// In video mode Show does nothing, so the marker stays hidden.
		if (Game.inst.videoMode)
			return;
		
		foreach(Image img in allSprites)
		{
			img.enabled = true;
		}
	}

	public void Hide(float delay)
	{
		// Invoke calls the parameterless Hide by name after delay seconds.
		Invoke("Hide", delay);
	}

	public void Hide()
	{
		foreach(Image img in allSprites)
		{
			img.enabled = false;
		}
	}
	
	public void Update ()
	{
		camBounds = camScript.CameraBounds();
		if(!camBounds.Intersects(playerCol.bounds))
		{
			// Scaling the size keeps the centre, so a 20-unit-wide view becomes 16 wide, and the
			// clamped marker sits at least 2 units inside each edge.
			camBounds.size *= 0.8f;
			float clampedX = Mathf.Clamp(playerCol.transform.position.x, camBounds.min.x, camBounds.max.x); 
			float clampedY = Mathf.Clamp(playerCol.transform.position.y, camBounds.min.y, camBounds.max.y); 			
			transform.position = new Vector3(clampedX, clampedY, 0);
			transform.up = Vector3.up;
			return;
		}

		// A positive x scale puts the marker over the collider's top-left corner, and a negative
		// one over the top-right; defaultOffset is never set in this class, so it stays zero.
		if(playerCol.transform.localScale.x > 0)
		{
			transform.position = new Vector3(playerCol.bounds.min.x, playerCol.bounds.max.y) + defaultOffset;
		}
		else
		{
			transform.position = new Vector3(playerCol.bounds.max.x, playerCol.bounds.max.y) + defaultOffset;		
		}

		// Mirrors the marker with the player's facing, using the y scale as the unsigned size: y 1
		// and a player x of -1 give x -1.
		transform.localScale = new Vector3(transform.localScale.y * playerCol.transform.localScale.x, transform.localScale.y, 1);
	}
}
