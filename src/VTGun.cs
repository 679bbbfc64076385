/*
 * Rotatable gun block that adds its BCGun to the grid's gun list on placement and takes it out on
 * removal, so VoxelGrid.FireGuns reaches every mounted gun.
 */
using UnityEngine;

public class VTGun : VTRotable
{
    public override void PlaceBlock(int variant, VoxelGrid grid, Vector3Int pos)
    {
        base.PlaceBlock(variant, grid, pos);
        // The gun list exists only on grids set up as vehicles, so on other grids the gun is
        // placed but never registered.
        if (grid.guns != null)
        {
            BCGun g = grid.GetVoxelAt(pos).gameObject.GetComponent<BCGun>();
            if (g != null)
            {
                grid.guns.Add(g);
            }
        }
    }
    public override void RemoveBlock(int variant, VoxelGrid grid, Vector3Int pos)
    {
        base.RemoveBlock(variant, grid, pos);
        // Destroy only takes effect at the end of the frame, so the removed block's object still
        // answers GetComponent here.
        if (grid.guns != null)
        {
            BCGun g = grid.GetVoxelAt(pos).gameObject.GetComponent<BCGun>();
            if (g != null)
            {
                grid.guns.Remove(g);
            }
        }
    }
}
