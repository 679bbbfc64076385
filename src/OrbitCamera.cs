/*
 * Orbits the camera around a target, finding the "Player"-tagged object when none is set. Look
 * input turns pitch and yaw, and holding Left Shift releases the cursor lock. In relative mode the
 * base rotation eases toward the target's rotation with its roll dropped. The camera is then
 * placed orbitDistance behind the pivot along its own forward axis.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class OrbitCamera : MonoBehaviour {
    public Transform orbitTarget;
    public float orbitDistance = 10;
    public Vector3 pivotOffset = new Vector3(0, 0, 0);
    public bool isRelative = false;
    public float lookSpeed = 20;
    public InputActionReference lookAxis;
    private Vector2 euler;
    public float turnLerp = 0.5f;
    private Quaternion referenceRotation = Quaternion.identity;

    void Start(){
        
    }

    void Update() {
        if(Input.GetKey(KeyCode.LeftShift)) {
            Cursor.lockState = CursorLockMode.None;
        } else {
            Cursor.lockState = CursorLockMode.Locked;
        }

        if(!orbitTarget) {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if(!player) return;
            orbitTarget = player.transform;
        }
        
        if(isRelative) {
            referenceRotation = Quaternion.Lerp(referenceRotation, orbitTarget.rotation, Time.deltaTime * turnLerp);
            Vector3 rot = referenceRotation.eulerAngles;
            referenceRotation = Quaternion.Euler(rot.x, rot.y, 0.0f);
        }

        Vector2 input = lookAxis.action.ReadValue<Vector2>();

        // Vertical input changes pitch, inverted, and horizontal input changes yaw. Pitch is
        // clamped to ±80° so the view cannot pass over the pole.
        euler += new Vector2(-input.y, input.x) * Time.deltaTime * lookSpeed;
        euler.x = Mathf.Clamp(euler.x, -80, 80);

        transform.rotation = referenceRotation * Quaternion.Euler(euler.x, euler.y, 0);


    
        Vector3 pivot = orbitTarget.position + pivotOffset;

        // This line must follow the rotation update because it uses the new forward vector.
        transform.position = pivot - transform.forward * orbitDistance;

    }
}
