/*
 * The player's profile (device id, name, coins and level), held in a static active instance and
 * saved as JSON in PlayerPrefs. Load leaves active null when nothing is saved, so a caller must
 * then use Create, which marks the profile as a first game.
 */
using System;
using UnityEngine;

[Serializable]
public class User
{
    public static User active;
    const string key = "user";

    public string id;
    public string name;
    public int coin;
    public int level;
    public int levelPoints;
    public bool firstGame;

    public static void Create(string name, int coin, int level)
    {
        active = new User
        {
            id = SystemInfo.deviceUniqueIdentifier,
            name = name,
            coin = coin,
            level = level,
            firstGame = true
        };
    }

    public static void Load()
    {
        active = PlayerPrefs.HasKey(key) ? JsonUtility.FromJson<User>(PlayerPrefs.GetString(key)) : null;
    }

    public static void Save()
    {
        PlayerPrefs.SetString(key, JsonUtility.ToJson(active));
        PlayerPrefs.Save();
    }
}
