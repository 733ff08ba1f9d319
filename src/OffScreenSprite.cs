/*
 * Keeps an arrow sprite on the inner edge of the camera view at the point nearest its player,
 * pointing away from the camera centre. It hides the sprite while the player's collider is in view
 * and destroys itself once the player dies. SetUp must run before the first Update.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class OffScreenSprite : MonoBehaviour
{
    private PlayerController player;
    private CameraBase cam;
    private SpriteRenderer sprite;

    public void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();
    }

    public void SetUp(PlayerController pc, CameraBase c)
    {
        player = pc;
        cam = c;
        // Puts the indicator on the camera's layer.
        gameObject.layer = c.gameObject.layer;
    }

    void Update()
    {
        Bounds cb = cam.CameraBounds();
        Transform pt = player.transform;

        if (player.IsDead())
        {
            Destroy(this.gameObject);
            return;
        }
        
        if (cb.Intersects(player.GetComponent<Collider2D>().bounds))
        {
            sprite.enabled = false;
            return;
        }

        // Shrinks the bounds to 80% around their centre, so a 20-unit-wide view leaves the arrow 2
        // units in from each side.
        cb.size *= 0.8f;

        sprite.enabled = true;
        float xP = Mathf.Clamp(pt.position.x, cb.min.x, cb.max.x);
        float yP = Mathf.Clamp(pt.position.y, cb.min.y, cb.max.y);

        transform.position = new Vector3(xP, yP, 0);
        transform.up = transform.position - new Vector3(cam.transform.position.x, cam.transform.position.y);
    }

}
