/*
 * The helicopters a player owns and their saved state, held in a static active instance stored as
 * JSON in PlayerPrefs. Create adds the given helicopters and makes the first one active; Load
 * gives null when nothing is stored. Every static helper reads active, so it must be set first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HeliData
{
    public string id;
    public bool damaged;
    public int skinId;
}

[Serializable]
public class UserInventory
{
    public static UserInventory active;
    const string key = "inventory";

    public List<HeliData> helies = new List<HeliData>();
    public string activeHeliId;

    public static void Create(Heli[] helies)
    {
        active = new UserInventory();
        foreach (var heli in helies)
        {
            AddHeli(heli);
        }
        // An empty array leaves no helicopter active.
        active.activeHeliId = helies.Length > 0 ? helies[0].id : null;
    }

    public static void Load()
    {
        active = PlayerPrefs.HasKey(key) ? JsonUtility.FromJson<UserInventory>(PlayerPrefs.GetString(key)) : null;
    }

    public static void Save()
    {
        PlayerPrefs.SetString(key, JsonUtility.ToJson(active));
        PlayerPrefs.Save();
    }

    public static void AddHeli(Heli heli)
    {
        // Ids that are already present are ignored.
        if (GetHeli(heli.id) == null)
        {
            active.helies.Add(new HeliData { id = heli.id });
        }
    }

    public static HeliData GetHeli(string heliId)
    {
        return active.helies.Find(x => x.id == heliId);
    }
}
