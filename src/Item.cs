/*
 * Base for networked pickups that are kept in a static list of unclaimed items, which can be
 * searched by Photon view id. Setting owner clears the request flag and removes the item from that
 * list. If the new owner is a BaseHeli, the item also goes into that heli's inventory, which may
 * destroy it.
 */
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

public class Item : MonoBehaviourPun
{
    public static List<Item> items = new List<Item>();

    [Header("Item")]
    public Sprite itemIcon;
    public string fullMessage = string.Empty;
    public int count = 1;
    public int maxCount = 1;

    [HideInInspector]
    public bool isRequested;

    Character _owner;

    public Character owner
    {
        get { return _owner; }
        set
        {
            _owner = value;
            isRequested = false;
            // Setting owner to null leaves the item in the list.
            if (value != null)
            {
                items.Remove(this);
            }
            BaseHeli heli = value as BaseHeli;
            if (heli != null)
            {
                heli.inventory.ReceiveItem(this);
            }
        }
    }

    public bool active
    {
        get { return gameObject.activeInHierarchy; }
    }

    public static void Initialize()
    {
        // Game.Awake calls this for each scene, so entries from an earlier scene are not carried
        // over.
        items = new List<Item>();
    }

    public static Item FindByViewId(int viewId)
    {
        return items.Find(x => x != null && x.photonView.ViewID == viewId);
    }

    void Awake()
    {
        // Each item adds itself when created and removes itself in OnDestroy.
        items.Add(this);
    }

    void OnDestroy()
    {
        items.Remove(this);
    }

    public float Distance(Transform t)
    {
        return Vector3.Distance(transform.position, t.position);
    }
}
