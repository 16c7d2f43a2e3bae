/*
 * Moves a projectile forward each frame with a linecast over that frame's travel, so fast bullets
 * still detect hits. A hit on a heli or building passes damage to it and destroys the bullet. Hits
 * on the owner let the bullet pass through. Otherwise the bullet is removed after flying range
 * units.
 */
using UnityEngine;

public enum DamageType
{
    BulletByNet,
    Rocket
}

public class Bullet : MonoBehaviour
{
    public float speed = 400f;
    public float range = 1500f;
    public int layerMask = 19456;

    [HideInInspector]
    public Character owner;
    [HideInInspector]
    public float damageRate;
    [HideInInspector]
    public DamageType damageType;

    float _distance;

    public DamageType GetDamageType()
    {
        return damageType;
    }

    public float GetDamageRate()
    {
        return damageRate;
    }

    void Update()
    {
        Vector3 from = transform.position;
        Vector3 to = from + transform.forward * speed * Time.deltaTime;
        RaycastHit hit;
        if (Physics.Linecast(from, to, out hit, layerMask) && Hit(hit))
        {
            Destroy(gameObject);
            return;
        }
        transform.position = to;
        _distance += speed * Time.deltaTime;
        if (_distance >= range)
        {
            Destroy(gameObject);
        }
    }

    bool Hit(RaycastHit hit)
    {
        BaseHeli heli = hit.collider.GetComponentInParent<BaseHeli>();
        if (heli != null)
        {
            if (heli == owner)
            {
                return false;
            }
            heli.OnBulletDamage(this, hit);
            return true;
        }
        BuildObject build = hit.collider.GetComponentInParent<BuildObject>();
        if (build != null)
        {
            build.OnBulletDamage(this);
        }
        // Any other collider on the mask still stops the bullet without dealing damage.
        return true;
    }
}
