/*
 * Exercises VoxelGrid directly: placing and removing each block type, cells claimed by two-cell
 * blocks, template strings, damage, falling off and resetting. Block types are read from cells
 * offset from the grid centre. A value of -1 means an empty cell, and 0 means a cell claimed by a
 * neighbouring block, whose parent field names the root cell. Most tests start from the player car
 * that GameScene builds from template 0, and several compare a grid's records with
 * Scenes.templates to show that building a car and writing it back agree.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GridTests
{
    static int Type(VoxelGrid grid, int x, int y, int z) => grid.GetVoxelAt(Game.Cell(grid, x, y, z)).type;

    [Fact]
    public void EachKindOfBlockClaimsItsCellsAndUpdatesTheGrid()
    {
        Game.Load("GameScene");
        VoxelGrid grid = Game.PlayerGrid;
        float mass = grid.rigidbody.mass;
        Vector3 centre = grid.rigidbody.centerOfMass;

        // A body block (type 1) adds 10 to the mass, so the centre of mass moves to (old centre ×
        // old mass + (0,0,2) × 10) / (mass + 10).
        grid.PlaceBlock(1, 0, Game.Cell(grid, 0, 0, 2));
        Assert.Equal(1, Type(grid, 0, 0, 2));
        Game.Near(new Vector3(0, 0, 2), Game.Block<Transform>(grid, 0, 0, 2).localPosition);
        Assert.Equal(mass + 10, grid.rigidbody.mass, 3);
        Game.Near((centre * mass + new Vector3(0, 0, 20)) / (mass + 10), grid.rigidbody.centerOfMass);

        // Type 6 also claims the cell at x+1, storing it as type 0 with the root as its parent;
        // removing that claimed cell removes the whole block.
        grid.PlaceBlock(6, 0, Game.Cell(grid, 0, -1, 0));
        Assert.Equal(0, Type(grid, 1, -1, 0));
        Assert.Equal(Game.Cell(grid, 0, -1, 0), grid.GetVoxelAt(Game.Cell(grid, 1, -1, 0)).parent);
        grid.RemoveBlock(Game.Cell(grid, 1, -1, 0));
        Assert.Equal(-1, Type(grid, 0, -1, 0));
        Assert.Equal(-1, Type(grid, 1, -1, 0));

        float power = grid.enginePower;
        int guns = grid.guns.Count;
        int wheels = grid.wheels.Count;
        // The engine (3) adds 2 to enginePower, the gun (4) adds one gun, and the wheel (2) adds
        // one wheel under the Wheels object; removing each one restores the counts.
        grid.PlaceBlock(3, 0, Game.Cell(grid, 0, 2, 0));
        grid.PlaceBlock(4, 0, Game.Cell(grid, 0, 2, 1));
        grid.PlaceBlock(2, 0, Game.Cell(grid, 0, 2, -2));
        Assert.Equal(power + 2, grid.enginePower);
        Assert.Equal(guns + 1, grid.guns.Count);
        Assert.Equal(wheels + 1, grid.wheels.Count);
        Assert.Equal("Wheels", Game.Block<Transform>(grid, 0, 2, -2).parent.name);
        grid.RemoveBlock(Game.Cell(grid, 0, 2, 0));
        grid.RemoveBlock(Game.Cell(grid, 0, 2, 1));
        grid.RemoveBlock(Game.Cell(grid, 0, 2, -2));
        Assert.Equal(power, grid.enginePower);
        Assert.Equal(guns, grid.guns.Count);
        Assert.Equal(wheels, grid.wheels.Count);

        // A spike over the new body block replaces it.
        mass = grid.rigidbody.mass;
        grid.PlaceBlock(5, 0, Game.Cell(grid, 0, 0, 2));
        Assert.Equal(5, Type(grid, 0, 0, 2));
        // The mass loses the body block's 10 and gains the spike's 5.
        Assert.Equal(mass - 10 + 5, grid.rigidbody.mass, 3);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    public void RotatedBlockClaimsTheCellItsModelPointsTo(int variant)
    {
        Game.Load("GameScene");
        VoxelGrid grid = Game.PlayerGrid;
        Vector3Int root = Game.Cell(grid, 0, -2, 0);
        grid.PlaceBlock(3, variant, root);
        // The engine's second cell is one step back of its model.
        Vector3 back = grid.GetVoxelAt(root).gameObject.transform.localRotation * new Vector3(0, 0, -1);
        // Rounding snaps the rotated unit vector to the offset of one neighbouring cell; only x
        // and z are used.
        Vector3Int cell = root + new Vector3Int(Mathf.RoundToInt(back.x), 0, Mathf.RoundToInt(back.z));
        Assert.Equal(0, grid.GetVoxelAt(cell).type);
        Assert.Equal(root, grid.GetVoxelAt(cell).parent);
    }

    [Fact]
    public void GridCentreIsTheMiddleCellSoRecordsReachBothEdges()
    {
        Game.Load("GameScene");
        VoxelGrid grid = Game.PlayerGrid;
        // With the centre at 25 on each axis, offsets from -25 to 25 reach both index 0 and index
        // 50.
        Assert.Equal(new Vector3Int(25, 25, 25), grid.center);
        // Records are split by colons, and each one gives an x, y, z offset, a type and a fifth
        // field.
        TemplateManager.ApplyTemplateStringToGrid("25,0,0,1,0:-25,0,0,1,0", grid, grid.center);
        Assert.Equal(1, grid.GetVoxelAt(new Vector3Int(50, 25, 25)).type);
        Assert.Equal(1, grid.GetVoxelAt(new Vector3Int(0, 25, 25)).type);
    }

    [Fact]
    public void CarBuiltFromTemplateWritesTheSameRecordsBack()
    {
        Game.Load("GameScene");
        // Writing the grid back must give exactly the template string it was built from.
        Assert.Equal(Scenes.templates[0], TemplateManager.CreateTemplateFromGrid(Game.PlayerGrid));
    }

    [Fact]
    public void GridAppliesItsTemplateIndexOnStart()
    {
        Game.Load("GameScene");
        // The new grid gets its wheels list before its first frame, the point at which it applies
        // template 2.
        VoxelGrid grid = new GameObject("Wreck").AddComponent<VoxelGrid>();
        grid.templateIndex = 2;
        grid.wheels = new List<GameObject>();
        Host.Frame();
        Assert.Equal(Scenes.templates[2], TemplateManager.CreateTemplateFromGrid(grid));
    }

    [Fact]
    public void VoxelTemplatePlacesItsBlocksAndAMalformedRecordPlacesNone()
    {
        Game.Load("GameScene");
        VoxelGrid grid = Game.PlayerGrid;
        VoxelTemplate template = new GameObject("Template").AddComponent<VoxelTemplate>();
        // The second record places type 6, which also claims x+1 as type 0.
        template.templateString = "0,-1,0,5,0:0,-2,0,6,0";
        template.ApplyTemplate(grid, grid.center);
        Assert.Equal(5, Type(grid, 0, -1, 0));
        Assert.Equal(0, Type(grid, 1, -2, 0));

        // The second record has x as its type, so parsing throws, and the cell named by the valid
        // first record must still be empty.
        Assert.Throws<FormatException>(() => TemplateManager.ApplyTemplateStringToGrid("0,0,2,1,0:0,0,3,x,0", grid, grid.center));
        Assert.Equal(-1, Type(grid, 0, 0, 2));
    }

    [Fact]
    public void BlockAtZeroHitPointsIsRemovedWithItsSound()
    {
        Game.Load("GameScene");
        VoxelGrid grid = Game.PlayerGrid;
        BlockComponent gun = Game.Block<BlockComponent>(grid, 0, 1, 1);
        // The gun block has 10 hit points: ApplyDamage returns false after 9, then true on the
        // tenth point, which removes the block and plays BlockDestroyed.
        Assert.False(gun.ApplyDamage(9));
        Assert.True(gun.ApplyDamage(1));
        Assert.Equal(-1, Type(grid, 0, 1, 1));
        Assert.NotEmpty(Game.Playing("BlockDestroyed"));
    }

    [Fact]
    public void BlocksCutOffFromTheCentreFallOffOnTheNextFrame()
    {
        Game.Load("GameScene");
        VoxelGrid grid = Game.PlayerGrid;
        // Removing (0,0,1) cuts the wheels at (±1,0,1) off from the core; they stay in place until
        // the next frame and then fall off, while the gun at (0,1,1) remains.
        grid.RemoveBlock(Game.Cell(grid, 0, 0, 1));
        Assert.Equal(2, Type(grid, 1, 0, 1));
        Host.Frame();
        Assert.Equal(-1, Type(grid, 1, 0, 1));
        Assert.Equal(-1, Type(grid, -1, 0, 1));
        Assert.Equal(4, Type(grid, 0, 1, 1));
    }

    [Fact]
    public void CarThatLosesItsCoreCrumblesAndIsDestroyed()
    {
        Game.Load("GameScene");
        VoxelGrid grid = Game.PlayerGrid;
        // Losing the core makes the grid non-functional after one frame; the object still exists
        // at 0.5 s and is gone by 1.5 s.
        Game.Block<BlockComponent>(grid, 0, 0, 0).ApplyDamage(999);
        Host.Frame();
        Assert.False(grid.isFunctional);
        Host.Run(0.5f);
        Assert.True(grid);
        Host.Run(1);
        Assert.False(grid);
    }

    [Fact]
    public void DestroyedPartsAreKeptByChanceInBattleAndAlwaysInABuildLevel()
    {
        Game.Load("GameScene");
        VoxelGrid grid = Game.PlayerGrid;
        int wheels = Inventory.inventory[2];
        // At keep chance 0 a destroyed wheel does not return to stock; at chance 1 a wheel does,
        // with the Pickup sound, while the destroyed body block here does not.
        Inventory.instance.blockKeepChance = 0;
        Game.Block<BlockComponent>(grid, 1, 0, 1).ApplyDamage(999);
        Assert.Equal(wheels, Inventory.inventory[2]);
        Inventory.instance.blockKeepChance = 1;
        int bodies = Inventory.inventory[1];
        Game.Block<BlockComponent>(grid, 0, 0, -1).ApplyDamage(999);
        Assert.Equal(bodies, Inventory.inventory[1]);
        Game.Block<BlockComponent>(grid, -1, 0, 1).ApplyDamage(999);
        Assert.Equal(wheels + 1, Inventory.inventory[2]);
        Assert.NotEmpty(Game.Playing("Pickup"));

        // In the editor scene a destroyed wheel is kept even at chance 0.
        Game.Load("EditorScene");
        Inventory.instance.blockKeepChance = 0;
        Game.Block<BlockComponent>(Game.PlayerGrid, 1, 0, 1).ApplyDamage(999);
        Assert.Equal(wheels + 2, Inventory.inventory[2]);
    }

    [Fact]
    public void WheelKnowsItsSideAndSteersByItsPlaceAgainstTheCentreOfMass()
    {
        Game.Load("GameScene");
        BCWheel frontLeft = Game.Block<BCWheel>(Game.PlayerGrid, -1, 0, 1);
        BCWheel rearRight = Game.Block<BCWheel>(Game.PlayerGrid, 1, 0, -1);
        // The front left wheel reads below zero leftness and steers positive, and the rear right
        // wheel reads the opposite on both.
        Assert.True(frontLeft.CalculateLeftness() < 0);
        Assert.True(rearRight.CalculateLeftness() > 0);
        Assert.True(frontLeft.CalculateSteering() > 0);
        Assert.True(rearRight.CalculateSteering() < 0);
    }

    [Fact]
    public void ResetGridRestoresBodyBlocksAndPlacesTheRestAnew()
    {
        Game.Load("GameScene");
        VoxelGrid grid = Game.PlayerGrid;
        BlockComponent core = Game.Block<BlockComponent>(grid, 0, 0, 0);
        BlockComponent gun = Game.Block<BlockComponent>(grid, 0, 1, 1);
        core.ApplyDamage(5);
        gun.ApplyDamage(5);
        // ResetGrid heals the body core in place to 20 hit points, replaces the damaged gun with a
        // new object at 10, and leaves records that match template 0 again.
        grid.ResetGrid();
        Assert.Equal(20, core.hp);
        Assert.NotSame(gun, Game.Block<BlockComponent>(grid, 0, 1, 1));
        Assert.Equal(10, Game.Block<BlockComponent>(grid, 0, 1, 1).hp);
        Assert.Equal(Scenes.templates[0], TemplateManager.CreateTemplateFromGrid(grid));
    }
}
