/*
 * Exercises the two camera modes, the orbit camera used for driving and the builder camera used in
 * the editor, plus the Billboard component. The build-mode tests enter the editor scene, press
 * Switch, and then use Aim to place the builder so that its forward ray meets a chosen cell offset
 * from the grid centre. Place, Remove, Rotate and Next are pressed through the Building action
 * map, and the static inventory array is read directly to follow block counts.
 */
using UnityEngine;
using Xunit;

public class CameraTests
{
    [Fact]
    public void OrbitCameraKeepsItsDistanceWithPitchClampedAndShiftFreesTheCursor()
    {
        Game.Load("GameScene");
        OrbitCamera orbit = Game.Find<OrbitCamera>();
        // One huge vertical look must still leave the pitch clamped at 80 degrees while the camera
        // stays orbitDistance from the pivot above the player.
        Game.Action("Driving", "Look").Set(new Vector2(0, -1000));
        Host.Run(0.1f);
        Vector3 pivot = Game.Player.transform.position + orbit.pivotOffset;
        Assert.Equal(orbit.orbitDistance, (orbit.transform.position - pivot).magnitude, 3);
        Assert.Equal(80, orbit.transform.rotation.eulerAngles.x, 2);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // Holding left shift must unlock the cursor on the next frame.
        Host.PressKey(KeyCode.LeftShift);
        Host.Frame();
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Fact]
    public void SwitchTogglesTheCamerasAndTheActionMaps()
    {
        Game.Load("EditorScene");
        CameraBuilder builder = Game.Find<CameraBuilder>();
        OrbitCamera orbit = Game.Find<OrbitCamera>();
        // Switch exists in both maps, so each press goes to whichever map is enabled at that
        // moment.
        Game.Press("Driving", "Switch");
        Assert.True(builder.enabled);
        Assert.False(orbit.enabled);
        Assert.True(Game.Action("Building", "Place").enabled);
        Assert.False(Game.Action("Driving", "Drive").enabled);
        Game.Press("Building", "Switch");
        Assert.False(builder.enabled);
        Assert.True(orbit.enabled);
        Assert.True(Game.Action("Driving", "Drive").enabled);
    }

    /// <summary>
    /// Each build-mode test starts from a fresh editor scene that has already switched into
    /// building.
    /// </summary>
    static CameraBuilder BuildMode()
    {
        Game.Load("EditorScene");
        Game.Press("Driving", "Switch");
        return Game.Find<CameraBuilder>();
    }

    /// <summary>Puts the builder, looking along +z, placeDistance short of the cell.</summary>
    static void Aim(CameraBuilder builder, int x, int y, int z) =>
        builder.transform.position = new Vector3(x, y, z - builder.placeDistance);

    [Fact]
    public void PlaceTakesTheSelectedTypeFromTheInventoryWhereItFits()
    {
        CameraBuilder builder = BuildMode();
        VoxelGrid grid = Game.PlayerGrid;
        // With no wheels in stock (index 2), a placement must leave the cell empty (-1).
        Inventory.inventory[2] = 0;
        Aim(builder, 0, 0, -2);
        Game.Press("Building", "Place");
        Assert.Equal(-1, grid.GetVoxelAt(Game.Cell(grid, 0, 0, -2)).type);

        Inventory.inventory[2] = 2;
        Aim(builder, 0, 0, -1);
        Game.Press("Building", "Place");
        // Aiming at the occupied cell (0,0,-1) and at z 40, past the grid edge, must both leave
        // the stock at 2.
        Aim(builder, 0, 0, 40);
        Game.Press("Building", "Place");
        Assert.Equal(2, Inventory.inventory[2]);
        Aim(builder, 0, 0, -2);
        Game.Press("Building", "Place");
        Assert.Equal(2, grid.GetVoxelAt(Game.Cell(grid, 0, 0, -2)).type);
        Assert.Equal(1, Inventory.inventory[2]);

        // Switching back to driving rebuilds the wheel list: the new wheel makes five, and each
        // one must have its WheelCollider set up.
        Game.Press("Building", "Switch");
        Assert.Equal(5, grid.wheels.Count);
        Assert.All(grid.wheels, w => Assert.NotNull(w.GetComponent<BCWheel>().wheel));
    }

    [Fact]
    public void RemoveGivesTheBlockBackButLeavesTheCoreAndRotateAndNextStep()
    {
        CameraBuilder builder = BuildMode();
        VoxelGrid grid = Game.PlayerGrid;
        int wheels = Inventory.inventory[2];
        // Removing a wheel must return it to stock.
        Aim(builder, 1, 0, 1);
        Game.Press("Building", "Remove");
        Assert.Equal(-1, grid.GetVoxelAt(Game.Cell(grid, 1, 0, 1)).type);
        Assert.Equal(wheels + 1, Inventory.inventory[2]);
        // The core at the centre cell stays type 1 even when Remove is pressed on it.
        Aim(builder, 0, 0, 0);
        Game.Press("Building", "Remove");
        Assert.Equal(1, grid.GetVoxelAt(grid.center).type);

        Game.Press("Building", "Rotate");
        Assert.Equal(1, builder.variant);
        Game.Press("Building", "Next");
        Assert.Equal(3, builder.selectedType);
        // Four more presses of each wrap both counters: the variant returns to 1 after a full
        // cycle of four, and the type goes 4, 5, 6 and then back to 2.
        for (int i = 0; i < 4; i++)
        {
            Game.Press("Building", "Rotate");
            Game.Press("Building", "Next");
        }
        Assert.Equal(1, builder.variant);
        Assert.Equal(2, builder.selectedType);
    }

    [Fact]
    public void BillboardFacesAlongTheCameraForward()
    {
        Game.Load("GameScene");
        Billboard billboard = new GameObject("Label").AddComponent<Billboard>();
        Game.Action("Driving", "Look").Set(new Vector2(2, 1));
        Host.Run(0.1f);
        // The billboard must face the same way as the main camera, not toward it.
        Game.Near(Camera.main.transform.forward, billboard.transform.forward);
    }
}
