/*
 * Launches bullets from the weapon's position toward target points: one for FireSingle, two for
 * FireMulti. Each launch spends a round and pushes the next allowed shot back by fireInterval,
 * which IsReady checks.
 */
using UnityEngine;

public enum FiringMode
{
    Single,
    Multi
}

public class WeaponHeli : Weapon
{
    [Header("Firing")]
    public Bullet bulletPrefab;
    public FiringMode firingMode;
    public float fireInterval = 0.1f;
    public float recoilRate = 1f;

    float _nextFireTime;

    public bool IsReady()
    {
        return magazineAmmoCount > 0 && Time.time >= _nextFireTime;
    }

    public void FireSingle(Vector3 target)
    {
        Launch(target);
    }

    public void FireMulti(Vector3 left, Vector3 right)
    {
        Launch(left);
        Launch(right);
    }

    void Launch(Vector3 target)
    {
        _nextFireTime = Time.time + fireInterval;
        magazineAmmoCount--;
        Vector3 p = transform.position;
        Bullet bullet = Instantiate(bulletPrefab, p, Quaternion.LookRotation(target - p));
        bullet.owner = owner;
        bullet.damageRate = damageRate;
        // Rocket launchers deal Rocket damage, and every other weapon type deals BulletByNet.
        bullet.damageType = type == WeaponType.RocketLauncher ? DamageType.Rocket : DamageType.BulletByNet;
    }
}
