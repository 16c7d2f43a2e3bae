/*
 * Builds the game's prefabs in code and registers each under a resource path such as
 * "Helies/Scout", "Items/medic" or "UI/slot". Make holds the small builders: Go creates and
 * parents objects, Add attaches a component and runs its setup, Panel turns short kid specs into
 * child UI objects, and Prefab registers an object and returns one of its components.
 * Prefabs.Register passes PlayerLoop.Build a builder that creates effects, helis, bullets, items,
 * the zone, the network player and UI pieces. The builder keeps the pieces the scenes use in
 * static fields.
 */
using System;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public static class Make
{
    /// <summary>
    /// Parenting keeps local values, so the new object sits at its parent's origin.
    /// </summary>
    public static GameObject Go(string name, Transform parent = null, int layer = 0)
    {
        GameObject go = new GameObject(name) { layer = layer };
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// init runs on the new component before it is returned, so callers can set fields inline and
    /// still keep the component.
    /// </summary>
    public static T Add<T>(this GameObject go, Action<T> init = null) where T : Component
    {
        T c = go.AddComponent<T>();
        init?.Invoke(c);
        return c;
    }

    public static GameObject Ui(string name, Transform parent, float x = 0f, float y = 0f)
    {
        GameObject go = Go(name, parent);
        go.AddComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        return go;
    }

    public static T Ui<T>(string name, Transform parent, Action<T> init = null) where T : Component => Ui(name, parent).Add(init);

    public static Text Label(string name, Transform parent, string text = "") => Ui<Text>(name, parent, t => t.text = text);

    // Each kid is "name" (a Text), "name=text", "name:Image", "name:RawImage", "name:Bar", "name:Button[=caption]" or "name:" (empty).
    public static GameObject Panel(string name, Transform parent, params string[] kids)
    {
        GameObject go = Ui(name, parent);
        go.Add<Image>();
        foreach (string kid in kids)
        {
            string[] a = kid.Split('=');
            string[] n = a[0].Split(':');
            string text = a.Length > 1 ? a[1] : string.Empty;
            // An empty kid, or an unknown kind after the colon, adds nothing; a Button is a nested
            // panel whose Text child is named text.
            switch (n.Length > 1 ? n[1] : kid.Length > 0 ? "Text" : "None")
            {
                case "Text": Label(n[0], go.transform, text); break;
                case "Image": Ui<Image>(n[0], go.transform); break;
                case "RawImage": Ui<RawImage>(n[0], go.transform); break;
                case "Bar": Bar<BarController>(n[0], go.transform); break;
                case "Button": Panel(n[0], go.transform, "text=" + text); break;
                case "": Ui(n[0], go.transform); break;
            }
        }
        return go;
    }

    /// <summary>
    /// path is relative to go and may name nested children such as "a/b".
    /// </summary>
    public static T F<T>(GameObject go, string path) => go.transform.Find(path).GetComponent<T>();

    /// <summary>
    /// The bar's fill field is wired to its own Image child named fill.
    /// </summary>
    public static T Bar<T>(string name, Transform parent) where T : BarController
    {
        GameObject go = Panel(name, parent, "fill:Image");
        return go.Add<T>(b => b.fill = F<Image>(go, "fill"));
    }

    public static Sprite Art(string name) => new Sprite(name);

    public static Sprite[] Arts(params string[] names) => Array.ConvertAll(names, Art);

    public static AudioClip Clip(string name) => new AudioClip(name);

    /// <summary>
    /// Registers go under path with Resources.Add and returns its T component as a typed handle.
    /// </summary>
    public static T Prefab<T>(string path, GameObject go)
    {
        Resources.Add(path, go);
        return go.GetComponent<T>();
    }
}

public static class Prefabs
{
    public static Heli[] helies, startHelies;
    public static SlotHeli slot;
    public static NetworkZone zone;
    public static Image mapIcon;
    public static GameObject screenObject, message, hitPoint, bulletDamage, zoneDamage, killMessage, takeUp;

    public static void Register()
    {
        PlayerLoop.Build(() =>
        {
            // Every heli receives these five effects in this order, which Heli reads as dust, wing
            // trail, smoke, burner and damage.
            GameObject[] fx = Array.ConvertAll(new[] { "dust", "wingTrail", "smoke", "burner", "damage" }, n => Make.Prefab<Transform>("Effects/" + n, Make.Go(n)).gameObject);
            // After the name come level, price, repair cost, speed, durability, bullet damage and
            // rocket damage, then skin names: Scout costs 5000, repairs for 2500 and has RED,
            // GREEN and DESERT skins.
            helies = new[]
            {
                Heli("Scout", 1, 5000, 2500, 50, 10, 8, 40, fx, "RED", "GREEN", "DESERT"),
                Heli("Falcon", 1, 6000, 3000, 55, 15, 9, 45, fx, "BLUE", "BLACK"),
                Heli("Hornet", 1, 8000, 3500, 60, 20, 10, 50, fx, "YELLOW", "GREEN"),
                Heli("Viper", 1, 25000, 5000, 70, 30, 12, 60, fx, "BLACK", "RED", "WHITE"),
                Heli("Titan", 5, 40000, 8000, 65, 45, 14, 70, fx, "GRAY", "CAMO")
            };
            // New players start with the first two helis, Scout and Falcon.
            startHelies = new[] { helies[0], helies[1] };
            Bullet bullet = Make.Prefab<Bullet>("Bullets/bullet", Make.Go("bullet", null).Add<Bullet>().gameObject);
            Bullet rocket = Make.Prefab<Bullet>("Bullets/rocket", Make.Go("rocket", null).Add<Bullet>(b => b.speed = 150f).gameObject);
            // Ammo items set a starting count and a maximum, such as 100 of 300 rounds or 6 of 18
            // rockets.
            Item<Ammo>("ammo_mm30", "30mm ammo is full!", a => { a.count = 100; a.maxCount = 300; });
            Item<Ammo>("ammo_m260", "Rockets are full!", a => { a.type = AmmoType.M260; a.count = 6; a.maxCount = 18; });
            Item<Armor>("armor", "Armor is full!");
            Item<Medic>("medic", "Medic bags are full!", m => m.maxCount = 3);
            Item<Crate>("crate", string.Empty);
            Item<WeaponHeli>("machinegun", "You have a machine gun!", w => { w.magazineSize = w.magazineAmmoCount = 50; w.bulletPrefab = bullet; w.recoilRate = 0.3f; });
            Item<WeaponHeli>("rocketlauncher", "You have a rocket launcher!", w =>
            {
                w.type = WeaponType.RocketLauncher; w.cursor = Crosshair.Circle; w.magazineSize = w.magazineAmmoCount = 2;
                w.reloadTime = 3f; w.fireInterval = 0.5f; w.bulletPrefab = rocket; w.recoilRate = 2f;
            });
            GameObject z = Make.Go("Zone");
            z.Add<PhotonView>();
            // The three steps use equal wait and shrink times, with radius 500, 200 and 50 and
            // damage rates 5, 10 and 20.
            zone = z.Add<NetworkZone>(n => n.steps = new List<ZoneStep>
            {
                new ZoneStep { waitTime = 30f, shrinkTime = 30f, radius = 500f, damageRate = 5f },
                new ZoneStep { waitTime = 20f, shrinkTime = 20f, radius = 200f, damageRate = 10f },
                new ZoneStep { waitTime = 15f, shrinkTime = 15f, radius = 50f, damageRate = 20f }
            });
            Resources.Add("Network/Zone", z);
            GameObject np = Make.Go("NetworkPlayer");
            np.Add<PhotonView>();
            Resources.Add("Network/NetworkPlayer", np.Add<NetworkPlayer>().gameObject);
            UiPrefabs();
        });
    }

    /// <summary>
    /// Builds one heli on layer 10 and registers it as "Helies/" plus name, the path Commands.Join
    /// spawns from. The id is the lowercased name, so Scout's icon is icon_scout.
    /// </summary>
    static Heli Heli(string name, int level, int price, int repair, float speed, int durability, float bullet, float rocket, GameObject[] fx, params string[] skins)
    {
        GameObject go = Make.Go(name, null, 10);
        Transform t = go.transform;
        Heli h = go.Add<Heli>();
        h.id = name.ToLower(); h.heliName = name; h.heliIcon = Make.Art("icon_" + h.id); h.level = level; h.price = price; h.repairCost = repair;
        h.speed = speed; h.durability = durability; h.bulletDamage = bullet; h.rocketDamage = rocket;
        // Skins are child objects with a MeshRenderer each, in the order the names were given.
        h.skins = Array.ConvertAll(skins, s => Make.Go("skin_" + s, t));
        Array.ForEach(h.skins, s => s.Add<MeshRenderer>());
        h.bodyDamaged = Make.Go("body_damaged", t);
        h.pilot = Make.Go("pilot", t).transform; h.wing1 = Make.Go("trail_left", t).transform; h.wing2 = Make.Go("trail_right", t).transform;
        Make.Go("wing", t).transform.localPosition = new Vector3(0f, 0f, 2f);
        // The main rotor gets direction 1 and four blades, the tail rotor -1 and two.
        h.rotors = new[] { Rotor("rotor_main", t, 1, 4), Rotor("rotor_tail", t, -1, 2) };
        h.bodyCollider = go.Add<BoxCollider>(c => { c.center = new Vector3(0f, 4f, 0f); c.size = new Vector3(4f, 5f, 10f); });
        go.Add<CharacterController>(c => { c.center = new Vector3(0f, 2f, 0f); c.height = 1f; });
        go.Add<Animator>();
        go.Add<AudioSource>();
        go.Add<PhotonView>();
        h.auMotorStarting = Make.Clip("motor_starting"); h.auMotorRunning = Make.Clip("motor_running");
        h.prefDust = fx[0]; h.prefWingTrail = fx[1]; h.prefSmoke = fx[2]; h.prefBurner = fx[3]; h.prefDamage = fx[4];
        h.sch.acceleration = 20f; h.sch.deceleration = 15f; h.scv.maxSpeed = 10f;
        return Make.Prefab<Heli>("Helies/" + name, go);
    }

    static Rotor Rotor(string name, Transform heli, int direction, int wings)
    {
        GameObject go = Make.Go(name, heli);
        go.Add<MeshRenderer>();
        for (int i = 1; i <= wings; i++)
            Make.Go("wing" + i, go.transform).Add<MeshRenderer>();
        return go.Add<Rotor>(r => { r.turnDirection = direction; r.maxWingAngle = 8f; r.sc = new SpeedController(); });
    }

    /// <summary>
    /// Icon and full message are set inside Add, so the caller's init runs after them.
    /// </summary>
    static void Item<T>(string name, string fullMessage, Action<T> init = null) where T : Item
    {
        GameObject go = Make.Go(name);
        go.Add<MeshRenderer>();
        go.Add<PhotonView>();
        T item = go.Add<T>(i => { i.itemIcon = Make.Art("icon_" + name); i.fullMessage = fullMessage; });
        init?.Invoke(item);
        Resources.Add("Items/" + name, go);
    }

    /// <summary>
    /// Builds a parentless panel from kid specs and registers it as "UI/" plus name.
    /// </summary>
    static GameObject Ui(string name, params string[] kids) => Make.Prefab<Transform>("UI/" + name, Make.Panel(name, null, kids)).gameObject;

    static void UiPrefabs()
    {
        GameObject s = Make.Panel("slot", null, "icon:Image", "title", "info");
        // The slot is 120 by 80, with its icon, title and info children wired into SlotHeli before
        // it is registered.
        s.GetComponent<RectTransform>().sizeDelta = new Vector2(120f, 80f);
        s.Add<SlotHeli>(x => { x.icon = Make.F<Image>(s, "icon"); x.title = Make.F<Text>(s, "title"); x.info = Make.F<Text>(s, "info"); });
        slot = Make.Prefab<SlotHeli>("UI/slot", s);
        // The remaining UI prefabs are kept in static fields for the scenes to hand on;
        // killMessage also gets UIKillMessage.
        screenObject = Ui("screenObject", "name", "health:Bar");
        mapIcon = Ui("mapIcon").GetComponent<Image>();
        message = Ui("message", "text");
        hitPoint = Ui("hitPoint", "text");
        bulletDamage = Ui("bulletDamage");
        zoneDamage = Ui("zoneDamage");
        killMessage = Ui("killMessage", "killed", "dying", "action:Image");
        killMessage.Add<UIKillMessage>();
        takeUp = Ui("takeUp", "icon:Image");
    }
}
