using UnityEngine;

/// <summary>
/// Wheel block. Registers the wheel with its grid so that SetupWheels gives it a wheel collider, and
/// parents it under WheelParent when the grid has one. Grids with a null wheel list are skipped.
/// </summary>
public class VTWheel : VTRotable
{
    public override void PlaceBlock(int variant, VoxelGrid grid, Vector3Int pos)
    {
        base.PlaceBlock(variant, grid, pos);
        if (grid.wheels != null)
        {
            grid.wheels.Add(grid.GetVoxelAt(pos).gameObject);
        }
    }

    public override void RemoveBlock(int variant, VoxelGrid grid, Vector3Int pos)
    {
        base.RemoveBlock(variant, grid, pos);
        if (grid.wheels != null)
        {
            grid.wheels.Remove(grid.GetVoxelAt(pos).gameObject);
        }
    }

    public override Transform GetWantedParent(VoxelGrid grid)
    {
        VoxelParenting vp = grid.GetComponent<VoxelParenting>();
        if (vp != null && vp.WheelParent != null)
        {
            return vp.WheelParent;
        }

        return base.GetWantedParent(grid);
    }
}
