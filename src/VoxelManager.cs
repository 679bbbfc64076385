/*
 * Holds every voxel type in a list and gives each its position in that list as its typeIndex,
 * which is the number stored in grid cells. Other code reaches the list through the static
 * instance.
 */
using UnityEngine;

public class VoxelManager : MonoBehaviour
{
    public static VoxelManager instance;

    public VoxelType[] voxelTypes;

    private void Awake()
    {
        instance = this;
        for (int i = 0; i < voxelTypes.Length; i++)
        {
            // Null slots are skipped, and their indexes still count.
            if (voxelTypes[i] != null)
            {
                voxelTypes[i].typeIndex = i;
            }
        }
    }
}
