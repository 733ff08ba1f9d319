/*
 * A SmallObject that hurts players on trigger contact. It shows a marker at the top edge of the
 * view while it sits just above that edge. The camera is looked up through PlayerCamera and
 * retried each frame until found.
 */
using UnityEngine;

public class DangerousObject : SmallObject
{
    public SpriteRenderer dangerMarker;
    Camera cam;
    public float baseDamage = 10f;
    public float markerThreshold = 10.0f;

    protected override void Start()
    {
        base.Start();
    }

    Camera FindCam()
    {
        PlayerCamera playerCamera = FindObjectOfType<PlayerCamera>();
        if (playerCamera != null)
        {
            return playerCamera.GetComponent<Camera>();
        }
        else
        {
            return null;
        }
    }

    protected void Update()
    {
        if (cam == null)
        {
            cam = FindCam();
            return;
        }
        else
        {
            // The marker shows while the object is within markerThreshold above the view's top
            // edge (cam y + orthographicSize). It is pinned to that edge at the object's x.
            if (transform.position.y < cam.transform.position.y + cam.orthographicSize + markerThreshold && transform.position.y > cam.transform.position.y + cam.orthographicSize)
            {
                dangerMarker.transform.position = new Vector2(transform.position.x, cam.transform.position.y + cam.orthographicSize);
                dangerMarker.transform.up = Vector3.up;
                dangerMarker.enabled = true;
            }
            else
            {
                dangerMarker.enabled = false;
            }
        }
        
        base.Update();
    }

    protected void OnTriggerEnter2D(Collider2D col)
    {
        if (col.transform.CompareTag("Player"))
        {
            GameObject go = ObjectPoolController.Instantiate(HitEffect, transform.position, Quaternion.Euler(0f, 0f, Random.Range(0f, 360f)));
            if (attacker != null)
            {
                go.GetComponent<SpriteRenderer>().color = attacker.playerSetup.selectionColor;
            }
            else
            {
                go.GetComponent<SpriteRenderer>().color = Color.white;
            }

            float speed = impactVelocity.magnitude;
            Attack attackInfo;

            // Above speed 5, the damage grows by the whole part of the speed and credits the
            // attacker: baseDamage 10 at speed 7.6 gives 17. Slower hits deal baseDamage with no
            // attacker.
            if (speed > 5)
            {
                attackInfo = new Attack(body.velocity, baseDamage + (int)speed, attacker);
            }
            else
            {
                attackInfo = new Attack(body.velocity, baseDamage, null);
            }

            if (attackInfo.attacker != null)
            {
                attackInfo.attacker.SendMessage("Msg_DangerousObjectStrike");
            }
            col.transform.SendMessage("Strike", attackInfo, SendMessageOptions.DontRequireReceiver);
            // The object is destroyed after its first player hit.
            Destroy(gameObject);
        }
    }
}
