// Stands in for Unity's runtime services: Input, Screen, Cursor, Application, settings, PlayerPrefs, JsonUtility, Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public enum KeyCode { L, P, X, LeftShift, LeftControl }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position, deltaPosition;
    }

    public static class Input
    {
        static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static HashSet<string> buttons = new HashSet<string>(), buttonsDown = new HashSet<string>(), buttonsUp = new HashSet<string>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] current = new Touch[0];

        public static int touchCount => current.Length;

        public static Touch[] touches => (Touch[])current.Clone();

        public static void SetKey(KeyCode key, bool down) => Set(keys, keysDown, keysUp, key, down);

        public static void SetButton(string name, bool down) => Set(buttons, buttonsDown, buttonsUp, name, down);

        public static void SetAxis(string name, float value) => axes[name] = value;

        public static void SetTouches(Touch[] touches) => current = touches ?? new Touch[0];

        static void Set<T>(HashSet<T> held, HashSet<T> down, HashSet<T> up, T key, bool on)
        {
            if (on ? held.Add(key) : held.Remove(key))
                (on ? down : up).Add(key);
        }

        public static bool GetKey(KeyCode key) => keys.Contains(key);

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

        public static bool GetButton(string buttonName) => buttons.Contains(buttonName);

        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);

        public static bool GetButtonUp(string buttonName) => buttonsUp.Contains(buttonName);

        /// <summary>
        /// An axis that was never set reads 1 while a button of the same name is held and 0
        /// otherwise, whereas Unity throws for an axis that is not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : buttons.Contains(axisName) ? 1f : 0f;

        /// <summary>
        /// Unity clears the down and up flags by itself each frame, but in this stub they stay set
        /// until this method runs.
        /// </summary>
        internal static void EndFrame()
        {
            keysDown.Clear();
            keysUp.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            keys.Clear();
            buttons.Clear();
            axes.Clear();
            current = new Touch[0];
        }
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>
        /// This is always true and isMobilePlatform is always false, while Unity reports the real
        /// play state and platform.
        /// </summary>
        public static bool isPlaying => true;

        public static bool isMobilePlatform => false;

        public static string persistentDataPath
        {
            get
            {
                // The path comes from an environment variable or a fixed local folder, not from
                // Unity's company and product names.
                var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Heli") : path;
            }
        }
    }

    public static class QualitySettings
    {
        public static int masterTextureLimit;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> D => data ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        internal static void Reload() => data = null;

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(D));
        }

        public static bool HasKey(string key) => D.ContainsKey(key);

        public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) ? v : defaultValue;

        /// <summary>
        /// Each set writes the whole file at once, whereas Unity keeps changes in memory until Save
        /// or quit.
        /// </summary>
        public static void SetString(string key, string value)
        {
            D[key] = value;
            Save();
        }
    }

    public static class JsonUtility
    {
        const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly JsonSerializerOptions plain = Make(false), pretty = Make(true);

        static JsonSerializerOptions Make(bool indented) => new JsonSerializerOptions
        {
            IncludeFields = true,
            WriteIndented = indented,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
        };

        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
                return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
                if (!(info.Properties[i].AttributeProvider is FieldInfo f) || f.IsDefined(typeof(NonSerializedAttribute)))
                    info.Properties.RemoveAt(i);
            for (var t = info.Type; t != null; t = t.BaseType)
                foreach (var f in t.GetFields(Hidden))
                    if (f.IsDefined(typeof(SerializeField)))
                    {
                        var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                        p.Get = f.GetValue;
                        p.Set = f.SetValue;
                        info.Properties.Add(p);
                    }
        }

        public static string ToJson(object obj, bool prettyPrint = false) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : plain);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, plain);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }
}
