/*
 * Marker that follows a player's collider while it is on camera. Once the collider leaves the
 * camera bounds, the marker clamps itself inside a shrunken view instead. Its child sprites are
 * toggled with Show and Hide, and it begins hidden.
 */
using UnityEngine;

public class OnScreenIndicator : MonoBehaviour
{
    public SpriteRenderer mainSprite;
    public SpriteRenderer childSprite;
    public BoxCollider2D playerCol;
    CameraBase camScript;
    Bounds camBounds;
    SpriteRenderer[] allSprites;

    Vector3 defaultOffset = new Vector3();

    public void SetCharacter(Sprite sprite, Color color)
    {
        childSprite.sprite = sprite;
        mainSprite.color = color;
    }

    void Awake()
    {
        // Collected once, including this object's own renderer if any, so sprites added later are
        // not toggled.
        allSprites = GetComponentsInChildren<SpriteRenderer>();
        Hide();

        // Authored local position, later added to the collider's lower-left corner to place the
        // marker.
        defaultOffset = transform.localPosition;
    }

    void Start()
    {
        camScript = Camera.main.GetComponent<CameraBase>();
    }

    public void Show()
    {
        foreach (SpriteRenderer s in allSprites)
        {
            s.enabled = true;
        }
    }

    public void Hide(float delay)
    {
        // Calls the parameterless Hide by name after delay seconds.
        Invoke("Hide", delay);
    }

    public void Hide()
    {
        foreach (SpriteRenderer s in allSprites)
        {
            s.enabled = false;
        }
    }

    public void LateUpdate()
    {
        camBounds = camScript.CameraBounds();

        // Outside the view, the marker is clamped into 80% of the camera bounds and kept upright.
        // Inside the view, it sits at the collider's bounds min plus the offset, matching the
        // player's local scale.
        if (!camBounds.Intersects(playerCol.bounds))
        {
            camBounds.size *= 0.8f;
            float xP = Mathf.Clamp(transform.position.x, camBounds.min.x, camBounds.max.x);
            float yP = Mathf.Clamp(transform.position.y, camBounds.min.y, camBounds.max.y);

            transform.position = new Vector3(xP, yP, 0);
            transform.up = Vector3.up;
        }
        else
        {
            transform.position = playerCol.bounds.min + defaultOffset;
            transform.localScale = playerCol.transform.localScale;
            transform.rotation = Quaternion.identity;
        }
    }
}
