/*
 * Player settings stored as JSON in PlayerPrefs under one key, with a static active instance. Load
 * falls back to defaults when nothing is saved. Reset swaps in defaults and sets isReseted until
 * the next Load or Save. Apply pushes frame rate, texture limit and volume to the engine, so
 * active must be set before it is called.
 */
using System;
using UnityEngine;

[Serializable]
public class Settings
{
    public static Settings active;
    public static bool isReseted;
    const string key = "settings";

    public int crosshairColor;
    public bool showFps;
    public bool showPing;
    public int masterTextureLimit;
    public int targetFrameRate = 60;
    public float soundVolume = 1f;
    public bool soundActive = true;
    public bool musicActive = true;
    public float normalAimSens = 1f;
    public float zoomAimSens = 0.5f;
    public float freeLookSens = 1f;

    public static void Load()
    {
        active = PlayerPrefs.HasKey(key) ? JsonUtility.FromJson<Settings>(PlayerPrefs.GetString(key)) : new Settings();
        isReseted = false;
    }

    public static void Save()
    {
        PlayerPrefs.SetString(key, JsonUtility.ToJson(active));
        PlayerPrefs.Save();
        isReseted = false;
    }

    public static void Apply()
    {
        Application.targetFrameRate = active.targetFrameRate;
        QualitySettings.masterTextureLimit = active.masterTextureLimit;
        // Turning sound off sets the volume to 0 but keeps soundVolume for when sound is turned
        // back on.
        AudioListener.volume = active.soundActive ? active.soundVolume : 0f;
    }

    public static void Reset()
    {
        active = new Settings();
        isReseted = true;
    }
}
