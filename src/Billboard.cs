using UnityEngine;

[ExecuteInEditMode()]
public class Billboard : MonoBehaviour
{
    // Start is called before the first frame update
    Transform mainCameraTransform;
    void Start()
    {
        mainCameraTransform = Camera.main.transform;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Uses the camera's facing direction rather than its position, so every sprite stays
        // parallel to the screen.
        transform.LookAt(transform.position + mainCameraTransform.forward);
    }
}
