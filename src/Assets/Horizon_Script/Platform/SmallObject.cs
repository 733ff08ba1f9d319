/*
 * A Platform that can be knocked loose. Strike turns it into a dynamic body and remembers the
 * attacker. While it moves, its velocity is kept as impactVelocity so that collisions with players
 * can pass the hit on.
 */
using UnityEngine;

public class SmallObject : Platform
{
    protected PlayerController attacker;
    protected Vector2 impactVelocity;
    public GameObject HitEffect;

    float TORQUE_MODIFIER = 0.25f;
    float FORCE_MODIFIER = 2f;

    public override void Strike(Attack attackInfo)
    {
        body.isKinematic = false;
        body.AddForce(attackInfo.force * attackInfo.damage * FORCE_MODIFIER, ForceMode2D.Impulse);
        // Torque scales with damage only: damage 10 gives 2.5.
        body.AddTorque(attackInfo.damage * TORQUE_MODIFIER, ForceMode2D.Impulse);
        attacker = attackInfo.attacker;

        AudioController.Play("Attacks");
    }

    protected virtual void OnCollisionEnter2D(Collision2D col)
    {
        // No damage while there is no attacker, against the attacker itself, or once the object
        // has come to rest.
        if (attacker == null || col.transform == attacker.transform)
        {
            return;
        }

        if (impactVelocity.SqrMagnitude() == 0)
        {
            return;
        }

        if (col.transform.CompareTag("Player"))
        {
            GameObject go = ObjectPoolController.Instantiate(HitEffect, transform.position, Quaternion.Euler(0f, 0f, Random.Range(0f, 360f)));
            go.GetComponent<SpriteRenderer>().color = attacker.playerSetup.selectionColor;

            float speed = impactVelocity.magnitude;

            if (speed > 5)
            {
                // Damage is the whole part of the impact speed, so 6.9 gives 6. Slower contacts
                // only spawn the effect.
                Attack attackInfo = new Attack(body.velocity, (int)speed, attacker);
                attacker.SendMessage("Msg_ObjectStrike");
                col.transform.SendMessage("Strike", attackInfo, SendMessageOptions.DontRequireReceiver);                
            }
        }
    }

    protected override void Update()
    {
        if (body.isKinematic)
        {
            base.Update();
        }
        else
        {
            impactVelocity = body.velocity;

            // Once horizontal speed falls under 0.1, the object becomes kinematic again and stops
            // carrying a hit. Platform's movement only runs while kinematic.
            if (Mathf.Abs(body.velocity.x) < 0.1f)
            {
                impactVelocity = Vector2.zero;
                body.isKinematic = true;
            }
        }
    }
}
