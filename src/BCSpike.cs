/*
 * Applies impact damage from a spike block to other blocks it touches, scaled by the relative
 * speed and capped at maxDamage. Triggers and solid collisions use one shared cooldown, so after a
 * hit neither path deals damage again for half a second.
 */
using UnityEngine;

public class BCSpike : BlockComponent
{
    public float minVelocity = 2;
    public float damagePerVelocity = 1;
    public float maxDamage = 20;

    /// <summary>
    /// Seconds left before the spike can hurt again. Any value above zero blocks both
    /// OnTriggerEnter and OnCollisionEnter.
    /// </summary>
    private float cooldown = 0;

    private void Update()
    {
        if (cooldown > 0)
        {
            cooldown -= Time.deltaTime;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (cooldown > 0) return;

        // Ignore if relative velocity is too low
        Rigidbody pRB = GetComponentInParent<Rigidbody>();
        // Both bodies are looked up through the parent hierarchy, because the collider usually
        // sits on a child block and not on the grid object that carries the Rigidbody.
        Rigidbody oRB = other.GetComponentInParent<Rigidbody>();

        if (pRB == null) return;
        if (oRB == null) return;

        Vector3 relV = pRB.linearVelocity - oRB.linearVelocity;

        // Squared magnitudes skip a square root. With minVelocity 2, any relative speed below 2
        // (squared below 4) is ignored.
        if (relV.sqrMagnitude < minVelocity * minVelocity)
        {
            return;
        }

        // Damage thingies
        BlockComponent other_bc = other.GetComponentInParent<BlockComponent>();

        if(other_bc != null)
        {
            // With damagePerVelocity 1 and maxDamage 20, a relative speed of 8 deals 8 damage and
            // a speed of 30 deals 20. The cooldown starts only when a block was actually damaged.
            other_bc.ApplyDamage(Mathf.Min(relV.magnitude * damagePerVelocity, maxDamage));
            cooldown = .5f;
        }
    }
    void OnCollisionEnter(Collision collision)
    {
        if (cooldown > 0) return;
        // Here the physics engine supplies the relative velocity, so no Rigidbody lookup is
        // needed.
        if (collision.relativeVelocity.sqrMagnitude < minVelocity * minVelocity)
        {
            return;
        }
        BlockComponent bc = collision.collider.GetComponentInParent<BlockComponent>();
        if (bc != null)
        {
            bc.ApplyDamage(Mathf.Min(collision.relativeVelocity.magnitude * damagePerVelocity, maxDamage));
            cooldown = .5f;
        }
    }
}
