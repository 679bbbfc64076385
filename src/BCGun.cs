/*
 * Fires projectiles from a block when DoFire is called, with a per-gun cooldown that Update
 * advances every frame. In single mode one projectile leaves the spawn point. In spread mode each
 * call fires a volley of randomly offset and angled projectiles. Each projectile's Bullet
 * component, if it has one, takes this block's damage, speed and lifetime.
 */
using UnityEngine;

public class BCGun : BlockComponent
{
    public bool isSpreadFire = false;
    public float fireDelay = 1;
    public float delayElapsed = 0;
    public float projectileSpeed = 200;
    public float projectileTimeToLive = 1;

    public GameObject projectilePrefab;
    public Transform projectileSpawnPoint;

    public float spreadAngle = 25;
    public float spreadDistance = .1f;
    public float shotsPerSpread = 10;
    public bool makeSound = true;

    void Start()
    {
        // Starting the timer at the full delay lets the first DoFire fire at once instead of
        // waiting fireDelay seconds.
        delayElapsed = fireDelay;
    }
    private void Update()
    {
        delayElapsed += Time.deltaTime;
    }
    public void DoFire()
    {
        if (delayElapsed < fireDelay)
        {
            return;
        }

        // These checks come before the timer reset, so a gun with no prefab or spawn point never
        // uses up its cooldown.
        if (projectilePrefab == null || projectileSpawnPoint == null)
        {
            return;
        }

        // The sound plays once per call, so a spread volley makes a single shot sound.
        delayElapsed = 0;

        if (makeSound)
        {
            AudioManager.Instance.PlaySound("Shoot",transform);
        }

        if (!isSpreadFire)
        {
            GameObject newBull = Instantiate(projectilePrefab, projectileSpawnPoint.position, projectileSpawnPoint.rotation);
            if (newBull != null)
            {
                Bullet b = newBull.GetComponent<Bullet>();
                if (b)
                {
                    b.damageAmount = damageAmount;
                    b.speed = projectileSpeed;
                    b.timeToLive = projectileTimeToLive;
                }
            }
        }
        else
        {
            // shotsPerSpread is a float compared against an int counter, so a fraction rounds up:
            // 10 gives 10 shots, 2.5 gives shots for i = 0, 1 and 2.
            for (int i = 0; i < shotsPerSpread; i++)
            {
                // The position jitter is a random point within spreadDistance of the spawn point
                // in the world X/Y plane, not in the spawn point's own axes.
                Vector3 offsetPos = projectileSpawnPoint.position;
                float offsetPosAngle = Random.Range(0,Mathf.PI*2);
                float offsetPosDist = Random.Range(0, spreadDistance);
                offsetPos.x += Mathf.Cos(offsetPosAngle) * (offsetPosDist);
                offsetPos.y += Mathf.Sin(offsetPosAngle) * (offsetPosDist);
                
                float yangle = Random.Range(-spreadAngle, spreadAngle);
                float xangle = Random.Range(-spreadAngle, spreadAngle);
                // The direction turns first about the spawn point's up axis, then about its right
                // axis, each by up to spreadAngle degrees. With spreadAngle 25 every pellet lies
                // within 25° of forward on each axis.
                Vector3 fireDir = Quaternion.AngleAxis(yangle, projectileSpawnPoint.up) * projectileSpawnPoint.forward;
                fireDir = Quaternion.AngleAxis(xangle, projectileSpawnPoint.right) * fireDir;
                // This rotation carries forward onto fireDir. Putting it on the left of the spawn
                // rotation applies the deviation in world space on top of the gun's own
                // orientation.
                Quaternion offsetRot = Quaternion.FromToRotation(projectileSpawnPoint.forward, fireDir);
                GameObject newBull = Instantiate(projectilePrefab, offsetPos, offsetRot * projectileSpawnPoint.rotation);
                if (newBull)
                {
                    Bullet b = newBull.GetComponent<Bullet>();
                    if (b)
                    {
                        b.damageAmount = damageAmount;
                        b.speed = projectileSpeed;
                        b.timeToLive = projectileTimeToLive;
                    }
                }
            }
        }
        
    }
}
