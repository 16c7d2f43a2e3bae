// Stands in for Unity's physics: ray and line casts against box, sphere, character and terrain colliders.
using System;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }

        public Vector3 normal { get; set; }

        public float distance { get; set; }

        public Collider collider { get; set; }

        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -5)
        {
            hitInfo = default;
            bool any = false;
            foreach (var g in PlayerLoop.Scene())
                if ((layerMask & 1 << g.layer) != 0 && g.activeInHierarchy)
                    foreach (var c in g.comps)
                        if (c is Collider col && col.Cast(ray, maxDistance, out var hit) && (!any || hit.distance < hitInfo.distance))
                        {
                            hitInfo = hit;
                            any = true;
                        }
            return any;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = -5) =>
            Raycast(new Ray(start, end - start), out hitInfo, Vector3.Distance(start, end), layerMask);
    }

    public class Collider : Behaviour
    {
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Cast(ray, maxDistance, out hitInfo);

        internal bool Cast(Ray ray, float max, out RaycastHit hit)
        {
            hit = default;
            var d = ray.direction.normalized;
            if (!enabled || !go.activeInHierarchy || !Hit(ray.origin, d, out var t, out var n) || t > max)
                return false;
            hit = new RaycastHit { point = ray.origin + d * t, normal = n, distance = t, collider = this };
            return true;
        }

        internal virtual bool Hit(Vector3 o, Vector3 d, out float t, out Vector3 n)
        {
            t = 0f;
            n = Vector3.up;
            return false;
        }

        internal static bool Sphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t, out Vector3 n)
        {
            var m = o - c;
            float b = Vector3.Dot(m, d), disc = b * b - Vector3.Dot(m, m) + r * r;
            t = disc < 0f ? -1f : -b - MathF.Sqrt(disc);
            n = (m + d * t).normalized;
            return t >= 0f;
        }

        internal float Scale()
        {
            var s = transform.lossyScale;
            return MathF.Max(MathF.Abs(s.x), MathF.Max(MathF.Abs(s.y), MathF.Abs(s.z)));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override bool Hit(Vector3 o, Vector3 d, out float t, out Vector3 n)
        {
            var lo = transform.InverseTransformPoint(o);
            var ld = transform.InverseTransformPoint(o + d) - lo;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            var normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float a = At(lo, i), b = At(ld, i), c = At(center, i), h = At(size, i) * 0.5f;
                if (MathF.Abs(b) < 1e-9f)
                {
                    if (MathF.Abs(a - c) > h)
                        far = float.NegativeInfinity;
                    continue;
                }
                float t0 = (c - h - a) / b, t1 = (c + h - a) / b, side = b > 0f ? -1f : 1f;
                if (MathF.Min(t0, t1) > near)
                {
                    near = MathF.Min(t0, t1);
                    normal = new Vector3(i == 0 ? side : 0f, i == 1 ? side : 0f, i == 2 ? side : 0f);
                }
                far = MathF.Min(far, MathF.Max(t0, t1));
            }
            t = near;
            n = (transform.rotation * normal).normalized;
            return near <= far && near >= 0f;
        }

        static float At(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override bool Hit(Vector3 o, Vector3 d, out float t, out Vector3 n) => Sphere(o, d, transform.TransformPoint(center), radius * Scale(), out t, out n);
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f;

        public Vector3 velocity { get; private set; }

        /// <summary>
        /// Moves by the full motion with no collision, sliding or grounding, unlike Unity, which
        /// sweeps the capsule against colliders.
        /// </summary>
        public void Move(Vector3 motion)
        {
            transform.position += motion;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
        }

        /// <summary>
        /// Casts against a sphere whose radius is the larger of radius and height/2, scaled by the
        /// largest axis, where Unity uses a capsule. A controller with radius 0.5 and height 2 is
        /// hit as a sphere of radius 1.
        /// </summary>
        internal override bool Hit(Vector3 o, Vector3 d, out float t, out Vector3 n) =>
            Sphere(o, d, transform.TransformPoint(center), MathF.Max(radius, height * 0.5f) * Scale(), out t, out n);
    }

    public class TerrainCollider : Collider
    {
        /// <summary>
        /// Treats the terrain as an endless flat plane at its transform's height, hit only by rays
        /// going down, whereas Unity tests against the heightmap.
        /// </summary>
        internal override bool Hit(Vector3 o, Vector3 d, out float t, out Vector3 n)
        {
            n = Vector3.up;
            t = d.y < 0f ? (transform.position.y - o.y) / d.y : -1f;
            return t >= 0f;
        }
    }

    public class Terrain : Behaviour
    {
        public static Terrain activeTerrain
        {
            get
            {
                foreach (var t in Object.FindObjectsOfType<Terrain>())
                    if (t.enabled)
                        return t;
                return null;
            }
        }
    }
}
