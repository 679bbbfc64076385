/*
 * Holds a wheel block's driving settings and works out where the wheel sits relative to the grid's
 * centre of mass. Side and steering sign come from that offset. The wheel collider it owns is
 * destroyed along with the block.
 */
using UnityEngine;

public class BCWheel : BlockComponent
{
    public bool doesSteering = true;
    public float steeringAngle = 30;
    public bool doesDrive = true;
    public float wheelRadius = .5f;

    public float leftness;
    public float forwardness;

    public WheelCollider wheel;

    public float CalculateLeftness()
    {
        // A negative x means the wheel sits left of the centre of mass.
        leftness = (transform.localPosition - parentGrid.rigidbody.centerOfMass).x;
        return leftness;
    }
    public float CalculateSteering()
    {
        forwardness = (transform.localPosition - parentGrid.rigidbody.centerOfMass).z;
        // Front wheels (positive z offset) get a positive angle and rear wheels a negative one:
        // with 30°, a wheel at z offset -2 gets -30. Mathf.Sign returns 1 for 0, so a wheel level
        // with the centre of mass counts as front.
        steeringAngle = Mathf.Sign(forwardness) * Mathf.Abs(steeringAngle);
        return steeringAngle;
    }
    void OnDestroy()
    {
        if (wheel != null)
        {
            Destroy(wheel);
        }
    }
}
