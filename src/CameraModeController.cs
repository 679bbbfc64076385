/*
 * Toggles between the build camera and the orbit driving camera when any of the switchButtons
 * actions starts, and switches the player's PlayerInput to the matching action map. Update keeps
 * looking up the PlayerInput on the Player-tagged object each frame until it finds one.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class CameraModeController : MonoBehaviour
{
    public CameraBuilder buildMode;
    public OrbitCamera driveMode;
    public PlayerInput input;
    public InputActionReference[] switchButtons;


    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// Handlers are added on enable and removed on disable, so a disabled controller ignores the
    /// buttons and re-enabling does not subscribe twice.
    /// </summary>
    private void OnEnable()
    {
        foreach(var action in switchButtons)
        {
            action.action.started += OnSwitch;
        }
    }
    private void OnDisable()
    {
        foreach (var action in switchButtons)
        {
            action.action.started -= OnSwitch;
        }
    }

    private void OnSwitch(InputAction.CallbackContext obj)
    {
        // Nothing to switch until Update has found the player's input.
        if (input == null)
        {
            return;
        }
       if (buildMode.isActiveAndEnabled)
        {
            buildMode.enabled = false;
            driveMode.enabled = true;
            input.SwitchCurrentActionMap("Driving");
        }
        else
        {
            driveMode.enabled = false;
            buildMode.enabled = true;
            input.SwitchCurrentActionMap("Building");
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (input == null)
        {
            var player = GameObject.FindGameObjectWithTag("Player");
            if (player == null)
            {
                return;
            }
            input = player.GetComponent<PlayerInput>();
        }
    }
   
}
