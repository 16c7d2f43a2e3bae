// Stands in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal string objName;
        internal bool destroyed;

        public string name
        {
            get { return Owner.objName; }
            set { Owner.objName = value; }
        }

        Object Owner => this is Component c && (object)c.go != null ? c.go : this;

        public static bool operator ==(Object a, Object b)
        {
            if ((object)b == null)
                return (object)a == null || a.destroyed;
            return (object)a == null ? b.destroyed : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, default, default);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, default, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, position, rotation);

        public static void Destroy(Object obj, float t = 0f)
        {
            if ((object)obj != null)
                PlayerLoop.doomed.Add((obj, Time.time + t));
        }

        /// <summary>
        /// Marks the root of the object's hierarchy as kept across scene loads, so passing a child
        /// keeps its whole tree. Unity honours this only for root GameObjects and components on
        /// them, and for a child it logs a warning and keeps nothing.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var g = Go(target);
            if (g != null)
                g.transform.root.go.keep = true;
        }

        /// <summary>
        /// Searches only components of active scene objects, so asking for GameObject gives an
        /// empty array here, whereas Unity returns the active GameObjects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object => PlayerLoop.Scene().Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<T>().ToArray();

        internal static GameObject Go(Object o) => o as GameObject ?? (o as Component)?.go;

        static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            var src = Go(original);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = Shell(src, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component)
                    Copy(pair.Key, pair.Value, typeof(Component), map, false);
            root.objName = src.objName + "(Clone)";
            var t = root.transform;
            if ((object)parent != null)
                t.SetParent(parent, false);
            if (place)
            {
                t.position = position;
                t.rotation = rotation;
            }
            PlayerLoop.Awaken(root);
            return (Object)map[original];
        }

        static GameObject Shell(GameObject s, Dictionary<object, object> map)
        {
            var g = new GameObject(s.objName, s);
            map[s] = g;
            foreach (var c in s.comps)
                map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (var k in s.transform.kids)
                Shell(k.go, map).transform.Link(g.transform);
            return g;
        }

        static void Copy(object from, object to, Type stop, Dictionary<object, object> map, bool all)
        {
            for (var t = from.GetType(); t != stop && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    var v = f.GetValue(from);
                    if (all || !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && !Opaque(v))
                        f.SetValue(to, Map(v, map));
                }
        }

        static bool Opaque(object v)
        {
            if (v == null || v is string || v is Object || v is Delegate || v is Array)
                return false;
            var t = v.GetType();
            if (t.IsValueType || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return false;
            return !t.IsDefined(typeof(SerializableAttribute), false) || (t.Namespace ?? "").StartsWith("System");
        }

        static object Map(object v, Dictionary<object, object> map)
        {
            if (v is Object o)
                return map.TryGetValue(o, out var c) ? c : o;
            if (v == null || v is string || Opaque(v))
                return v;
            var t = v.GetType();
            var ns = t.Namespace ?? "";
            if (t.IsValueType && (t.IsPrimitive || t.IsEnum || ns.StartsWith("System") || ns.StartsWith("UnityEngine")))
                return v;
            if (map.TryGetValue(v, out var done))
                return done;
            if (v is Delegate d)
                return Delegate.Combine(d.GetInvocationList().Select(x => x.Target != null && map.TryGetValue(x.Target, out var n) ? Delegate.CreateDelegate(x.GetType(), n, x.Method) : x).ToArray());
            if (v is Array a)
            {
                var b = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = b;
                for (int i = 0; i < a.Length; i++)
                    b.SetValue(Map(a.GetValue(i), map), i);
                return b;
            }
            if (v is IList l)
            {
                var n = (IList)Activator.CreateInstance(t);
                map[v] = n;
                foreach (var x in l)
                    n.Add(Map(x, map));
                return n;
            }
            var copy = RuntimeHelpers.GetUninitializedObject(t);
            if (!t.IsValueType)
                map[v] = copy;
            Copy(v, copy, typeof(object), map, true);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal bool self = true, prefab, keep;
        public int layer;
        public string tag = "Untagged";

        public GameObject(string name = "New Game Object") : this(name, null)
        {
            Attach(new Transform());
        }

        internal GameObject(string name, GameObject from)
        {
            objName = name;
            if (from != null)
            {
                layer = from.layer;
                tag = from.tag;
                self = from.self;
            }
            PlayerLoop.objects.Add(this);
        }

        public Transform transform => (Transform)comps[0];

        public bool activeSelf => self;

        public bool activeInHierarchy => self && ((object)transform.p == null || transform.p.go.activeInHierarchy);

        /// <summary>
        /// Only sets the flag and wakes behaviours that are newly active. Unlike Unity, it sends no
        /// OnEnable or OnDisable, and deactivating sends nothing at all.
        /// </summary>
        public void SetActive(bool value)
        {
            self = value;
            if (value)
                PlayerLoop.Awaken(this);
        }

        public T AddComponent<T>() where T : Component
        {
            if (typeof(Transform).IsAssignableFrom(typeof(T)))
                return (T)(object)(typeof(T) == typeof(RectTransform) ? transform.ToRect() : transform);
            var c = (T)Attach((Component)Activator.CreateInstance(typeof(T), true));
            PlayerLoop.Awaken(this);
            return c;
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour b)
                PlayerLoop.behaviours.Add(b);
            return c;
        }

        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);

        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps).OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps).OfType<T>().ToArray();

        /// <summary>
        /// Walks every ancestor whether active or not, while Unity's version without arguments
        /// returns only components on active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; (object)t != null; t = t.p)
                foreach (var c in t.go.comps.OfType<T>())
                    return c;
            return default;
        }

        internal IEnumerable<GameObject> Tree(bool inactive)
        {
            if (!inactive && !activeInHierarchy)
                yield break;
            yield return this;
            foreach (var k in transform.kids.ToArray())
                foreach (var g in k.go.Tree(inactive))
                    yield return g;
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool sent = false;
            if (activeInHierarchy)
                foreach (var b in comps.OfType<MonoBehaviour>().ToArray())
                {
                    var m = (value == null ? null : PlayerLoop.Method(b.GetType(), methodName, 1)) ?? PlayerLoop.Method(b.GetType(), methodName, 0);
                    if (m == null)
                        continue;
                    sent = true;
                    PlayerLoop.Call(b, m, m.GetParameters().Length == 0 ? null : new[] { value });
                }
            if (!sent)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;

        public Transform transform => go.transform;

        public T GetComponent<T>() => go.GetComponent<T>();

        public Component GetComponent(Type type) => go.GetComponent(type);

        public T[] GetComponents<T>() => go.GetComponents<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain flag in this stub: changing it sends no OnEnable or OnDisable, as Unity would.
        /// </summary>
        public bool enabled { get; set; } = true;

        public bool isActiveAndEnabled => enabled && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        /// <summary>
        /// Runs the routine's first step even when the GameObject is inactive, while Unity refuses
        /// to start it and logs an error in that case.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop.StartRoutine(this, routine);

        public void Invoke(string methodName, float time) => PlayerLoop.invokes.Add((this, methodName, Time.time + time));
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Coroutine wait;
        internal float until;
        internal int frame;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class HideInInspector : Attribute { }

    public class SerializeField : Attribute { }

    public class ExecuteInEditMode : Attribute { }
}
