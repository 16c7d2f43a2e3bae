/*
 * Runs one text command against the live scene and returns what to print, or an empty string when
 * there is nothing. Run splits the line and dispatches it. Objects resolve through Find and Pick
 * over the transform tree, type names through FindType, arguments through Convert, and results
 * print through Format. After a successful change a command advances one frame through Frames, and
 * wait advances several, each with the fixed Step. Pointer keeps the last pointer position in
 * _touch between calls so a drag can report how far it moved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Photon.Pun;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
    public const float Step = 0.02f;
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
    static Vector2 _touch;

    public static string Run(string line)
    {
        // Whitespace splits the line into at most four words, so the fourth keeps the rest of the
        // line; call takes that remainder as its argument list.
        string[] a = line.Trim().Split((char[])null, 4, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0 || a[0][0] == '#')
            return string.Empty;
        try
        {
            switch (a[0])
            {
                case "call": return Call(a[1], a[2], a.Length > 3 ? a[3] : null);
                // Tail keeps the text after the leading words with its inner spaces, so "set Name
                // hello world" writes "hello world".
                case "set": return Set(Find(a[1]), Tail(line, 2));
                case "key": return Key(a[1], a[2]);
                case "axis": return Axis(Tail(line, 1));
                case "pointer": return Pointer(Find(a[1]), a[2], Tail(line, 3));
                // At 0.02 seconds a frame, wait 1 runs 50 frames, and wait 0.01 rounds to 0 and is
                // raised to 1.
                case "wait": return Frames(Mathf.Max(1, Mathf.RoundToInt(Parse<float>(a[1]) / Step)));
                case "show": return Show(a.Length > 1 ? Find(a[1]) : null);
                case "get": return Get(a[1], a[2]);
                case "join": return Join(a[1]);
            }
            return "unknown command: " + a[0];
        }
        catch (IndexOutOfRangeException)
        {
            return a[0] + ": missing argument";
        }
        catch (Exception e)
        {
            // Errors thrown inside a reflected call arrive wrapped in TargetInvocationException,
            // so the inner message is shown instead.
            return a[0] + ": " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message;
        }
    }

    public static string Frames(int count)
    {
        for (int i = 0; i < count; i++)
            PlayerLoop.Frame(Step);
        return string.Empty;
    }

    static string Tail(string line, int skip)
    {
        string[] a = line.Trim().Split((char[])null, skip + 1, StringSplitOptions.RemoveEmptyEntries);
        return a.Length > skip ? a[skip] : string.Empty;
    }

    static T Parse<T>(string s) => (T)Convert(s, typeof(T));

    /// <summary>
    /// Strings pass through, and a Vector3 is written "x,y,z", such as "1.5,0,2". Enum names match
    /// without regard to case. Other types go through ChangeType with the invariant culture, so a
    /// dot is the decimal point.
    /// </summary>
    static object Convert(string s, Type t)
    {
        if (t == typeof(string) || t == typeof(object))
            return s;
        if (t == typeof(Vector3))
        {
            float[] v = s.Split(',').Select(Parse<float>).ToArray();
            return new Vector3(v[0], v[1], v[2]);
        }
        return t.IsEnum ? Enum.Parse(t, s, true) : System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    static IEnumerable<Transform> Children(Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild);

    static IEnumerable<Transform> Tree(Transform t) => new[] { t }.Concat(Children(t).SelectMany(Tree));

    /// <summary>
    /// "Button[1]" takes the second match, counting from 0, or null if there are fewer matches.
    /// Without an index, the first match active in the hierarchy wins, else the first match at all.
    /// Names with a "(Clone)" suffix also match.
    /// </summary>
    static Transform Pick(IEnumerable<Transform> list, string name)
    {
        int b = name.IndexOf('['), index = b > 0 ? int.Parse(name.Substring(b + 1).TrimEnd(']')) : -1;
        name = b > 0 ? name.Substring(0, b) : name;
        List<Transform> found = list.Where(t => t.name == name || t.name == name + "(Clone)").ToList();
        return index >= 0 ? found.ElementAtOrDefault(index) : found.FirstOrDefault(t => t.gameObject.activeInHierarchy) ?? found.FirstOrDefault();
    }

    /// <summary>
    /// The first segment is searched among every object in every root tree, and each later one only
    /// among the direct children of the previous match; a segment with no match throws, naming the
    /// whole path.
    /// </summary>
    public static GameObject Find(string path)
    {
        Transform t = null;
        foreach (string name in path.Split('/'))
        {
            t = Pick(t == null ? All() : Children(t), name);
            if (t == null)
                throw new ArgumentException("no object " + path);
        }
        return t.gameObject;
    }

    static IEnumerable<Transform> All() => PlayerLoop.Roots().SelectMany(g => Tree(g.transform));

    static bool Exists(string path) => Pick(All(), path.Split('/')[0]) != null;

    /// <summary>
    /// When target names a type and no object, only static methods of that type are tried, with a
    /// null instance; otherwise it tries instance methods of each MonoBehaviour on the object, in
    /// component order. The first method with the right name that is public or marked PunRPC, takes
    /// as many parameters as there are space-separated arguments and accepts them all after
    /// conversion is invoked.
    /// </summary>
    static string Call(string target, string method, string rest)
    {
        Type type = FindType(target);
        string[] args = rest == null ? new string[0] : rest.Split(' ');
        object[] targets = type != null && !Exists(target) ? new object[] { null } : Find(target).GetComponents<MonoBehaviour>();
        foreach (object c in targets)
            foreach (MethodInfo m in (c?.GetType() ?? type).GetMethods(Any).Where(m => m.Name == method && (m.IsPublic || m.IsDefined(typeof(PunRPC)))))
            {
                ParameterInfo[] p = m.GetParameters();
                object[] values;
                try
                {
                    // A count mismatch gives null and a failed conversion throws; either way the
                    // next candidate is tried.
                    values = p.Length == args.Length ? p.Select((x, i) => Convert(args[i], x.ParameterType)).ToArray() : null;
                }
                catch (SystemException)
                {
                    continue;
                }
                if (values == null || m.IsStatic != (c == null))
                    continue;
                object r = m.Invoke(c, values);
                Frames(1);
                return m.ReturnType == typeof(void) ? string.Empty : Format(r);
            }
        return "call: " + target + " has no public method " + method + "(" + rest + ")";
    }

    static string Set(GameObject go, string value)
    {
        InputField input = go.GetComponent<InputField>();
        Dropdown dropdown = go.GetComponent<Dropdown>();
        Slider slider = go.GetComponent<Slider>();
        Toggle toggle = go.GetComponent<Toggle>();
        if (input != null)
            input.text = value;
        else if (dropdown != null)
        {
            // Option texts match ignoring case, so "team" picks "Team"; text that matches no
            // option is read as an index.
            int i = dropdown.options.FindIndex(o => string.Equals(o.text, value, StringComparison.OrdinalIgnoreCase));
            if (i < 0 && !int.TryParse(value, out i))
                return "set: " + go.name + " has no option " + value;
            dropdown.value = i;
        }
        else if (slider != null)
            slider.value = Parse<float>(value);
        else if (toggle != null)
            toggle.isOn = value == "on" || value == "1" || value == "true";
        else
            return "set: " + go.name + " has no InputField, Dropdown, Slider or Toggle";
        return Frames(1);
    }

    static string Key(string name, string state)
    {
        if (state != "down" && state != "up")
            return "key: say down or up";
        // Enum.TryParse also accepts numeric text, so names starting with a digit go to SetButton,
        // as do names that are no KeyCode member; matching is case-sensitive.
        if (Enum.TryParse(name, out KeyCode code) && !char.IsDigit(name[0]))
            Input.SetKey(code, state == "down");
        else
            Input.SetButton(name, state == "down");
        return Frames(1);
    }

    static string Axis(string rest)
    {
        // The last space splits off the value, so "axis Horizontal -1" sets Horizontal to -1, and
        // an axis name may itself contain spaces.
        int i = rest.LastIndexOf(' ');
        Input.SetAxis(rest.Substring(0, i), Parse<float>(rest.Substring(i + 1)));
        return Frames(1);
    }

    static string Pointer(GameObject go, string kind, string xy)
    {
        string[] v = xy.Split(' ');
        Vector2 p = v.Length > 1 ? new Vector2(Parse<float>(v[0]), Parse<float>(v[1])) : (Vector2)go.transform.position;
        PointerEventData data = new PointerEventData { position = p };
        int sent = 0;
        foreach (Component c in go.GetComponents<Component>())
        {
            if (kind == "down" && c is IPointerDownHandler d)
                d.OnPointerDown(data);
            else if (kind == "up" && c is IPointerUpHandler u)
                u.OnPointerUp(data);
            else if (kind == "click" && c is IPointerClickHandler k)
                k.OnPointerClick(data);
            else if (kind == "exit" && c is IPointerExitHandler e)
                e.OnPointerExit(data);
            else if (kind == "drag" && c is IDragHandler g)
                g.OnDrag(data);
            else
                continue;
            sent++;
        }
        if (sent == 0)
            return "pointer: " + go.name + " has no " + kind + " handler";
        // Down at 100 100 then drag at 130 100 gives a delta of (30, 0). Down begins the touch and
        // every other kind reports it as moved, while only down and drag leave a touch held.
        Touch touch = new Touch { position = p, deltaPosition = kind == "drag" ? p - _touch : Vector2.zero, phase = kind == "down" ? TouchPhase.Began : TouchPhase.Moved };
        _touch = p;
        Input.SetTouches(kind == "down" || kind == "drag" ? new[] { touch } : new Touch[0]);
        return Frames(1);
    }

    static string Show(GameObject go)
    {
        StringBuilder sb = new StringBuilder();
        IEnumerable<Transform> list = go == null ? PlayerLoop.Roots().Select(g => g.transform) : new[] { go.transform };
        foreach (Transform t in list)
            if (Shown(t.parent))
                Walk(t, sb);
        return sb.ToString().TrimEnd('\n');
    }

    static bool Shown(Transform t)
    {
        Canvas c = t?.GetComponent<Canvas>();
        return t == null || t.gameObject.activeSelf && (c == null || c.enabled) && Shown(t.parent);
    }

    static string Path(Transform t)
    {
        List<Transform> same = (t.parent != null ? Children(t.parent) : PlayerLoop.Roots().Select(g => g.transform)).Where(s => s.name == t.name).ToList();
        string name = same.Count > 1 ? t.name + "[" + same.IndexOf(t) + "]" : t.name;
        return t.parent != null ? Path(t.parent) + "/" + name : name;
    }

    static void Walk(Transform t, StringBuilder sb)
    {
        Canvas canvas = t.GetComponent<Canvas>();
        if (!t.gameObject.activeSelf || canvas != null && !canvas.enabled)
            return;
        Text text = t.GetComponent<Text>();
        InputField input = t.GetComponent<InputField>();
        Dropdown dropdown = t.GetComponent<Dropdown>();
        Toggle toggle = t.GetComponent<Toggle>();
        // An enabled Text wins over an InputField, then a Dropdown shows its selected option in
        // angle brackets and a Toggle shows [x] or [ ]. Line breaks become " / ", giving lines
        // like "MenuInit/title = Enter your name".
        string shown = text != null && text.enabled ? text.text : input?.text;
        if (dropdown != null && dropdown.options.Count > 0)
            shown = "<" + dropdown.options[dropdown.value].text + ">";
        if (toggle != null)
            shown = toggle.isOn ? "[x]" : "[ ]";
        if (!string.IsNullOrEmpty(shown))
            sb.Append(Path(t)).Append(" = ").Append(shown.Replace("\n", " / ")).Append('\n');
        foreach (Transform c in Children(t))
            Walk(c, sb);
    }

    /// <summary>
    /// When objectName is found, the first segment picks its first component whose type or a base
    /// type has that name, with the GameObject itself checked last. Otherwise the first segment is
    /// a type name and the chain reads static members, as in "get - Game.gameMode".
    /// </summary>
    static string Get(string objectName, string spec)
    {
        string[] names = spec.Split('.');
        object value = null;
        bool found = Exists(objectName);
        if (found)
        {
            GameObject go = Find(objectName);
            value = go.GetComponents<Component>().Concat(new object[] { go }).FirstOrDefault(c => Is(c.GetType(), names[0]));
            if (value == null)
                return "get: " + objectName + " has no " + names[0];
        }
        Type type = value?.GetType() ?? FindType(names[0]);
        if (type == null)
            return "get: no object " + objectName;
        for (int i = 1; i < names.Length; i++)
        {
            try
            {
                value = Member(value, ref type, names[i]);
            }
            catch (MissingMemberException) when (i == 1 && !found && objectName != "-")
            {
                return "get: no object " + objectName;
            }
        }
        return Format(value);
    }

    static bool Is(Type type, string name) => type != null && (type.Name == name || Is(type.BaseType, name));

    /// <summary>
    /// The assembly holding Game is ordered first, so its types win over same-named types
    /// elsewhere.
    /// </summary>
    static Type FindType(string name) => AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a != typeof(Game).Assembly).SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name);

    /// <summary>
    /// "name()" calls the parameterless method, and "name[2]" indexes the result as an IList.
    /// Fields or properties are sought class by class with DeclaredOnly, so private members of base
    /// classes are found too. A null target limits the search to static members, and type becomes
    /// the result's runtime type for the next segment.
    /// </summary>
    static object Member(object target, ref Type type, string name)
    {
        int b = name.IndexOf('['), index = b > 0 ? int.Parse(name.Substring(b + 1).TrimEnd(']')) : -1;
        name = b > 0 ? name.Substring(0, b) : name;
        BindingFlags flags = target == null ? Any & ~BindingFlags.Instance : Any;
        object value;
        if (name.EndsWith("()"))
            value = type.GetMethod(name.TrimEnd(')', '('), flags, null, Type.EmptyTypes, null).Invoke(target, null);
        else
        {
            MemberInfo m = null;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = (MemberInfo)t.GetField(name, flags | BindingFlags.DeclaredOnly) ?? t.GetProperty(name, flags | BindingFlags.DeclaredOnly);
            if (m == null)
                throw new MissingMemberException(type.Name + " has no " + name);
            value = m is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)m).GetValue(target);
        }
        value = index >= 0 ? ((IList)value)[index] : value;
        type = value?.GetType() ?? throw new NullReferenceException(name + " is null");
        return value;
    }

    /// <summary>
    /// Unity objects print their name, or "null" once destroyed, through Unity's overloaded
    /// comparison. Strings are kept out of the list case, and other enumerables print each element
    /// the same way, such as "[1, 2]".
    /// </summary>
    public static string Format(object value)
    {
        if (value is UnityEngine.Object o)
            return o == null ? "null" : o.name;
        if (value is IFormattable f)
            return f.ToString(null, CultureInfo.InvariantCulture);
        if (value is IEnumerable list && !(value is string))
            return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
        return value?.ToString() ?? "null";
    }

    /// <summary>
    /// In team mode both teams are created first and the player joins the smaller one, team 1 on a
    /// tie: with 2 and 1 players it joins team 2. Other modes use team 0. The heli comes from
    /// "Helies/" plus Game.heliName and is renamed so later commands can find it by the player's
    /// name.
    /// </summary>
    static string Join(string name)
    {
        if (!PhotonNetwork.InRoom)
            return "join: no room (Training is offline; start Solo or Team)";
        Photon.Realtime.Player player = PhotonNetwork.AddPlayer("player-" + name, name);
        SpawnPoint spot = SpawnPoint.ScanAndFind(1f);
        int team = 0;
        if (Game.gameMode == GameMode.Team)
        {
            NetworkGame.active.CreateTeam(1);
            NetworkGame.active.CreateTeam(2);
            team = NetworkGame.active.FindTeam(1).players.Count <= NetworkGame.active.FindTeam(2).players.Count ? 1 : 2;
        }
        GameObject go = PhotonNetwork.InstantiateAs(player, "Helies/" + Game.heliName, spot.transform.position, spot.transform.rotation, new object[] { name, 0, team });
        go.name = name;
        Frames(1);
        return name + " joined in team " + team;
    }
}
