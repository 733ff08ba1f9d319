/*
 * Base class for objects that players stand on. Each Update while the game is playing bounces
 * child players off the ground line and returns the object to the pool once it is fully below
 * ground. It also moves the object vertically with an eased speed and spins it with torque that
 * decays over time. Players ride as children, so both ground checks search GetComponentsInChildren
 * and unparent them.
 */
using UnityEngine;

public class Platform : MonoBehaviour
{
    public enum MaterialTypes
    {
        none,
        metal,
        concrete,
        wood,
    }
    /// <summary>
    /// Indexed by (int)materialType, so its order must match MaterialTypes.
    /// </summary>
    public static string[] materialStrings = new string[] {"none","metal","concrete","wood"};

    public Platform.MaterialTypes materialType;
    public float additionalFallSpeed;
    float currentFallSpeed;
    public float airResistance = 1f;
    public float MAX_ROTATION_SPEED = 120;
    float currentRotationSpeed;
    int direction;
    public Collider2D coll;
    public float quality = 10f;
    protected Rigidbody2D body;
    public float xExtent;

    public Bounds GetBounds()
    {
        return coll.bounds;
    }

    protected virtual void Awake()
    {
        coll = GetComponent<Collider2D>();
        body = GetComponent<Rigidbody2D>();
        // The x extent is measured with rotation cleared, giving the unrotated half-width; the
        // rotation is then restored.
        Quaternion previousRotation = transform.rotation;
        transform.rotation = Quaternion.identity;
        xExtent = coll.bounds.extents.x;
        transform.rotation = previousRotation;
    }

    protected virtual void Start()
    {
        // Scales the target speed by a random 75% to 125%, so 2 becomes somewhere from 1.5 to 2.5.
        // The override sets it to zero.
        additionalFallSpeed *= Random.Range(0.75f, 1.25f);
        if (Game.BuildingMovementOverride)
        {
            additionalFallSpeed = 0;
        }
    }

    protected void BouncePlayers()
    {
        if (!gameObject.CompareTag("Ground"))
        {
            float height = 0;

            // Static-layer objects use Ground.BounceHeight() as the line; others use
            // Ground.topPos.
            if (gameObject.layer == Game.inst.staticLayer)
            {
                height = Ground.BounceHeight();
            }
            else
            {
                height = Ground.topPos;
            }

            if (GetComponent<Collider2D>().bounds.min.y < height)
            {
                PlayerController[] players = gameObject.GetComponentsInChildren<PlayerController>();

                for (int i = 0; i < players.Length; i++)
                {
                    if (players[i].transform.position.y < height)
                    {
                        players[i].transform.up = Vector3.up;
                        players[i].DoJump();
                        players[i].transform.parent = null;
                    }
                }
            }
        }
    }
    
    protected void CheckBelowGround()
    {
        if (GetComponent<Collider2D>().bounds.max.y < Ground.Height() && transform.tag != "Ground")
        {
            PlayerController[] players = gameObject.GetComponentsInChildren<PlayerController>();
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i].transform.position.y < Ground.Height())
                {
                    players[i].transform.up = Vector3.up;
                    players[i].DoJump();
                    players[i].transform.parent = null;
                }
            }
            // Plays a material-specific sound, for example "ObjectDestroyed_wood", before the
            // object goes back to the pool.
            AudioController.Play("ObjectDestroyed_" + materialStrings[(int)materialType], transform.position);

            ObjectPoolController.Destroy(gameObject);
        }
    }

    protected virtual void Update()
    {
        if (!Game.isPlaying)
        {
            return;
        }
        BouncePlayers();
        CheckBelowGround();

        // Speed ramps up by airResistance per second until it reaches additionalFallSpeed, then
        // snaps to it. The value is added to y, so its sign sets the direction.
        if (currentFallSpeed < additionalFallSpeed)
        {
            currentFallSpeed += airResistance * Time.deltaTime;
        }
        else
        {
            currentFallSpeed = additionalFallSpeed;
        }
        transform.position += new Vector3(0f, currentFallSpeed * Time.deltaTime, 0f);

        if (currentRotationSpeed != 0)
        {
            currentRotationSpeed -= direction * airResistance * Time.deltaTime;

            // Spin decays by airResistance per second against its direction, and stops once less
            // than one frame's decay is left.
            if (Mathf.Abs(currentRotationSpeed) < airResistance * Time.deltaTime)
            {
                currentRotationSpeed = 0;
                direction = 0;
            }

            else
            {
                transform.Rotate(Vector3.forward, currentRotationSpeed * Time.deltaTime);
            }
        }
    }

    public void AddFallSpeed(float speed)
    {
        currentFallSpeed = speed;
    }

    public virtual void Msg_AddTorque(float torque)
    {
        // direction takes the sign after adding, before the clamp to ±MAX_ROTATION_SPEED.
        currentRotationSpeed += torque;

        if (currentRotationSpeed < 0)
        {
            direction = -1;
        }
        else
        {
            direction = 1;
        }
        currentRotationSpeed = Mathf.Clamp(currentRotationSpeed, -MAX_ROTATION_SPEED, MAX_ROTATION_SPEED);
    }

    public virtual void Strike(Attack attackInfo)
    {

    }
}
