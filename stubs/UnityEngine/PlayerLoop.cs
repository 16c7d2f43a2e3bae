// Stands in for Unity's player loop (messages, coroutines, invokes, destroys), Time, Resources and SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        const float Eps = 1e-4f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<(Object obj, float t)> doomed = new List<(Object, float)>();
        internal static List<(MonoBehaviour b, string m, float t)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static int pendingScene = -1;
        static List<Coroutine> routines = new List<Coroutine>();
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int defer, building, frame;
        static bool inFrame;

        internal static bool Busy => inFrame || building > 0;

        public static void Frame(float deltaTime)
        {
            inFrame = true;
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.smoothDeltaTime = frame == 1 ? deltaTime : Time.smoothDeltaTime * 0.8f + deltaTime * 0.2f;
            for (int i = 0; i < behaviours.Count; i++)
            {
                var b = behaviours[i];
                if (Live(b) && !b.started)
                {
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator e)
                        b.StartCoroutine(e);
                }
            }
            Phase("Update");
            var calls = invokes.Where(x => x.t <= Time.time + Eps).ToList();
            invokes.RemoveAll(x => x.t <= Time.time + Eps);
            foreach (var x in calls)
                if (!x.b.destroyed)
                    Call(x.b, Method(x.b.GetType(), x.m, 0), null);
            foreach (var c in routines.ToArray())
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy)
                    c.done = true;
                else if (c.frame < frame && c.until <= Time.time + Eps && (c.wait == null || c.wait.done))
                    Step(c);
            routines.RemoveAll(c => c.done);
            Phase("LateUpdate");
            // OnGUI is sent once per frame here, while Unity sends it once for each GUI event,
            // usually several times a frame.
            Phase("OnGUI");
            var dead = doomed.Where(d => d.t <= Time.time + Eps).ToList();
            doomed.RemoveAll(d => d.t <= Time.time + Eps);
            foreach (var d in dead)
                Kill(d.obj);
            inFrame = false;
            LoadPending();
            Input.EndFrame();
        }

        public static void Build(Action build)
        {
            building++;
            defer++;
            try
            {
                build();
            }
            finally
            {
                defer--;
            }
            for (int i = 0; i < behaviours.Count && defer == 0; i++)
            {
                var b = behaviours[i];
                if (!b.awoken && !b.destroyed && !b.go.prefab && b.go.activeInHierarchy)
                    Wake(b);
            }
            building--;
            if (!Busy)
                LoadPending();
        }

        public static void Reset()
        {
            foreach (var g in Roots().ToList())
                Kill(g);
            routines.Clear();
            invokes.Clear();
            doomed.Clear();
            pendingScene = -1;
            frame = defer = building = 0;
            inFrame = false;
            Time.time = Time.deltaTime = Time.smoothDeltaTime = 0f;
            Input.Clear();
            PlayerPrefs.Reload();
        }

        internal static IEnumerable<GameObject> Scene() => objects.Where(g => !g.prefab);

        public static IEnumerable<GameObject> Roots() => Scene().Where(g => (object)g.transform.p == null);

        static bool Live(MonoBehaviour b) => b.awoken && !b.destroyed && b.enabled && !b.go.prefab && b.go.activeInHierarchy;

        static void Phase(string message)
        {
            for (int i = 0; i < behaviours.Count; i++)
                if (Live(behaviours[i]) && behaviours[i].started)
                    Send(behaviours[i], message);
        }

        internal static void LoadPending()
        {
            while (pendingScene >= 0)
            {
                var build = SceneManager.scenes[pendingScene];
                pendingScene = -1;
                foreach (var g in Roots().Where(g => !g.keep).ToList())
                    Kill(g);
                Build(build);
            }
        }

        internal static void Awaken(GameObject g)
        {
            if (defer == 0 && !g.prefab && g.activeInHierarchy)
                WakeTree(g);
        }

        static void WakeTree(GameObject g)
        {
            foreach (var c in g.comps.ToArray())
                if (c is MonoBehaviour b && !b.awoken && !b.destroyed && g.activeInHierarchy)
                    Wake(b);
            foreach (var k in g.transform.kids.ToArray())
                if (k.go.activeInHierarchy)
                    WakeTree(k.go);
        }

        static void Wake(MonoBehaviour b)
        {
            b.awoken = true;
            Send(b, "Awake");
        }

        internal static void Kill(Object o)
        {
            // Destroying a Transform is silently ignored here, while Unity refuses it with an
            // error. Components also get no OnDisable before OnDestroy, unlike Unity.
            if ((object)o == null || o.destroyed || o is Transform)
                return;
            if (o is Component c)
            {
                if (c is MonoBehaviour b && b.awoken)
                    Send(b, "OnDestroy");
                c.go.comps.Remove(c);
                Drop(c);
                return;
            }
            if (!(o is GameObject g))
            {
                o.destroyed = true;
                return;
            }
            var tree = g.Tree(true).ToList();
            foreach (var x in tree)
                foreach (var b in x.comps.OfType<MonoBehaviour>().ToArray())
                    if (b.awoken && !b.destroyed)
                        Send(b, "OnDestroy");
            g.transform.p?.kids.Remove(g.transform);
            foreach (var x in tree)
            {
                x.destroyed = true;
                objects.Remove(x);
                foreach (var k in x.comps)
                    Drop(k);
            }
        }

        static void Drop(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour b)
                behaviours.Remove(b);
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            Step(c);
            if (!c.done)
                routines.Add(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.frame = frame;
            while (c.stack.Count > 0)
            {
                var e = c.stack.Peek();
                try
                {
                    if (!e.MoveNext())
                    {
                        c.stack.Pop();
                        continue;
                    }
                }
                catch (Exception x)
                {
                    Debug.LogError(x);
                    break;
                }
                if (e.Current is IEnumerator n)
                {
                    c.stack.Push(n);
                    continue;
                }
                c.until = e.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
                c.wait = e.Current as Coroutine;
                return;
            }
            c.done = true;
        }

        internal static object Send(MonoBehaviour b, string message) => Call(b, Method(b.GetType(), message, 0), null);

        internal static object Call(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try
            {
                return m?.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        internal static MethodInfo Method(Type type, string name, int args)
        {
            if (!methods.TryGetValue((type, name, args), out var m))
            {
                for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                methods[(type, name, args)] = m;
            }
            return m;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }

        public static float smoothDeltaTime { get; internal set; }
    }

    public static class Resources
    {
        static Dictionary<string, Object> items = new Dictionary<string, Object>();

        public static void Add(string path, Object prefab)
        {
            items[path] = prefab;
            var g = Object.Go(prefab);
            if (g != null)
                foreach (var x in g.Tree(true))
                    x.prefab = true;
        }

        public static T Load<T>(string path) where T : Object
        {
            if (!items.TryGetValue(path, out var o))
                return null;
            var g = Object.Go(o);
            return o as T ?? g as T ?? g?.GetComponent<T>();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static Dictionary<int, Action> scenes = new Dictionary<int, Action>();

        public static void AddScene(int buildIndex, Action build) => scenes[buildIndex] = build;

        /// <summary>
        /// Loads at once when called outside a frame or build, and otherwise at the end of it,
        /// while Unity completes the load in the next frame. An index never passed to AddScene
        /// throws KeyNotFoundException from LoadPending, where Unity logs an error.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            PlayerLoop.pendingScene = sceneBuildIndex;
            if (!PlayerLoop.Busy)
                PlayerLoop.LoadPending();
        }
    }
}
