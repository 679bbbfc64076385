/*
 * Drives a four-wheel car through Unity WheelColliders from Input System actions. Each Update
 * reads steering, throttle and brake input, applies optional rear anti-roll force, and checks for
 * a rollover that can override the input. It then sets motor torque, brakes and steering before
 * copying each collider's pose onto its wheel mesh. The rollover check must follow GetInput and
 * precede HandleMotor, so that its zeroed throttle and forced braking are what reach the wheels.
 * FixedUpdate separately estimates Gforce from the change in speed per physics step.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class CarController : MonoBehaviour
{
    // basic settings
    public DriveStyle driveStyle = DriveStyle.RearWheelOnly;
    public bool hasAntiRoll = false;
    public float AntiRoll = 5000.0f;
    public float motorForce = 100f;
    public float brakeForce = 1000f;
    public float maxSteerAngle = 30f;
    public float centerOfMassAdjust = -.34f;

    public float Gforce = 1;

    public enum DriveStyle { FrontWheelOnly, RearWheelOnly, AllWheel};

    public Rigidbody carRigidBody;

    // wheel colliders for providing physics for wheels
    public WheelCollider frontLeftWheelCollider;
    public WheelCollider frontRightWheelCollider;
    public WheelCollider rearLeftWheelCollider;
    public WheelCollider rearRightWheelCollider;

    // actual wheel meshes
    public Transform frontLeftWheelTransform;
    public Transform frontRightWheelTransform;
    public Transform rearLeftWheelTransform;
    public Transform rearRightWheelTransform;

    float currentVelocity = 0;
    float lastFrameVelocity;

    private float horizontalInput;
    private float verticalInput;
    private float currentSteerAngle;
    private float currentBrakeForce;

    public bool rolledOver;

    public InputActionReference drivingInput;
    public Vector2 drivingInputValue;
    public InputActionReference brakingInput;
    public bool isBraking;

    Vector3 centerOfMass;

    Vector3 originalPosition;
    /// <summary>
    /// Falls back to this object's Rigidbody when none is assigned, and records the spawn position
    /// whose y DoFlip restores.
    /// </summary>
    private void Awake()
    {
        if(this.carRigidBody == null)
        {
            this.carRigidBody = GetComponent<Rigidbody>();
        }
         originalPosition = transform.position;
    }

    private void Update()
    {
        GetInput();
        AdjustAntiRoll();
        CheckForRollover();
        HandleMotor();
        HandleSteering();
        UpdateWheels();
    }

    void FixedUpdate()
    {
        currentVelocity = carRigidBody.linearVelocity.magnitude;
        // This is the change in speed per step in units of g; inside FixedUpdate Time.deltaTime is
        // the fixed step. For example, 10 to 10.2 m/s over 0.02 s with g 9.81 gives about 1.02,
        // and slowing down gives negative values.
        Gforce = (currentVelocity - lastFrameVelocity) / (Time.deltaTime * Physics.gravity.magnitude);
        lastFrameVelocity = currentVelocity;
    }

    /// <summary>
    /// Runs every frame while rolled over, cutting throttle and holding the brakes. Pressing F
    /// zeroes velocity, sets the car upright and restores the spawn y, keeping the current x and z.
    /// </summary>
    void DoFlip()
    {
        verticalInput = 0;
        isBraking = true;

        if (Input.GetKeyDown(KeyCode.F))
        {
            carRigidBody.linearVelocity = Vector3.zero;
            transform.rotation = Quaternion.identity;
            transform.position = new Vector3(transform.position.x, originalPosition.y, transform.position.z);
        }

    }

    void AdjustAntiRoll()
    {
        if (!hasAntiRoll)
        {
            return;
        }

        WheelHit hit;


        float hitLeft = 1;
        float hitRight = 1;
        bool wasTouched = rearLeftWheelCollider.GetGroundHit(out hit);
        if (wasTouched)
        {
            // This is the fraction of suspension travel at the contact: the distance below the
            // wheel centre minus the radius, divided by suspensionDistance. A contact 0.55 below
            // with radius 0.4 and suspensionDistance 0.3 gives 0.5. A wheel off the ground keeps
            // 1.
            hitLeft = (-rearLeftWheelCollider.transform.InverseTransformPoint(hit.point).y - rearLeftWheelCollider.radius) / rearLeftWheelCollider.suspensionDistance;
        }

        bool wasTouchedRight = rearRightWheelCollider.GetGroundHit(out hit);
        if (wasTouchedRight)
        {
            hitRight = (-rearRightWheelCollider.transform.InverseTransformPoint(hit.point).y - rearRightWheelCollider.radius) / rearRightWheelCollider.suspensionDistance;
        }

        // With hitLeft 0.8, hitRight 0.2 and AntiRoll 5000 this gives 3000, which pushes the left
        // wheel down and the right wheel up by that force.
        float antiRoll = (hitLeft - hitRight) * AntiRoll;

        // Force is applied only at a rear wheel that touches the ground.
        if (wasTouched)
        {
            carRigidBody.AddForceAtPosition(rearLeftWheelCollider.transform.up * -antiRoll, rearLeftWheelCollider.transform.position);
        }
        if (wasTouchedRight)
        {
            carRigidBody.AddForceAtPosition(rearRightWheelCollider.transform.up * antiRoll, rearRightWheelCollider.transform.position);
        }
    }

    void CheckForRollover()
    {
        rolledOver = false;
        // This is the angle between the car's up and world up; beyond 60 degrees the car counts as
        // rolled over, and DoFlip then overrides this frame's throttle and brake.
        if (Mathf.Acos(Vector3.Dot(transform.up, Vector3.up)) > 60.0f * Mathf.Deg2Rad)
        {
            rolledOver = true;
        }
        if (rolledOver)
        {
            DoFlip();
        }
    }

    private void GetInput()
    {
        // Steering Input
        drivingInputValue = drivingInput.action.ReadValue<Vector2>();
   
        horizontalInput = drivingInputValue.x;

        // Acceleration Input
        verticalInput = drivingInputValue.y;

        // Breaking Input
        isBraking = brakingInput.action.ReadValue<float>() > 0;
        // Any positive brake value counts as braking, and brakeForce is later applied in full
        // rather than scaled by that value.
        if (isBraking)
        {
            Debug.Log($"Braking {brakingInput.action.ReadValue<float>()}");
        }
    }

    /// <summary>
    /// Only the driven axle gets torque; a negative verticalInput gives negative torque, and all
    /// four wheels get the same brake torque.
    /// </summary>
    private void HandleMotor()
    {
        // motor code

        if (driveStyle == DriveStyle.FrontWheelOnly || driveStyle == DriveStyle.AllWheel)
        {
            frontLeftWheelCollider.motorTorque = verticalInput * motorForce;
            frontRightWheelCollider.motorTorque = verticalInput * motorForce;
        }

        if (driveStyle == DriveStyle.RearWheelOnly || driveStyle == DriveStyle.AllWheel)
        {
            rearLeftWheelCollider.motorTorque = verticalInput * motorForce;
            rearRightWheelCollider.motorTorque = verticalInput * motorForce;

        }

        currentBrakeForce = isBraking ? brakeForce : 0f;
        ApplyBraking();
    }
    private void ApplyBraking()
    {
        frontLeftWheelCollider.brakeTorque = currentBrakeForce;
        frontRightWheelCollider.brakeTorque = currentBrakeForce;
        rearLeftWheelCollider.brakeTorque = currentBrakeForce;
        rearRightWheelCollider.brakeTorque = currentBrakeForce;
    }

    private void HandleSteering()
    {
        // With horizontalInput 0.5 and maxSteerAngle 30, both front wheels steer 15 degrees; the
        // rear wheels are not steered.
        currentSteerAngle = maxSteerAngle * horizontalInput;
        frontLeftWheelCollider.steerAngle = currentSteerAngle;
        frontRightWheelCollider.steerAngle = currentSteerAngle;
    }

    private void UpdateSingleWheel(WheelCollider wheelCollider, Transform wheelTransform)
    {
        // Copies the collider's simulated position and rotation onto the visible mesh, so the mesh
        // shows suspension travel and wheel spin.
        wheelCollider.GetWorldPose(out var pos, out var rot);
        wheelTransform.position = pos;
        wheelTransform.rotation = rot;
    }
    private void UpdateWheels()
    {
        UpdateSingleWheel(frontLeftWheelCollider, frontLeftWheelTransform);
        UpdateSingleWheel(frontRightWheelCollider, frontRightWheelTransform);
        UpdateSingleWheel(rearLeftWheelCollider, rearLeftWheelTransform);
        UpdateSingleWheel(rearRightWheelCollider, rearRightWheelTransform);

    }
}
