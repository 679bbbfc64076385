/*
 * Covers gun firing, bullet flight and damage, and the spike block. Bullets are found each time by
 * scanning every live object, so a count reflects the spawns and destructions of that moment. Hits
 * are delivered by sending collision and trigger messages by hand with hand-built Collision
 * values, which fixes exactly which object hears a hit and at what relative speed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
    static Bullet[] Bullets() => Host.Objects.Select(g => g.GetComponent<Bullet>()).Where(b => b != null).ToArray();

    [Fact]
    public void FireSpawnsABulletPerGunAtMostOncePerDelay()
    {
        Game.Load("EditorScene");
        BCGun gun = Game.PlayerGrid.guns[0];
        // A second press before fireDelay has passed must not fire again.
        Game.Press("Driving", "Fire");
        Bullet bullet = Assert.Single(Bullets());
        Assert.Equal(gun.damageAmount, bullet.damageAmount);
        Assert.Equal(gun.projectileSpeed, bullet.speed);
        Assert.Equal(gun.projectileTimeToLive, bullet.timeToLive, 1);
        Game.Press("Driving", "Fire");
        Assert.Single(Bullets());
        // After a full fireDelay the gun fires once more, giving two bullets.
        Host.Run(gun.fireDelay);
        Game.Press("Driving", "Fire");
        Assert.Equal(2, Bullets().Length);

        // Spread fire still waits for the delay, and then spawns shotsPerSpread bullets in a
        // single call.
        gun.isSpreadFire = true;
        gun.DoFire();
        Assert.Equal(2, Bullets().Length);
        gun.delayElapsed = gun.fireDelay;
        gun.DoFire();
        Assert.Equal(2 + gun.shotsPerSpread, Bullets().Length);
    }

    [Fact]
    public void BulletFliesForwardExpiresAndDamagesWhatItHits()
    {
        Game.Load("EditorScene");
        Game.PlayerGrid.guns[0].DoFire();
        Bullet bullet = Assert.Single(Bullets());
        // After one frame the bullet's velocity must equal its forward direction times its speed.
        Host.Frame();
        Game.Near(bullet.transform.forward * bullet.speed, bullet.GetComponent<Rigidbody>().linearVelocity);
        // Within one second the bullet must be destroyed.
        Host.Run(1);
        Assert.False(bullet);

        Game.PlayerGrid.guns[0].DoFire();
        bullet = Assert.Single(Bullets());
        BCWheel wheel = Game.Block<BCWheel>(Game.PlayerGrid, 1, 0, 1);
        Host.Send(bullet, "OnCollisionEnter", new Collision { collider = wheel.GetComponentInChildren<SphereCollider>() });
        // The wheel starts at 10 hit points, so one hit leaves 10 minus the bullet's damage.
        Assert.Equal(10 - bullet.damageAmount, wheel.hp);
        Host.Frame();
        // The bullet is gone one frame after the hit.
        Assert.False(bullet);

        // A block with its own collider hears the hit as well as the bullet.
        Game.PlayerGrid.guns[0].delayElapsed = 1;
        Game.PlayerGrid.guns[0].DoFire();
        bullet = Assert.Single(Bullets());
        BlockComponent body = Game.Block<BlockComponent>(Game.PlayerGrid, 0, 0, 0);
        float hp = body.hp;
        Host.Send(bullet, "OnCollisionEnter", new Collision { collider = body.gameObject.AddComponent<SphereCollider>() });
        Host.Send(body, "OnCollisionEnter", new Collision { collider = bullet.gameObject.AddComponent<SphereCollider>() });
        // Both messages arrive, yet the hit points drop by one damageAmount only, so the hit is
        // counted once.
        Assert.Equal(hp - bullet.damageAmount, body.hp);
    }

    [Fact]
    public void SpikeDealsRammingSpeedCappedThenWaitsAndIgnoresSlowContact()
    {
        Game.Load("GameScene");
        VoxelGrid grid = Game.PlayerGrid;
        grid.PlaceBlock(5, 0, Game.Cell(grid, 0, 0, 2));
        BCSpike spike = Game.Block<BCSpike>(grid, 0, 0, 2);
        BCWheel target = Game.Enemies[0].GetComponent<VoxelGrid>().wheels[0].GetComponent<BCWheel>();
        Collider tyre = target.GetComponentInChildren<SphereCollider>();

        // At speed 1 neither the trigger nor a slow collision does any damage, and the target
        // keeps 10.
        grid.rigidbody.linearVelocity = new Vector3(0, 0, 1);
        Host.Send(spike, "OnTriggerEnter", tyre);
        Host.Send(spike, "OnCollisionEnter", new Collision { collider = tyre, relativeVelocity = new Vector3(0, 0, 1) });
        Assert.Equal(10, target.hp);

        grid.rigidbody.linearVelocity = new Vector3(0, 0, 4);
        // At speed 4 the trigger deals 4, matching the car's ramming speed.
        Host.Send(spike, "OnTriggerEnter", tyre);
        Assert.Equal(6, target.hp);
        // A 30 m/s collision right afterwards deals nothing because the spike is still waiting;
        // after 0.5 s the same hit deals only maxDamage, the cap.
        Host.Send(spike, "OnCollisionEnter", new Collision { collider = tyre, relativeVelocity = new Vector3(0, 0, 30) });
        Assert.Equal(6, target.hp);
        Host.Run(0.5f);
        Host.Send(spike, "OnCollisionEnter", new Collision { collider = tyre, relativeVelocity = new Vector3(0, 0, 30) });
        Assert.Equal(6 - spike.maxDamage, target.hp);
    }
}
