/*
 * Tracks a helicopter's medics, its ammo per type and its weapons, and decides whether a picked-up
 * item can be taken. RequestItem claims an item through Photon ownership. ReceiveItem then adds
 * the item's count to the stored totals, capped at that item's maxCount, keeps weapons as objects,
 * destroys every other item's object and notifies the owner.
 */
using System.Collections.Generic;
using UnityEngine;

public enum AmmoType
{
    Mm30,
    M260
}

public class Inventory
{
    public BaseHeli owner;
    public int medics;
    public Dictionary<AmmoType, int> ammo = new Dictionary<AmmoType, int>();
    public List<Weapon> weapons = new List<Weapon>();

    public Inventory(BaseHeli owner)
    {
        this.owner = owner;
    }

    public int GetMedicCount()
    {
        return medics;
    }

    public void RemoveMedic(int count)
    {
        medics = Mathf.Max(0, medics - count);
    }

    public int GetAmmoCount(AmmoType type)
    {
        int n;
        // A type that has never been stored counts as zero.
        return ammo.TryGetValue(type, out n) ? n : 0;
    }

    public int TakeAmmo(AmmoType type, int count)
    {
        // Gives out no more than is held: asking for 5 with 3 stored returns 3 and leaves 0.
        int n = Mathf.Min(count, GetAmmoCount(type));
        ammo[type] = GetAmmoCount(type) - n;
        return n;
    }

    public Weapon GetWeapon(WeaponType type)
    {
        return weapons.Find(x => x != null && x.type == type);
    }

    public bool ItemIsReceivable(Item item)
    {
        if (item is Ammo)
        {
            return GetAmmoCount(((Ammo)item).type) < item.maxCount;
        }
        if (item is Medic)
        {
            return medics < item.maxCount;
        }
        if (item is Armor)
        {
            // Armor is accepted only while armor is below 100 percent.
            return owner.armorPercent < 100f;
        }
        if (item is Weapon)
        {
            // Only one weapon of each type is accepted.
            return GetWeapon(((Weapon)item).type) == null;
        }
        return true;
    }

    public void RequestItem(Item item)
    {
        item.isRequested = true;
        item.photonView.RequestOwnership();
    }

    public void ReceiveItem(Item item)
    {
        if (item is Ammo)
        {
            AmmoType type = ((Ammo)item).type;
            // The cap is the incoming item's maxCount: 80 held plus 40 with a max of 100 stores
            // 100.
            ammo[type] = Mathf.Min(GetAmmoCount(type) + item.count, item.maxCount);
        }
        else if (item is Medic)
        {
            medics = Mathf.Min(medics + item.count, item.maxCount);
        }
        // Weapons are kept as live objects; any other item's object is destroyed once its effect
        // has been counted.
        if (item is Weapon)
        {
            weapons.Add((Weapon)item);
        }
        else
        {
            Object.Destroy(item.gameObject);
        }
        owner.OnItemReceived(item);
    }
}
