/*
 * Defines a weapon item that keeps a loaded magazine and draws reserve ammo from the inventory of
 * its owner, but only when that owner is a BaseHeli. The ammo type follows the weapon type, so
 * reloads and counts use M260 for rocket launchers and Mm30 for everything else. Mount attaches
 * the weapon under the owner's first transform named like the pivot, or under the owner itself.
 */
using UnityEngine;

public enum WeaponType
{
    MachineGun,
    RocketLauncher,
    /// <summary>
    /// Gun is an alias that shares MachineGun's value, so the two compare equal.
    /// </summary>
    Gun = MachineGun
}

public enum Pivot
{
    Wing
}

public enum Crosshair
{
    Point,
    Circle
}

public class Weapon : Item
{
    [Header("Weapon")]
    public WeaponType type;
    public Crosshair cursor;
    public int magazineSize = 30;
    public int magazineAmmoCount = 30;
    public float reloadTime = 2f;
    public float damageRate = 10f;

    bool _visibility = true;

    public bool visibility
    {
        get { return _visibility; }
        set
        {
            _visibility = value;
            foreach (Renderer r in GetComponentsInChildren<Renderer>())
            {
                r.enabled = value;
            }
        }
    }

    public AmmoType ammoType
    {
        get { return type == WeaponType.RocketLauncher ? AmmoType.M260 : AmmoType.Mm30; }
    }

    public Inventory inventory
    {
        get { return owner is BaseHeli ? ((BaseHeli)owner).inventory : null; }
    }

    public int GetAmmoCount()
    {
        return inventory != null ? inventory.GetAmmoCount(ammoType) : 0;
    }

    public int GetTotalAmmoCount()
    {
        return magazineAmmoCount + GetAmmoCount();
    }

    public void Reload()
    {
        if (inventory != null)
        {
            // Only the free slots are requested: with a size of 30 and 12 loaded, it asks for 18
            // and adds whatever TakeAmmo returns.
            magazineAmmoCount += inventory.TakeAmmo(ammoType, magazineSize - magazineAmmoCount);
        }
    }

    public void Mount(Pivot pivot)
    {
        Transform parent = owner.transform;
        foreach (Transform t in owner.GetComponentsInChildren<Transform>())
        {
            // The name match ignores case, so Pivot.Wing finds a transform named "wing" or "WING".
            if (t.name.ToLower() == pivot.ToString().ToLower())
            {
                parent = t;
                break;
            }
        }
        transform.SetParent(parent);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }
}
