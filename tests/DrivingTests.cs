/*
 * Drives the voxel car controller, the AI driver, flip recovery and anti-roll, and then the
 * standalone four-wheel CarController. Input values are set on the Driving actions and frames are
 * run so that the controllers read them. Torques and steering are then read from the
 * WheelColliders of wheel blocks, which are found by their offset from the grid centre. Anti-roll
 * is checked through the list of forces the rigidbody receives. FourWheelCar builds a bare car in
 * the menu scene, so CarController runs with no voxel grid at all.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class DrivingTests
{
    /// <summary>
    /// Wheel blocks all sit at y 0, so a wheel is addressed by its x and z offset alone.
    /// </summary>
    static WheelCollider Wheel(VoxelGrid grid, int x, int z) => Game.Block<BCWheel>(grid, x, 0, z).wheel;

    [Fact]
    public void DriveTurnsTheRearWheelsSteersAndBrakesUnderTopSpeed()
    {
        Game.Load("GameScene");
        VoxelGrid grid = Game.PlayerGrid;
        VoxelCarController car = grid.GetComponent<VoxelCarController>();
        // Full throttle and full right steer are held together with the brake for 0.04 seconds.
        Game.Action("Driving", "Drive").Set(new Vector2(1, 1));
        Game.Action("Driving", "Brake").Set(new Vector2(1, 0));
        Host.Run(0.04f);
        // Only the rear wheels (z -1) get motor torque, the front right wheel turns by
        // maxSteerAngle, and every wheel gets brakeForce.
        Assert.Equal(car.motorForce, Wheel(grid, -1, -1).motorTorque);
        Assert.Equal(car.motorForce, Wheel(grid, 1, -1).motorTorque);
        Assert.Equal(0, Wheel(grid, 1, 1).motorTorque);
        Assert.Equal(car.maxSteerAngle, Wheel(grid, 1, 1).steerAngle);
        Assert.All(grid.wheels, w => Assert.Equal(car.brakeForce, w.GetComponent<BCWheel>().wheel.brakeTorque));

        // Above maxSpeed the rear motor torque drops to zero.
        grid.rigidbody.linearVelocity = new Vector3(0, 0, car.maxSpeed + 1);
        Host.Run(0.04f);
        Assert.Equal(0, Wheel(grid, -1, -1).motorTorque);
    }

    [Fact]
    public void MotorForceAndTopSpeedFollowMassAndEnginePower()
    {
        Game.Load("GameScene");
        VoxelGrid grid = Game.PlayerGrid;
        VoxelCarController car = grid.GetComponent<VoxelCarController>();
        // The default car gives a motorForce of 500 and a top speed of 25000 divided by the mass.
        Assert.Equal(500, car.motorForce);
        Assert.Equal(25000f / grid.rigidbody.mass, car.maxSpeed, 3);
        // Two engine blocks (type 3) raise enginePower, and after one frame motorForce becomes 1.5
        // × mass × enginePower.
        grid.PlaceBlock(3, 0, Game.Cell(grid, 0, -1, 0));
        grid.PlaceBlock(3, 0, Game.Cell(grid, 0, 2, 0));
        Host.Frame();
        Assert.Equal(1.5f * grid.rigidbody.mass * grid.enginePower, car.motorForce, 3);
    }

    /// <summary>
    /// Places the first enemy at z 100, turned 180 degrees, so it faces the player at the origin
    /// along -z.
    /// </summary>
    static VoxelGrid FacingAI()
    {
        Game.Load("GameScene");
        VoxelGrid enemy = Game.Enemies[0].GetComponent<VoxelGrid>();
        enemy.transform.position = new Vector3(0, 0, 100);
        enemy.transform.rotation = Quaternion.Euler(0, 180, 0);
        return enemy;
    }

    [Fact]
    public void AISteersTowardThePlayerAndAwayFromAnObstacleAhead()
    {
        VoxelGrid enemy = FacingAI();
        // For an enemy facing -z, world x -60 lies to its right, so it must steer right past 25
        // degrees; at x 60 it must steer left.
        Game.Player.transform.position = new Vector3(-60, 0, 40);
        Host.Run(0.5f);
        Assert.True(Wheel(enemy, 1, 1).steerAngle > 25);
        Game.Player.transform.position = new Vector3(60, 0, 40);
        Host.Run(0.5f);
        Assert.True(Wheel(enemy, 1, 1).steerAngle < -25);
        Game.Player.transform.position = Vector3.zero;
        // With the player dead ahead, an obstacle just in front and slightly to the enemy's left
        // (world x 3) must make it steer right.
        GameObject.FindGameObjectWithTag("Obstacle").transform.position = new Vector3(3, 0, 94);
        Host.Run(0.5f);
        Assert.True(Wheel(enemy, 1, 1).steerAngle > 25);
    }

    [Fact]
    public void AISlowsForSharpTurns()
    {
        VoxelGrid enemy = FacingAI();
        // Heading straight for the player, the rear wheel gets torque; once the player is behind
        // it at z 200, the sharp turn this needs cuts the torque to zero.
        enemy.rigidbody.linearVelocity = new Vector3(0, 0, -10);
        Host.Run(0.5f);
        Assert.True(Wheel(enemy, 1, -1).motorTorque > 0);
        Game.Player.transform.position = new Vector3(0, 0, 200);
        Host.Run(1.2f);
        Assert.Equal(0, Wheel(enemy, 1, -1).motorTorque);
    }

    [Fact]
    public void AIFiresWhenFacingThePlayerInRangeOrVeryClose()
    {
        VoxelGrid enemy = FacingAI();
        BCGun gun = enemy.guns[0];
        // Readies the gun, runs one frame, and reports a shot when the delay timer has restarted
        // below fireDelay.
        bool Fires(float playerZ)
        {
            Game.Player.transform.position = new Vector3(0, 0, playerZ);
            gun.delayElapsed = gun.fireDelay;
            Host.Frame();
            return gun.delayElapsed < gun.fireDelay;
        }
        // From z 100 facing -z: 90 ahead fires and 150 ahead does not, so the range lies between
        // them; 20 behind fires because it is very close, while 50 behind does not.
        Assert.True(Fires(10));
        Assert.False(Fires(-50));
        Assert.True(Fires(120));
        Assert.False(Fires(150));
    }

    [Fact]
    public void OverturnedCarShowsTheFlipPanelAndIsRightedInTwoPhases()
    {
        Game.Load("GameScene");
        GameObject player = Game.Player;
        GameObject enemy = Game.Enemies[0];
        GameObject panel = Host.Objects.First(g => g.name == "FlipPanel");
        player.transform.position = new Vector3(5, 0, 5);
        player.transform.rotation = Quaternion.Euler(0, 0, 120);
        enemy.transform.rotation = Quaternion.Euler(0, 0, 120);
        // Both cars lie at 120 degrees of roll; the panel is still hidden at 2.4 s and shown by
        // 2.6 s, so the delay ends between the two.
        Host.Run(2.4f);
        Assert.False(panel.activeSelf);
        Host.Run(0.2f);
        Assert.True(panel.activeSelf);

        // In the first phase Flip lifts the car to y 5 and stands it upright within 1.5 s. In the
        // second, once a wheel touches ground, it sets the car down at y 1, clears its velocity
        // and hides the panel.
        Game.Press("Driving", "Flip");
        Host.Run(1.5f);
        Game.Near(new Vector3(5, 5, 5), player.transform.position);
        Game.Near(Vector3.up, player.transform.up);
        player.GetComponent<Rigidbody>().linearVelocity = new Vector3(1, 2, 3);
        Wheel(Game.PlayerGrid, 1, 1).isGrounded = true;
        Host.Run(1.6f);
        Game.Near(new Vector3(5, 1, 5), player.transform.position);
        Assert.Equal(Vector3.zero, player.GetComponent<Rigidbody>().linearVelocity);
        Assert.False(panel.activeSelf);
        // The enemy must also be upright by now, without any input.
        Game.Near(Vector3.up, enemy.transform.up);

        // Landed on its wheels, then tipped in the air: the delay starts again.
        Wheel(Game.PlayerGrid, 1, 1).isGrounded = false;
        player.transform.rotation = Quaternion.Euler(0, 0, 45);
        Host.Run(0.1f);
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void AntiRollPushesUpTheCompressedSideAndSkipsAWheelShotOff()
    {
        Game.Load("GameScene");
        VoxelGrid grid = Game.PlayerGrid;
        grid.GetComponent<VoxelCarController>().hasAntiRoll = true;
        // Marks a wheel as grounded with its contact point depth below the wheel centre, so a
        // smaller depth means a more compressed suspension.
        WheelCollider Grounded(int x, int z, float depth)
        {
            WheelCollider wheel = Wheel(grid, x, z);
            wheel.isGrounded = true;
            wheel.groundHit = new WheelHit { point = wheel.transform.position + new Vector3(0, -depth, 0) };
            return wheel;
        }
        Grounded(-1, 1, 0.6f);
        WheelCollider rearLeft = Grounded(-1, -1, 0.8f);
        WheelCollider frontRight = Grounded(1, 1, 0.6f);
        // The front left wheel is shot off, so its grounded flag and contact point must be
        // ignored.
        Game.Block<BCWheel>(grid, -1, 0, 1).ApplyDamage(100);
        Host.Frame();
        // Clearing the forces after the first frame leaves only one frame's anti-roll: one
        // downward force on the less compressed rear left and one upward force on the front right.
        grid.rigidbody.forces.Clear();
        Host.Frame();
        Assert.Equal(2, grid.rigidbody.forces.Count);
        Game.Near(rearLeft.transform.position, grid.rigidbody.forces[0].position);
        Assert.True(grid.rigidbody.forces[0].force.y < 0);
        Game.Near(frontRight.transform.position, grid.rigidbody.forces[1].position);
        Assert.True(grid.rigidbody.forces[1].force.y > 0);
    }

    /// <summary>
    /// Builds a car with WheelColliders at ±1 in x and z, empty objects as wheel visuals, and the
    /// Driving actions as its inputs.
    /// </summary>
    static CarController FourWheelCar()
    {
        Game.Load("MainMenu");
        GameObject go = new GameObject("Car");
        go.AddComponent<Rigidbody>();
        CarController car = go.AddComponent<CarController>();
        WheelCollider Wheel(float x, float z)
        {
            var wheel = new GameObject("Wheel");
            wheel.transform.parent = go.transform;
            wheel.transform.localPosition = new Vector3(x, 0, z);
            return wheel.AddComponent<WheelCollider>();
        }
        car.frontLeftWheelCollider = Wheel(-1, 1);
        car.frontRightWheelCollider = Wheel(1, 1);
        car.rearLeftWheelCollider = Wheel(-1, -1);
        car.rearRightWheelCollider = Wheel(1, -1);
        car.frontLeftWheelTransform = new GameObject().transform;
        car.frontRightWheelTransform = new GameObject().transform;
        car.rearLeftWheelTransform = new GameObject().transform;
        car.rearRightWheelTransform = new GameObject().transform;
        car.drivingInput = InputActionReference.Create(Game.Action("Driving", "Drive"));
        car.brakingInput = InputActionReference.Create(Game.Action("Driving", "Brake"));
        return car;
    }

    [Fact]
    public void CarControllerDrivesSteersAndBrakesItsWheels()
    {
        CarController car = FourWheelCar();
        car.driveStyle = CarController.DriveStyle.FrontWheelOnly;
        // A half right steer must give 15 degrees on the front wheels, and front-wheel drive must
        // leave the rear motor torque at zero.
        Game.Action("Driving", "Drive").Set(new Vector2(0.5f, 1));
        Game.Action("Driving", "Brake").Set(new Vector2(1, 0));
        Host.Frame();
        Assert.Equal(car.motorForce, car.frontLeftWheelCollider.motorTorque);
        Assert.Equal(car.motorForce, car.frontRightWheelCollider.motorTorque);
        Assert.Equal(0, car.rearLeftWheelCollider.motorTorque);
        Assert.Equal(15, car.frontRightWheelCollider.steerAngle);
        Assert.Equal(0, car.rearRightWheelCollider.steerAngle);
        Assert.Equal(car.brakeForce, car.rearLeftWheelCollider.brakeTorque);
        Assert.Equal(car.brakeForce, car.frontRightWheelCollider.brakeTorque);
        // Each visual wheel transform is moved to its collider's world position.
        Game.Near(car.rearRightWheelCollider.transform.position, car.rearRightWheelTransform.position);

        // AllWheel then drives the rear wheels as well.
        car.driveStyle = CarController.DriveStyle.AllWheel;
        Host.Frame();
        Assert.Equal(car.motorForce, car.rearLeftWheelCollider.motorTorque);
    }

    [Fact]
    public void CarControllerRightsARolledOverCarInPlaceWithF()
    {
        CarController car = FourWheelCar();
        car.transform.position = new Vector3(5, 3, 7);
        // Upside down at (5,3,7), the car reports rolledOver after one frame; pressing F then
        // stands it upright at height 0 in the same x and z.
        car.transform.rotation = Quaternion.Euler(0, 0, 180);
        Host.Frame();
        Assert.True(car.rolledOver);
        Host.PressKey(KeyCode.F);
        Host.Frame();
        Game.Near(new Vector3(5, 0, 7), car.transform.position);
        Game.Near(Vector3.up, car.transform.up);
    }

    [Fact]
    public void CarControllerAntiRollPushesAtTheRearWheelOnTheGround()
    {
        CarController car = FourWheelCar();
        car.hasAntiRoll = true;
        WheelCollider wheel = car.rearLeftWheelCollider;
        wheel.isGrounded = true;
        // With a single rear wheel grounded, the car gets exactly one upward force at that wheel;
        // the right side is checked the same way after the forces are cleared.
        wheel.groundHit = new WheelHit { point = wheel.transform.position + new Vector3(0, -0.6f, 0) };
        Host.Frame();
        Game.Near(wheel.transform.position, Assert.Single(car.carRigidBody.forces).position);
        Assert.True(car.carRigidBody.forces[0].force.y > 0);

        car.carRigidBody.forces.Clear();
        wheel.isGrounded = false;
        wheel = car.rearRightWheelCollider;
        wheel.isGrounded = true;
        wheel.groundHit = new WheelHit { point = wheel.transform.position + new Vector3(0, -0.6f, 0) };
        Host.Frame();
        Assert.True(Assert.Single(car.carRigidBody.forces).force.y > 0);
    }
}
