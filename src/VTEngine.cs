/*
 * Rotatable block that adds its enginePower to the grid's total when placed and subtracts it when
 * removed. VoxelGrid.Update turns that total into motor force and top speed.
 */
using UnityEngine;

public class VTEngine : VTRotable
{
    public float enginePower;

    public override void PlaceBlock(int variant, VoxelGrid grid, Vector3Int pos)
    {
        base.PlaceBlock(variant, grid, pos);
        // Placing and removing must stay paired, or the grid's total drifts.
        grid.enginePower += enginePower;
    }

    public override void RemoveBlock(int variant, VoxelGrid grid, Vector3Int pos)
    {
        base.RemoveBlock(variant, grid, pos);
        grid.enginePower -= enginePower;
    }
}
