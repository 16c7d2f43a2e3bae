// Stands in for Unity's plain components and assets: camera, rendering, canvas, audio, animator, placeholders, GUI helpers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main
        {
            get
            {
                var all = Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToList();
                // Also matches a camera named MainCamera, and falls back to any enabled camera.
                // Unity returns only an enabled camera tagged MainCamera, or null.
                return all.FirstOrDefault(c => c.go.tag == "MainCamera" || c.name == "MainCamera") ?? all.FirstOrDefault();
            }
        }

        /// <summary>
        /// Always the main camera here, while Unity's current is the camera rendering at that
        /// moment, and null outside rendering.
        /// </summary>
        public static Camera current => main;

        float Focal => Screen.height * 0.5f / MathF.Tan(fieldOfView * MathF.PI / 360f);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(Screen.width * 0.5f + v.x * Focal / v.z, Screen.height * 0.5f + v.y * Focal / v.z, v.z);
        }

        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(transform.position, transform.rotation * new Vector3(position.x - Screen.width * 0.5f, position.y - Screen.height * 0.5f, Focal));
    }

    public class Renderer : Behaviour { }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component { }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f, spatialBlend;
        bool playing;
        float started;

        public bool isPlaying => playing && clip != null && (loop || Time.time < started + clip.length);

        public void Play()
        {
            playing = true;
            started = Time.time;
        }

        public void Stop() => playing = false;
    }

    public class Animator : Behaviour
    {
        Dictionary<string, float> values = new Dictionary<string, float>();

        public void SetBool(string name, bool value) => values[name] = value ? 1f : 0f;

        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            float v = GetFloat(name);
            values[name] = dampTime <= 0f ? value : v + (value - v) * MathF.Min(1f, deltaTime / dampTime);
        }

        public float GetFloat(string name) => values.TryGetValue(name, out var v) ? v : 0f;
    }

    public class AudioClip : Object
    {
        public float length = 1f;

        public AudioClip(string name = null)
        {
            this.name = name;
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name = null)
        {
            this.name = name;
        }
    }

    public class Texture : Object
    {
        public Texture(string name = null)
        {
            this.name = name;
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(string name = null) : base(name) { }

        public static Texture2D whiteTexture { get; } = new Texture2D("white");
    }


    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawCube(Vector3 center, Vector3 size) { }

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public static class GUIUtility
    {
        public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) => screenPoint;

        /// <summary>
        /// Does nothing here, while Unity changes GUI.matrix so that later GUI drawing turns around
        /// the pivot.
        /// </summary>
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            var p = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            return MathF.Abs(p.x) <= rect.sizeDelta.x * 0.5f && MathF.Abs(p.y) <= rect.sizeDelta.y * 0.5f;
        }
    }
}
