/*
 * Multi-cell block that can face four directions. The variant gives the number of quarter turns
 * about Y, which rotate both the sub-cell offsets and the prefab. Placement, checks and removal
 * all rotate offsets by the same variant, so they touch the same cells.
 */
using UnityEngine;

public class VTRotable : VTMultiBasic
{
    public override void PlaceBlock(int variant, VoxelGrid grid, Vector3Int pos)
    {
        if (!CanPlaceBlock(variant, grid, pos))
        {
            grid.RemoveBlock(pos);
            foreach (Vector3Int offset in subBlocks)
            {
                // Offsets turn with the block: (1,0,0) with variant 1 becomes (0,0,-1), and with
                // variant 2 becomes (-1,0,0).
                grid.RemoveBlock(pos + VoxelGrid.ApplyBlockRotationToVector(offset, variant));
            }
        }
        

        grid.SetBlock(typeIndex, variant, pos);
        foreach (Vector3Int offset in subBlocks)
        {
            grid.SetSubobject(pos, pos + VoxelGrid.ApplyBlockRotationToVector(offset, variant));
        }

        grid.GetVoxelAt(pos).gameObject = Instantiate(prefab, GetWantedParent(grid));
        grid.GetVoxelAt(pos).gameObject.transform.localPosition = grid.GetBlockPosition(pos);
        // Variant 1 turns the prefab 90° about Y, matching the rotated offsets.
        grid.GetVoxelAt(pos).gameObject.transform.localRotation = Quaternion.Euler(0, 90 * variant, 0);
    }

    public override bool CanPlaceBlock(int variant, VoxelGrid grid, Vector3Int pos)
    {
        foreach (Vector3Int offset in subBlocks)
        {
            if (grid.GetVoxelAt(pos + VoxelGrid.ApplyBlockRotationToVector(offset, variant)).type >= 0)
            {
                return false;
            }
        }

        return grid.GetVoxelAt(pos).type < 0;
    }

    public override void RemoveBlock(int variant, VoxelGrid grid, Vector3Int pos)
    {
        Destroy(grid.GetVoxelAt(pos).gameObject);
        grid.SetBlock(-1, 0, pos);
        foreach (Vector3Int offset in subBlocks)
        {
            // The variant passed in must be the one used at placement, or other cells would be
            // cleared than were filled.
            grid.SetBlock(-1, 0, pos + VoxelGrid.ApplyBlockRotationToVector(offset, variant));
        }
    }
}
