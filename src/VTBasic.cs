/*
 * Places a block that fills one grid cell. The cell is recorded in the grid, then the type's
 * prefab is instantiated at the cell's offset from the grid centre. Removal destroys that object
 * and marks the cell empty.
 */
using UnityEngine;

public class VTBasic : VoxelType
{
    public override void PlaceBlock(int variant, VoxelGrid grid, Vector3Int pos)
    {
        if (!CanPlaceBlock(variant, grid, pos))
        {
            // An occupied cell is first cleared through the grid, which also handles the old
            // block's mass and any multi-cell parent.
            grid.RemoveBlock(pos);
        }

        grid.SetBlock(typeIndex, variant, pos);

        grid.GetVoxelAt(pos).gameObject = Instantiate(prefab, GetWantedParent(grid));
        grid.GetVoxelAt(pos).gameObject.transform.localPosition = grid.GetBlockPosition(pos);
    }

    public override bool CanPlaceBlock(int variant, VoxelGrid grid, Vector3Int pos)
    {
        // Only an empty cell (type -1) accepts a block.
        return grid.GetVoxelAt(pos).type < 0;
    }

    public override void RemoveBlock(int variant, VoxelGrid grid, Vector3Int pos)
    {
        Destroy(grid.GetVoxelAt(pos).gameObject);
        // Voxel is a class, so setting the field on the returned object changes the grid's own
        // cell.
        grid.GetVoxelAt(pos).type = -1;
    }
}
