/*
 * Drives a vehicle through Unity wheel colliders for either a human or an AI driver. Update
 * gathers input, checks for rollover and fires guns through the VoxelGrid. FixedUpdate applies
 * anti-roll, motor, brake and steering torque, poses the wheel meshes and derives a G-force value.
 * If the car stays tilted with no wheel grounded for flipDelay seconds, an unflip sequence takes
 * over both loops: it lifts the car 5 units while leveling it, then lowers it. AddWheelColliders
 * builds the wheel lists, which are paired by index across colliders, meshes and steer flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using System;
using Unity.VisualScripting;
using TMPro;

public class VoxelCarController : MonoBehaviour
{
    public enum DriveStyle {
        FrontWheelOnly,
        RearWheelOnly,
        AllWheel,
    }
    [Header("Driving Quality")]
    public DriveStyle driveStyle = DriveStyle.RearWheelOnly; // Determines which wheels produce motor force for movement
    /// <summary>
    /// Scales the difference in suspension travel between the two sides into a force. It is used
    /// only when hasAntiRoll is true.
    /// </summary>
    public float AntiRoll = 5000.0f;

    public enum DriverControlType { Human, AI }
    [Header("Control Type")]
    public DriverControlType controlType;

    [SerializeField] public bool hasAntiRoll = false;
    /// <summary>
    /// Parallel to the collider lists by index. HandleSteering reads entry i for collider i, so
    /// each flag list needs at least as many entries as its collider list.
    /// </summary>
    [SerializeField] private List<bool> leftWheelSteerable;
    [SerializeField] private List<bool> rightWheelSteerable;
    
    [Header("Needed Game Objects")]
    [SerializeField] private Rigidbody carRigidBody;
    [SerializeField] private GameObject wheelCollisionPrefab;
    [SerializeField] private List<WheelCollider> leftWheelColliders;
    [SerializeField] private List<WheelCollider> rightWheelColliders;
    [SerializeField] private List<Transform> leftWheelTransforms; // Wheel mesh transforms
    [SerializeField] private List<Transform> rightWheelTransforms;

    [Header("Driving Parameters")]
    public float motorForce = 100f;         // Motor torque applied to wheel colliders
    public float brakeForce = 1000f;        // Brake torque applied while braking
    public float maxSteerAngle = 30f;       // Maximum steer angle
    public float maxSpeed = 10f;            // Maximum speed, Units per second (10 = ~22 MPH)
    public float forcePerMass = 1.5f;       // Pushing force per kg of mass
    [SerializeField]
    private float currentVelocity;
    [SerializeField]
    private float lastFrameVelocity;
    [Header("Driving Feedback")]
    public float Gforce = 1.0f;

    [SerializeField] private float horizontalInput;
    [SerializeField] private float verticalInput;
    [SerializeField] private float currentSteerAngle;
    [SerializeField] private float currentBrakeForce;
    [SerializeField] private bool rolledOver;

    [Header("Driving Inputs")]
    [SerializeField] private InputActionReference drivingInput;
    [SerializeField] private Vector2 drivingInputValue;

    [SerializeField] private InputActionReference brakingInput;
    [SerializeField] private bool isBraking;

    [SerializeField] private InputActionReference firingInput;
    [SerializeField] private InputActionReference flippingInput;
    [SerializeField] private bool isFiring;

    [Header("Voxel Info")]
    [SerializeField] private VoxelGrid grid;


    [Header("AI Variables")]
    [SerializeField] private Transform playerCar;
    [SerializeField] private float desiredVelocity = 20f;
    [SerializeField] private float firingDistance = 100f;
    [SerializeField] private float distanceToPlayer;
    [SerializeField] private float angleToPlayer;
    [SerializeField] private float toPlayerSteeringAngle = 5f;
    [SerializeField] private float avoidanceRayCastAngle = 5f;
    [SerializeField] private float avoidanceRayCastDistance = 75f;

    [Header("Unflip Data")]
    [SerializeField]
    public float flipDelayElapsed = 0.0f;
    [SerializeField]
    public float flipDelay = 2.5f;
    [SerializeField]
    public float eachFlipPhaseTime = 1.5f;
    /// <summary>
    /// Cleared at the start of every Update. It is set true only in a frame where a flip is due but
    /// has not started, for example when a human hasn't pressed the flip input yet.
    /// </summary>
    public bool CanDoFlip = false;
    [SerializeField]
    private bool doingUnflip = false;
    [SerializeField] 
    private Vector3 originalPosition;
    [SerializeField]
    private Vector3 topPosition;
    [SerializeField]
    private Quaternion originalRotation;
    [SerializeField] 
    private float phaseElapsedTime;
    [SerializeField]
    private int flipPhase;

    void Awake()
    {
        if (carRigidBody == null) carRigidBody = GetComponent<Rigidbody>();
        // Only a seed value; DoFlip overwrites it with the position at the moment an unflip
        // starts.
        originalPosition = transform.position;
        
    }

    void Update()
    {
        // Reset every frame so that CanDoFlip reflects only this frame's rollover check.
        CanDoFlip = false;
        if(!doingUnflip) {
            GetInput();
            CheckForRollover();
            DoFire();
        }
    }

    private void DoFire() {
        if(!isFiring) {
            return;
        }

        // The grid is fetched from this object the first time firing is requested. Without one,
        // firing does nothing.
        if(!grid) {
            grid = GetComponent<VoxelGrid>();
            if(!grid) return;
        }

        grid.FireGuns();
    }

    void FixedUpdate()
    {
        // During an unflip the sequence sets the transform directly, and no motor, steering or
        // anti-roll work runs.
        if(doingUnflip) {
            DoUnflip();
            return;
        }
        
        AdjustAntiRoll();
        HandleMotor();
        HandleSteering();
        UpdateWheels();
        CalculateGForce();

    }

    void CalculateGForce() {
        currentVelocity = carRigidBody.linearVelocity.magnitude;

        // FixedUpdate sees the fixed step as Time.deltaTime. Example: speed rising from 10 to 10.5
        // m/s over a 0.02 s step with gravity 9.81 gives 0.5 / 0.1962 ≈ 2.55.
        Gforce = (currentVelocity - lastFrameVelocity) / (Time.deltaTime * Physics.gravity.magnitude); // d/dt (linear speed)
        lastFrameVelocity = currentVelocity;
    }

    /// <summary>
    /// Returns false as soon as any live collider on either side touches ground. With both lists
    /// empty it returns true.
    /// </summary>
    bool allWheelsOffGround() {
        foreach(WheelCollider wc in leftWheelColliders) {
            if (wc != null && !wc.IsDestroyed() && wc.isGrounded) return false;
        }
        foreach(WheelCollider wc in rightWheelColliders) {
            if (wc != null && !wc.IsDestroyed() && wc.isGrounded) return false;
        }
        return true;
    }
    bool allLeftWheelsGrounded() {
        foreach(WheelCollider wc in leftWheelColliders) {
            if (!wc.isGrounded) return false;
        }
        return true;
    }
    bool allRightWheelsGrounded() {
        foreach(WheelCollider wc in rightWheelColliders) {
            if (!wc.isGrounded) return false;
        }
        return true;
    }

    /// <summary>
    /// Reports the first live left collider that has ground contact. AdjustAntiRoll reads the
    /// outputs only when this returns true.
    /// </summary>
    bool getLeftWheelGroundHit(out WheelHit hit, out WheelCollider wc) {
        foreach(WheelCollider w in leftWheelColliders) {
            if(w != null && !w.IsDestroyed() && w.GetGroundHit(out hit)) {
                wc = w;
                return true;
            }
        }
        hit = new WheelHit();
        wc = new WheelCollider();
        return false;
    }

    bool getRightWheelGroundHit(out WheelHit hit, out WheelCollider wc) {
        foreach(WheelCollider w in rightWheelColliders) {
            if(w != null && !w.IsDestroyed() && w.GetGroundHit(out hit)) {
                wc = w;
                return true;
            }
        }
        hit = new WheelHit();
        wc = new WheelCollider();
        return false;
    }

    /// <summary>
    /// Runs each physics step in two phases of eachFlipPhaseTime seconds. Phase 0 moves from the
    /// start point to the lift point while slerping rotation to upright. Phase 1 lowers the car to
    /// one unit above the start with rotation held upright. Example: with 1.5 s phases, t = 0.75 s
    /// in phase 0 is halfway.
    /// </summary>
    void DoUnflip() {
        phaseElapsedTime += Time.deltaTime;
        switch(flipPhase) {
            case 0:
                gameObject.transform.position = Vector3.Slerp(originalPosition, topPosition, Mathf.Clamp (phaseElapsedTime / eachFlipPhaseTime, 0.0f, 1.0f));
                gameObject.transform.rotation = Quaternion.Slerp(originalRotation, Quaternion.identity, Mathf.Clamp (phaseElapsedTime / eachFlipPhaseTime, 0.0f, 1.0f));
                break;
            case 1:
                gameObject.transform.position = Vector3.Slerp(topPosition, originalPosition + Vector3.up, Mathf.Clamp (phaseElapsedTime / eachFlipPhaseTime, 0.0f, 1.0f));
                gameObject.transform.rotation = Quaternion.identity;
                break;
        }
        
        if(phaseElapsedTime >= eachFlipPhaseTime) {
            // Leftover time carries into the next phase instead of being dropped.
            phaseElapsedTime -= eachFlipPhaseTime;
            flipPhase++;
            // After phase 1 the sequence resets its counters and zeroes both velocities, which
            // hands control back to the normal Update and FixedUpdate paths.
            if(flipPhase == 2) {
                doingUnflip = false;
                phaseElapsedTime = 0;
                flipPhase = 0;
                carRigidBody.linearVelocity = Vector3.zero;
                carRigidBody.angularVelocity = Vector3.zero;
            }
        }
    }
    void DoFlip() {
        if(flipDelayElapsed < flipDelay) {
            CanDoFlip = false;
            return;
        }
        // A human starts the unflip with the flip input. An AI starts it as soon as the delay has
        // passed.
        if((flippingInput && flippingInput.action.ReadValue<float>() > 0.0f) 
            || (controlType == DriverControlType.AI && flipDelayElapsed >= flipDelay)) {
            carRigidBody.linearVelocity = Vector3.zero;
            carRigidBody.angularVelocity = Vector3.zero;

            doingUnflip = true;
            originalPosition = transform.position;
            // The lift target is fixed at 5 units above the spot where the car lay when the unflip
            // began.
            topPosition = originalPosition + Vector3.up * 5.0f;
            originalRotation = transform.rotation;
            flipPhase = 0;
            phaseElapsedTime = 0;
            
        }
    }

    /// <summary>
    /// Pushes up the more compressed side and down the other, in proportion to the difference in
    /// suspension travel. Travel is 1.0 for an ungrounded side, treated as fully extended, and only
    /// the first grounded wheel on each side is used.
    /// </summary>
    void AdjustAntiRoll() 
    {
        if(!hasAntiRoll) return;

        WheelHit hit;
        float travelL = 1.0f;
        float travelR = 1.0f;

        WheelCollider wheelColliderL;
        WheelCollider wheelColliderR;

        
        bool groundedL = getLeftWheelGroundHit(out hit, out wheelColliderL);
        if(groundedL) 
        {
          // Travel is the ground hit's depth below the wheel center, in the collider's local
          // frame, minus the radius, divided by the suspension distance. 0 means fully compressed
          // and 1 fully extended. Example: a hit 0.8 below, radius 0.5 and suspension 0.6 give
          // (0.8 - 0.5) / 0.6 = 0.5.
          travelL = (-wheelColliderL.transform.InverseTransformPoint(hit.point).y - wheelColliderL.radius) / wheelColliderL.suspensionDistance;
          
        }
        bool groundedR = getRightWheelGroundHit(out hit, out wheelColliderR);
          if (groundedR)
          {
            travelR = (-wheelColliderR.transform.InverseTransformPoint(hit.point).y - wheelColliderR.radius) / wheelColliderR.suspensionDistance;
          }
        // Example: left travel 0.3, right travel 0.7 and AntiRoll 5000 give -2000. The left wheel
        // point is pushed up by 2000 and the right one down by 2000.
        float antiRollForce = (travelL - travelR) * AntiRoll;
        
        if(groundedL) carRigidBody.AddForceAtPosition(wheelColliderL.transform.up * -antiRollForce,
               wheelColliderL.transform.position);
        if (groundedR) carRigidBody.AddForceAtPosition(wheelColliderR.transform.up * antiRollForce,
               wheelColliderR.transform.position);
        
        
    }

    void CheckForRollover() {
        rolledOver = false;

        // Any grounded wheel counts as not rolled over and restarts the delay timer.
        if(!allWheelsOffGround()) {
            flipDelayElapsed = 0.0f;
            return;
        }

        // Tilt is the angle in radians between the car's up axis and world up, compared against
        // 30°. An upside-down car reads about 180°.
        float angle = Mathf.Acos( Vector3.Dot( transform.up, Vector3.up ) );
        if (angle > 30.0f * Mathf.Deg2Rad)
        {
            rolledOver = true;
        }
        if(rolledOver) {
            // Accumulates the frame delta because this runs from Update.
            flipDelayElapsed += Time.deltaTime;
            if(flipDelayElapsed >= flipDelay) {
                DoFlip();
                CanDoFlip = rolledOver && !doingUnflip;
            }
        } else {
            flipDelayElapsed = 0.0f;
        }
    }

    void GetInput()
    {
        switch(controlType) {
            case DriverControlType.Human:
                ReadHumanInputs();
                break; 
            case DriverControlType.AI:
                DetermineAIInputs();
                break;
        }
    }

    void DetermineAIInputs() {
        isBraking = false;
        // Keeps looking for the "Player"-tagged object until it is found. While none exists,
        // steering and throttle keep their previous values and braking is off.
        if(!playerCar) {
            GameObject playerCarObj = GameObject.FindGameObjectWithTag("Player");
            if(!playerCarObj) return;
            playerCar = playerCarObj.transform;

        }

        Vector3 toPlayerVector = (playerCar.position - this.transform.position).normalized;

        angleToPlayer = Vector3.SignedAngle(toPlayerVector, this.transform.forward, Vector3.up);

        float angleInput = 0.0f;

        // Check for obstacle Ahead
        Physics.Raycast(transform.position + transform.forward * 10.0f, transform.forward, avoidanceRayCastDistance);

        // Check for obstacle to the sides
        Physics.Raycast(transform.position + transform.forward * 10.0f, Quaternion.AngleAxis(avoidanceRayCastAngle, transform.up) * transform.forward, avoidanceRayCastDistance);
        Physics.Raycast(transform.position + transform.forward * 10.0f, Quaternion.AngleAxis(-avoidanceRayCastAngle, transform.up) * transform.forward, avoidanceRayCastDistance);

            // Steering aims at the player. The signed angle is negated and divided by 30, so 15°
            // off gives 0.5 of full lock and 30° or more saturates at ±1.
            angleInput = Mathf.Clamp(-angleToPlayer/30.0f, -1.0f, 1.0f);
            //Avoid obstacles
            float scanDist = Mathf.Max(10.0f, currentVelocity * 2.0f);
            if(obstacles == null) {
                // The tagged obstacle list is fetched on first use and reused afterwards.
                obstacles = GameObject.FindGameObjectsWithTag("Obstacle");
            }
            foreach(GameObject go in obstacles) {
                Vector3 dir = go.transform.position - transform.position;
                if(dir.sqrMagnitude < (scanDist * scanDist)) {
                    // x measures how far toward the car's left the obstacle lies and y how far
                    // ahead, both taken from the unit direction.
                    Vector2 coords = 
                        new Vector2( Vector3.Dot(-transform.right, dir.normalized), 
                                    Vector3.Dot(transform.forward, dir.normalized) );
                    if(coords.y > 0.0f) {
                        // Only obstacles ahead affect steering. Each adds sign(x) × 2y, so an
                        // obstacle almost straight ahead can add nearly ±2 before the later clamp.
                        float impact = Mathf.Sign(coords.x) * coords.y * 2.0f;
                        angleInput += impact;
                    }
                }
            }


        // Smooths steering toward the target at a rate of deltaTime / 0.1. At 60 fps each frame
        // closes about a sixth of the gap.
        horizontalInput = Mathf.Lerp(horizontalInput, angleInput, Time.deltaTime/.1f);


        //Adjust velocity to increase/decrease
        desiredVelocity = Mathf.Clamp(maxSpeed * (1.0f - Mathf.Abs(angleInput)), 2.0f, 50.0f);

        // Throttle ramps up by 0.03 per frame below the target and down by 0.02 above it. It is
        // then clamped to 0–1, so the AI throttle is never negative.
        if(currentVelocity < desiredVelocity) {
            verticalInput += 0.03f;
        }

        if(currentVelocity > desiredVelocity) {
           verticalInput -= 0.02f;
        }

        verticalInput = Mathf.Clamp(verticalInput, 0.0f, 1.0f);
        horizontalInput = Mathf.Clamp(horizontalInput, -1.0f, 1.0f);

        distanceToPlayer = (playerCar.position - this.transform.position).magnitude;

        //Determine whether to fire
        if((Mathf.Abs(angleToPlayer) < 40.0f && distanceToPlayer < firingDistance) || distanceToPlayer < 25.0f)
            isFiring = true;
        else 
            isFiring = false;
    }

    void ReadHumanInputs()
    {
        //Read the driving input
        drivingInputValue = this.drivingInput.action.ReadValue<Vector2>();

        // Human input uses x for steering and y for throttle.
        horizontalInput = drivingInputValue.x;
        verticalInput = drivingInputValue.y;

        //If we are going over the speed, do not allow a positive increase.
        if(currentVelocity > maxSpeed) {
            //Allow driving backwards, but not forwards.
            verticalInput = Mathf.Min(verticalInput, 0.0f);
        }

        // Any positive value on the brake or fire action counts as pressed.
        isBraking = brakingInput.action.ReadValue<float>() > 0.0f;
        isFiring = firingInput.action.ReadValue<float>() > 0.0f;
    }

    void HandleMotor()
    {
        // Front and rear mean the first and last entries of each side's list, and AllWheel drives
        // every live collider. Torque is throttle × motorForce, so 0.5 × 100 gives 50.
        switch(driveStyle) {
            case DriveStyle.FrontWheelOnly:
                if(leftWheelColliders.Count > 0 && leftWheelColliders[0] != null && !leftWheelColliders[0].IsDestroyed()) leftWheelColliders[0].motorTorque = verticalInput * motorForce;
                if(rightWheelColliders.Count > 0 && rightWheelColliders[0] != null && !rightWheelColliders[0].IsDestroyed()) rightWheelColliders[0].motorTorque = verticalInput * motorForce;
                break;
            case DriveStyle.RearWheelOnly:
                if(leftWheelColliders.Count > 0 && leftWheelColliders[leftWheelColliders.Count-1] != null && !leftWheelColliders[leftWheelColliders.Count-1].IsDestroyed()) leftWheelColliders[leftWheelColliders.Count-1].motorTorque = verticalInput * motorForce;
                if(rightWheelColliders.Count > 0 && rightWheelColliders[rightWheelColliders.Count-1] != null && !rightWheelColliders[rightWheelColliders.Count-1].IsDestroyed()) rightWheelColliders[rightWheelColliders.Count-1].motorTorque = verticalInput * motorForce;
                break;
            case DriveStyle.AllWheel:
                
                foreach(WheelCollider wheel in leftWheelColliders) {
                    if(wheel != null && !wheel.IsDestroyed()) wheel.motorTorque = verticalInput * motorForce;
                }
                foreach(WheelCollider wheel in rightWheelColliders) {
                    if(wheel != null && !wheel.IsDestroyed()) wheel.motorTorque = verticalInput * motorForce;
                }
                break;
        }
        
        // Braking is all-or-nothing: full brakeForce goes to every live collider while pressed,
        // and zero otherwise.
        currentBrakeForce = isBraking ? brakeForce : 0f;
        ApplyBraking();
    }

    void ApplyBraking()
    {
        foreach(WheelCollider wheel in leftWheelColliders) {
            if(wheel != null && !wheel.IsDestroyed()) wheel.brakeTorque = currentBrakeForce;
        }
        foreach(WheelCollider wheel in rightWheelColliders) {
            if(wheel != null && !wheel.IsDestroyed()) wheel.brakeTorque = currentBrakeForce;
        }

    }

    void HandleSteering()
    {
        // Every steerable wheel gets the same angle; input -0.5 with a 30° maximum gives -15°.
        currentSteerAngle = maxSteerAngle * horizontalInput;
        for(int i=0; i<leftWheelColliders.Count; i++) {
            if(leftWheelSteerable[i] && leftWheelColliders[i] != null && !leftWheelColliders[i].IsDestroyed()) leftWheelColliders[i].steerAngle = currentSteerAngle;
        }
        for(int i=0; i<rightWheelColliders.Count; i++) {
            if(rightWheelSteerable[i] && rightWheelColliders[i] != null && !rightWheelColliders[i].IsDestroyed()) rightWheelColliders[i].steerAngle = currentSteerAngle;
        }
    }

    void UpdateSingleWheel(WheelCollider wheelCollider, Transform wheelTransform)
    {
        Vector3 pos;
        Quaternion rot;
        wheelCollider.GetWorldPose(out pos, out rot);
        wheelTransform.position = pos;
        wheelTransform.rotation = rot;
    }

    /// <summary>
    /// Copies each collider's simulated pose onto the mesh at the same index. Destroyed colliders
    /// and destroyed meshes are skipped.
    /// </summary>
    void UpdateWheels()
    {
        for(int i=0; i<leftWheelColliders.Count; i++) {
            if(leftWheelColliders[i] != null && !leftWheelColliders[i].IsDestroyed()) {
                if(leftWheelTransforms[i] && !leftWheelTransforms[i].gameObject.IsDestroyed()) 
                    UpdateSingleWheel(leftWheelColliders[i], leftWheelTransforms[i]);
            }
        }
        for(int i=0; i<rightWheelColliders.Count; i++) {
            if(rightWheelColliders[i] != null && !rightWheelColliders[i].IsDestroyed()) {
                if(rightWheelTransforms[i] && !rightWheelTransforms[i].gameObject.IsDestroyed()) 
                    UpdateSingleWheel(rightWheelColliders[i], rightWheelTransforms[i]);
            }
        }
    }

    /// <summary>
    /// Rebuilds all six lists from scratch. Each wheel object needs a BCWheel component, whose
    /// steer flag and radius are copied. Colliders are created only when a prefab is set; they are
    /// parented under a child named "WheelColliders", and each BCWheel is linked to its new
    /// collider. Without a prefab the collider lists stay empty, so no wheel is driven.
    /// </summary>
    public void AddWheelColliders(List<GameObject> leftWheels, List<GameObject> rightWheels) {
        leftWheelSteerable = new List<bool>();
        rightWheelSteerable = new List<bool>();
        leftWheelColliders = new List<WheelCollider>();
        rightWheelColliders = new List<WheelCollider>();
        leftWheelTransforms = new List<Transform>();
        rightWheelTransforms = new List<Transform>();
        foreach(GameObject wheel in leftWheels) {
            leftWheelTransforms.Add(wheel.transform);
            leftWheelSteerable.Add(wheel.GetComponent<BCWheel>().doesSteering);
        }
        foreach(GameObject wheel in rightWheels) {
            rightWheelTransforms.Add(wheel.transform);
            rightWheelSteerable.Add(wheel.GetComponent<BCWheel>().doesSteering);
        }
        if(wheelCollisionPrefab != null) {
            Transform parent = gameObject.transform.Find("WheelColliders");
            foreach(Transform wheel in leftWheelTransforms) {
                GameObject collisionWheel = GameObject.Instantiate(wheelCollisionPrefab, wheel.position, wheel.rotation, parent);
                leftWheelColliders.Add(collisionWheel.GetComponent<WheelCollider>());
                wheel.GetComponent<BCWheel>().wheel = collisionWheel.GetComponent<WheelCollider>();
                collisionWheel.GetComponent<WheelCollider>().radius = wheel.GetComponent<BCWheel>().wheelRadius;
            }
            foreach(Transform wheel in rightWheelTransforms) {
                GameObject collisionWheel = GameObject.Instantiate(wheelCollisionPrefab, wheel.position, wheel.rotation, parent);
                rightWheelColliders.Add(collisionWheel.GetComponent<WheelCollider>());
                wheel.GetComponent<BCWheel>().wheel = collisionWheel.GetComponent<WheelCollider>();
                collisionWheel.GetComponent<WheelCollider>().radius = wheel.GetComponent<BCWheel>().wheelRadius;
            }
        }
    }

    
    /// <summary>
    /// Destroys the collider objects and replaces every list with an empty one. It returns early
    /// when the left collider list is null.
    /// </summary>
    public void ResetWheelColliders() {
        if(leftWheelColliders == null) return;
        foreach(WheelCollider wheel in leftWheelColliders) {
            if(wheel != null)
                Destroy(wheel.gameObject);
        }

        foreach(WheelCollider wheel in rightWheelColliders) {
            if(wheel != null)
                Destroy(wheel.gameObject);
        }

        // Instead of null, put in blank lists
        leftWheelSteerable = new List<bool>();
        rightWheelSteerable = new List<bool>();
        leftWheelColliders = new List<WheelCollider>();
        rightWheelColliders = new List<WheelCollider>();
        leftWheelTransforms = new List<Transform>();
        rightWheelTransforms = new List<Transform>();
        
    }
    /// <summary>
    /// Filled on first use by DetermineAIInputs.
    /// </summary>
    GameObject[] obstacles; //List of obstacles in the scene
}
