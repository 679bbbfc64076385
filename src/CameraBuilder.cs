using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The build-mode camera. It flies around the player's car and places or removes blocks in the grid
/// cell placeDistance ahead of it, taking them from the inventory and giving them back.
/// </summary>
public class CameraBuilder : MonoBehaviour
{
    public InputActionReference moveAxis;
    public InputActionReference lookAxis;
    public InputActionReference placeButton;
    public InputActionReference removeButton;
    public InputActionReference rotateButton;
    public InputActionReference nextButton;

    public float moveSpeed = 10;
    public float lookSpeed = 20;
    public float placeDistance = 5;

    // 0 is the sub-cell marker and 1 the body block, neither of which the inventory holds.
    public int selectedType = 2;
    public int variant;

    private VoxelGrid grid;
    private GameObject preview;
    private Vector2 euler;

    private void OnEnable()
    {
        placeButton.action.started += OnPlace;
        removeButton.action.started += OnRemove;
        rotateButton.action.started += OnRotate;
        nextButton.action.started += OnNext;
    }

    /// <summary>
    /// Placing and removing blocks outside the scripted setup leaves the wheel colliders stale, so
    /// the grid is reset and its wheels set up again on leaving build mode.
    /// </summary>
    private void OnDisable()
    {
        placeButton.action.started -= OnPlace;
        removeButton.action.started -= OnRemove;
        rotateButton.action.started -= OnRotate;
        nextButton.action.started -= OnNext;

        Destroy(preview);
        preview = null;
        if (grid != null)
        {
            grid.ResetGrid();
            grid.SetupWheels();
        }
    }

    private void Update()
    {
        if (grid == null)
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player == null) return;
            grid = player.GetComponent<VoxelGrid>();
        }

        Vector2 look = lookAxis.action.ReadValue<Vector2>();
        euler += new Vector2(-look.y, look.x) * Time.deltaTime * lookSpeed;
        euler.x = Mathf.Clamp(euler.x, -80, 80);
        transform.rotation = Quaternion.Euler(euler.x, euler.y, 0);

        Vector2 move = moveAxis.action.ReadValue<Vector2>();
        transform.position += (transform.right * move.x + transform.forward * move.y) * Time.deltaTime * moveSpeed;

        if (preview == null)
        {
            preview = Instantiate(VoxelManager.instance.voxelTypes[selectedType].previewPrefab, grid.transform);
        }
        preview.transform.localPosition = grid.GetBlockPosition(TargetCell());
        preview.transform.localRotation = Quaternion.Euler(0, 90 * variant, 0);
    }

    private Vector3Int TargetCell()
    {
        Vector3 local = grid.transform.InverseTransformPoint(transform.position + transform.forward * placeDistance);
        return new Vector3Int(Mathf.RoundToInt(local.x), Mathf.RoundToInt(local.y), Mathf.RoundToInt(local.z)) + grid.center;
    }

    private bool InGrid(Vector3Int cell)
    {
        return cell.x >= 0 && cell.y >= 0 && cell.z >= 0 && cell.x < grid.width && cell.y < grid.width && cell.z < grid.width;
    }

    private void OnPlace(InputAction.CallbackContext context)
    {
        if (grid == null) return;
        Vector3Int cell = TargetCell();
        if (InGrid(cell) && Inventory.inventory[selectedType] > 0
            && VoxelManager.instance.voxelTypes[selectedType].CanPlaceBlock(variant, grid, cell))
        {
            grid.PlaceBlock(selectedType, variant, cell);
            Inventory.inventory[selectedType]--;
        }
    }

    /// <summary>
    /// Lethal damage removes the block the way a battle does, which returns it to the inventory in
    /// a build level. The centre core is never removed.
    /// </summary>
    private void OnRemove(InputAction.CallbackContext context)
    {
        if (grid == null) return;
        Vector3Int cell = TargetCell();
        if (!InGrid(cell)) return;
        Vector3Int root = grid.GetParentBlock(cell);
        if (grid.GetVoxelAt(root).type > 0 && root != grid.center)
        {
            BlockComponent block = grid.GetVoxelAt(root).gameObject.GetComponent<BlockComponent>();
            block.ApplyDamage(block.hp);
        }
    }

    private void OnRotate(InputAction.CallbackContext context)
    {
        variant = (variant + 1) % 4;
    }

    private void OnNext(InputAction.CallbackContext context)
    {
        selectedType = selectedType + 1 < VoxelManager.instance.voxelTypes.Length ? selectedType + 1 : 2;
        Destroy(preview);
        preview = null;
    }
}
