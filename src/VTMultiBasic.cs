/*
 * Places a block that fills its own cell plus the extra cells listed in subBlocks. Extra cells are
 * marked as sub-cells (type 0) that point back to the main cell, and only the main cell holds the
 * prefab. Placement needs every covered cell empty; removal clears them all.
 */
using UnityEngine;

public class VTMultiBasic : VTBasic
{
    /// <summary>
    /// Offsets from the main cell to each extra cell the block covers.
    /// </summary>
    public Vector3Int[] subBlocks;
    public override void PlaceBlock(int variant, VoxelGrid grid, Vector3Int pos)
    {
        if (!CanPlaceBlock(variant, grid, pos))
        {
            // Every covered cell is cleared, so the whole of any block overlapping the new
            // footprint is removed first.
            grid.RemoveBlock(pos);
            foreach (Vector3Int offset in subBlocks)
            {
                grid.RemoveBlock(pos + offset);
            }
        }

        grid.SetBlock(typeIndex, variant, pos);
        foreach (Vector3Int offset in subBlocks)
        {
            // Sub-cells store the main cell's position, which GetParentBlock uses to turn a hit on
            // any part into the whole block.
            grid.SetSubobject(pos, pos + offset);
        }

        grid.GetVoxelAt(pos).gameObject = Instantiate(prefab, GetWantedParent(grid));
        grid.GetVoxelAt(pos).gameObject.transform.localPosition = grid.GetBlockPosition(pos);
    }

    public override bool CanPlaceBlock(int variant, VoxelGrid grid, Vector3Int pos)
    {
        foreach(Vector3Int offset in subBlocks)
        {
            // A sub-cell of another block (type 0) also counts as occupied.
            if (grid.GetVoxelAt(pos + offset).type >= 0)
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
            grid.SetBlock(-1, 0, pos + offset);
        }
    }
}
