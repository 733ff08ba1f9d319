/*
 * A Platform that does not move or spin: it keeps only the bounce and below-ground checks and
 * ignores torque.
 */
using UnityEngine;

public class StaticPlatform : Platform
{
    protected override void Start()
    {
        coll = GetComponent<Collider2D>();
    }

    protected override void Update()
    {
        if (!Game.isPlaying)
        {
            return;
        }
        BouncePlayers();
        CheckBelowGround();
    }

    public override void Msg_AddTorque(float torque)
    {
    }
}
