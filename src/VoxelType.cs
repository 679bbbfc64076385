/*
 * Base for every kind of block a grid can hold. Subclasses decide which cells a block fills, how
 * it is checked and how it is removed. This base supplies the prefab, mass, hit points and the
 * transform that spawned objects go under.
 */
using UnityEngine;

public abstract class VoxelType : MonoBehaviour
{
    /// <summary>
    /// Set by VoxelManager to this type's position in its list, and written into grid cells to name
    /// the type.
    /// </summary>
    public int typeIndex;
    public string name;

    public GameObject prefab;
    public GameObject previewPrefab;

    public float mass;
    public float hitpoints;

    public abstract void PlaceBlock(int variant, VoxelGrid grid, Vector3Int pos);
    public abstract bool CanPlaceBlock(int variant, VoxelGrid grid, Vector3Int pos);
    public abstract void RemoveBlock(int variant, VoxelGrid grid, Vector3Int pos);

    /// <summary>
    /// Spawned blocks go under the grid's BodyParent when one is set, and otherwise straight under
    /// the grid's transform.
    /// </summary>
    public virtual Transform GetWantedParent(VoxelGrid grid)
    {
        VoxelParenting vp = grid.GetComponent<VoxelParenting>();
        if (vp != null)
        {
            Transform body = vp.BodyParent;
            if (body != null)
            {
                return body;
            }
        }

        return grid.transform;
    }
    
}
