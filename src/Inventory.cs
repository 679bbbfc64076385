/*
 * Keeps a per-voxel-type count of blocks collected from destroyed blocks. The counts are static
 * and allocated only when still null, so they persist through later Awake calls.
 */
using UnityEngine;

public class Inventory : MonoBehaviour
{
    public static Inventory instance;
    public VoxelManager voxelManager;
    public float blockKeepChance = .5f;
    public static int[] inventory;
    private void Awake()
    {
        instance = this;
        if (inventory == null)
        {
            inventory = new int[voxelManager.voxelTypes.Length];
        }
    }
    /// <summary>
    /// Indexes 0 (sub-cells) and 1 (body blocks) never count. Other types are kept with probability
    /// blockKeepChance, for example half the time at 0.5, and always on a build level.
    /// </summary>
    public static void AttemptGrabDestroyedItem(int index)
    {
        if (index > 1)
        {
            if (Random.Range(0f, 1f) < instance.blockKeepChance || LevelInfo.isBuildLevel)
            {
                inventory[index] += 1;
                AudioManager.Instance.PlaySound("Pickup",Camera.main.transform);
            }
        }
    }
}
