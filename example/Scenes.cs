/*
 * Builds the three scenes in code. Register makes the prefabs once and hands SceneManager the
 * builders for scene 0 (name entry), 1 (lobby) and 2 (match). Each builder creates objects with
 * Make's helpers, then wires component fields to the named children it just made, usually through
 * F. Root gives a panel its own Canvas, which Commands.Show treats as a visibility switch.
 * Game.gameMode is read when Match builds, so team buildings and respawn depend on the mode set at
 * that moment.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Make;

public static class Scenes
{
    /// <summary>
    /// Set by Program from --mobile and passed to MenuInit as simulateMobile.
    /// </summary>
    public static bool mobile;
    static readonly Color Gray = new Color(0.5f, 0.5f, 0.5f), Yellow = Color.yellow;
    static readonly string[] Modes = { "Solo", "Team", "Training" };
    static bool _registered;

    /// <summary>
    /// _registered guards the method, so a second call does not build and register the prefabs
    /// twice.
    /// </summary>
    public static void Register()
    {
        if (_registered)
            return;
        _registered = true;
        Prefabs.Register();
        SceneManager.AddScene(0, Init);
        SceneManager.AddScene(1, Lobby);
        SceneManager.AddScene(2, Match);
    }

    /// <summary>
    /// The panel spec makes playerName an empty object, so its InputField is added here; the sound
    /// manager goes into dontDestroyObjects.
    /// </summary>
    static void Init()
    {
        GameObject sound = Go("SoundManager");
        sound.Add<AudioSource>();
        sound.Add<SoundManagerSource>(s => s.clickSounds = new[] { Clip("click") });
        Common(false);
        GameObject t = Root("MenuInit", "title=Enter your name", "playerName:", "infoPlayerName", "btn_next:Button=Next");
        t.Add<MenuInit>(m =>
        {
            m.simulateMobile = mobile; m.startLevel = 1; m.helies = Prefabs.startHelies; m.dontDestroyObjects = new[] { sound };
            m.playerName = t.transform.Find("playerName").gameObject.Add<InputField>(); m.infoPlayerName = F<Text>(t, "infoPlayerName");
        });
    }

    /// <summary>
    /// Every scene gets the loading panel; dialog adds UIManager and the dialog box, which the
    /// name-entry scene goes without.
    /// </summary>
    static void Common(bool dialog)
    {
        if (dialog)
        {
            Go("UIManager").Add<UIManager>();
            GameObject d = Root("DialogBox", "message", "btn_ok:Button=OK", "btn_cancel:Button=Cancel");
            d.Add<DialogBoxPanel>(p => { p.message = F<Text>(d, "message"); p.buttonOk = d.transform.Find("btn_ok").gameObject; p.buttonCancel = d.transform.Find("btn_cancel").gameObject; });
        }
        GameObject l = Root("LoadingAnim", "text", "icon:Image");
        l.Add<LoadingAnimPanel>(p => { p.text = F<Text>(l, "text"); p.icon = F<RectTransform>(l, "icon"); });
    }

    /// <summary>
    /// Disabling the Canvas hides the panel and its children from Commands.Show.
    /// </summary>
    static GameObject Root(string name, params string[] kids)
    {
        GameObject go = Panel(name, null, kids);
        go.Add<Canvas>();
        return go;
    }

    /// <summary>
    /// Options are added in order, so option index i is options[i]; changed is attached only when
    /// given.
    /// </summary>
    static Dropdown Drop(string name, Transform parent, UnityAction<int> changed, params string[] options)
    {
        Dropdown d = Ui<Dropdown>(name, parent, x => x.AddOptions(new List<string>(options)));
        if (changed != null)
            d.onValueChanged.AddListener(changed);
        return d;
    }

    /// <summary>
    /// Adds a Value label child and always attaches changed.
    /// </summary>
    static Slider Slide(string name, Transform parent, float min, float max, UnityAction<float> changed)
    {
        Slider s = Ui<Slider>(name, parent, x => { x.minValue = min; x.maxValue = max; });
        Label("Value", s.transform);
        s.onValueChanged.AddListener(changed);
        return s;
    }

    /// <summary>
    /// The camera child carries the MainCamera tag and is handed to the rig's CameraController.
    /// </summary>
    static void CameraRig()
    {
        GameObject rig = Go("CameraRig");
        GameObject cam = Go("MainCamera", rig.transform);
        cam.tag = "MainCamera";
        rig.Add<CameraController>(c => c.cam = cam.Add<Camera>());
    }

    /// <summary>
    /// The row template is built from the cell specs, moved under the grid and deactivated, so Show
    /// skips it while the grid holds it as rowTemplate.
    /// </summary>
    static GridControl Grid(string name, Transform parent, params string[] cells)
    {
        GameObject row = Panel("row", null, cells);
        GridControl g = Ui<GridControl>(name, parent, x => x.rowTemplate = row.GetComponent<RectTransform>());
        row.transform.SetParent(g.transform, false);
        row.SetActive(false);
        return g;
    }

    /// <summary>
    /// Builds the lobby: a top bar with user info and menu buttons, the heli list and details, and
    /// the play, shop and stats menus, of which only play starts active. Repair and settings panels
    /// follow.
    /// </summary>
    static void Lobby()
    {
        Common(true);
        CameraRig();
        Go("NetworkLobby").Add<NetworkLobby>();
        Transform root = Root("Lobby").transform;
        GameObject top = Panel("PnlTop", root, "btn_settings:Button=Settings");
        GameObject user = Panel("PnlUser", top.transform, "name", "level", "coin");
        user.Add<PnlUser>(u => { u.userName = F<Text>(user, "name"); u.level = F<Text>(user, "level"); u.coin = F<Text>(user, "coin"); });
        GameObject helies = Panel("PnlHelies", root, "content:");
        helies.Add<PnlHelies>(p =>
        {
            p.colorSlot = Gray; p.colorActiveSlot = Yellow; p.content = F<RectTransform>(helies, "content"); p.prefabSlot = Prefabs.slot; p.prefabHelies = Prefabs.helies;
        });
        GameObject heli = Panel("PnlHeli", root, "btn_previousSkin:Button=<", "btn_nextSkin:Button=>");
        Panel("name", heli.transform, "value", "icon:Image");
        Panel("price", heli.transform, "title=Price", "value");
        Panel("cost", heli.transform, "title=Repair", "value");
        // Each stat gets a panel named after it with a title, a value and a Bar.
        foreach (string bar in new[] { "speed", "durability", "bulletDamage", "rocketDamage" })
            Panel(bar, heli.transform, "title=" + bar, "value", "bar:Bar");
        PnlHeli pnlHeli = heli.Add<PnlHeli>(p => p.groundAngle = 30f);
        // The skin dropdown is made after PnlHeli exists, since its listener is that instance's
        // Skin_OnValueChanged; the stats dropdown below follows the same order.
        pnlHeli.skinList = Drop("skinList", heli.transform, pnlHeli.Skin_OnValueChanged);

        GameObject play = Panel("MenuPlay", root, "btn_training:Button=Training", "btn_repair:Button=Repair");
        GameObject start = Panel("pnl_start", play.transform, "btn_start:Button=Start");
        GameObject keys = Panel("pnlKeybinds", play.transform, "keys=Horizontal / Vertical: move, Up / Down: height, LeftShift / LeftControl: speed",
            "keys2=Fire1 / Fire2: fire, Reload, FiringMode, Repair, Weapon1 / Weapon2, Zoom, Map, FreeViewing, AutoMoving, L: menu", "hint=Training again to start");
        keys.SetActive(false);
        play.Add<MenuPlay>(m => { m.pnlKeybinds = keys; m.dropdown = Drop("gameMode", start.transform, null, Modes); });

        GameObject shop = Panel("MenuShop", root, "btn_buy:Button=Buy");
        shop.Add<MenuShop>();
        shop.SetActive(false);

        GameObject stats = Panel("MenuStats", root, "btn_board:Button=Leaderboard");
        GameObject rank = Panel("PnlRank", stats.transform, "title:Button", "icon:Image", "name", "status", "bar:Bar");
        rank.Add<PnlRank>(r =>
        {
            r.rankIcon = F<Image>(rank, "icon"); r.rankName = F<Text>(rank, "name"); r.rankStatus = F<Text>(rank, "status"); r.rankBar = F<BarController>(rank, "bar");
            // Rank ranges are contiguous, each minimum one above the previous maximum: 450 points
            // falls in Gold, 400 to 699.
            r.ranks = new[] { Rank("Bronze", 0, 199), Rank("Silver", 200, 399), Rank("Gold", 400, 699), Rank("Platinum", 700, 999), Rank("Diamond", 1000, 9999) };
        });
        GameObject pstats = Panel("PnlStats", stats.transform, "title:Button");
        Panel("header", pstats.transform, "matches=Matches", "wins=Wins", "kills=Kills", "winRate=Win Rate", "killRatio=Kill Ratio");
        pstats.Add<PnlStats>(p => p.grid = Grid("grid", pstats.transform, "title", "matches", "wins", "kills", "winRate", "killRatio"));
        MenuStats menuStats = stats.Add<MenuStats>();
        menuStats.dropdown = Drop("statsMode", stats.transform, menuStats.MatchMode_OnValueChanged, Modes);
        stats.SetActive(false);

        top.Add<PnlTop>(p =>
        {
            p.colorBtnNormal = Gray; p.colorBtnActive = Yellow;
            // Each menu pairs a caption button made under the top bar with its content panel:
            // Hangar with play, Shop with shop, Stats with stats.
            p.menus = new[] { Menu("btn_play", "Hangar", top, play), Menu("btn_shop", "Shop", top, shop), Menu("btn_stats", "Stats", top, stats) };
        });
        Root("MenuRepair", "title=Repair the heli", "btn_spendCoin:Button", "btn_watchVideo:Button=Watch video")
            .Add<MenuRepair>(m => { m.repairTimeByCoin = 3f; m.repairTimeByVideo = 5f; });
        Loading<UIRepair>(Root("UIRepair", "text", "bar:Bar"));
        SettingsUi();
    }

    /// <summary>
    /// Expects text and bar children, which both UIRepair and UILoading provide.
    /// </summary>
    static void Loading<T>(GameObject go) where T : LoadingController
    {
        go.Add<T>(l => { l.text = F<Text>(go, "text"); l.bar = F<BarController>(go, "bar"); });
    }

    /// <summary>
    /// The button field is the caption panel's own Image; its Text child named text carries the
    /// caption.
    /// </summary>
    static MenuHandler Menu(string name, string caption, GameObject top, GameObject content)
    {
        return new MenuHandler { button = Panel(name, top.transform, "text=" + caption).GetComponent<Image>(), content = content };
    }

    static RankInfo Rank(string name, int min, int max)
    {
        return new RankInfo { name = name, icon = Art("rank_" + name), minPoints = min, maxPoints = max };
    }

    static void SettingsUi()
    {
        GameObject go = Root("SettingsPanel", "title=Settings", "btn_apply:Button=Apply", "btn_reset:Button=Reset", "btn_close:Button=Close", "selColor:Image");
        Transform t = go.transform;
        SettingsPanel p = go.Add<SettingsPanel>();
        p.renderQuality = Drop("renderQuality", t, null, "Low", "Medium", "High");
        p.frameRate = Drop("frameRate", t, null, "30", "50", "60");
        // Each toggle is a panel with a label Text, created in the order the four assignments
        // below index.
        Toggle[] toggles = System.Array.ConvertAll(new[] { "showFps", "showPing", "playSounds", "playMusic" }, n => Panel(n, t, "label=" + n).Add<Toggle>());
        p.showFps = toggles[0]; p.showPing = toggles[1]; p.playSounds = toggles[2]; p.playMusic = toggles[3];
        p.soundVolume = Slide("soundVolume", t, 0f, 1f, p.Sound_OnValueChanged);
        p.normalAimSens = Slide("normalAimSens", t, 0.1f, 5f, p.NormalAimSens_OnValueChanged);
        p.zoomAimSens = Slide("zoomAimSens", t, 0.1f, 5f, p.ZoomAimSens_OnValueChanged);
        p.freeLookSens = Slide("freeLookSens", t, 0.1f, 5f, p.FreeLookSens_OnValueChanged);
        p.selColor = F<Image>(go, "selColor");
        p.crosshairColors = new Image[5];
        // Five crosshair swatches sit 40 apart, from x 0 to 160, at y -200.
        for (int i = 0; i < 5; i++)
            p.crosshairColors[i] = Ui("color" + i, t, 40f * i, -200f).Add<Image>();
    }

    /// <summary>
    /// Builds the match: game and network settings, map and input managers, and terrain on layer
    /// 11. It then adds spawn points, item spawners, team buildings in team mode, the zone polygon,
    /// dialogs, the HUD and settings.
    /// </summary>
    static void Match()
    {
        // Respawn is on in every mode but Solo, read from Game.gameMode when the scene is built.
        Go("Game").Add<Game>(g => g.respawnActive = Game.gameMode != GameMode.Solo);
        Go("NetworkGame").Add<NetworkGame>(n =>
        {
            n.minPlayerCount = 2; n.remainingTime = 10; n.roomCloseTime = 3; n.maxItemCount = 40; n.zone = Prefabs.zone;
            n.hitPoints = 5; n.killPoints = 100; n.cratePoints = 20; n.maxRankPoints = 500;
        });
        Go("MapArea").Add<MapArea>(m => m.mapImage = new Texture2D("map"));
        Go("InputManager").Add<InputManager>();
        CameraRig();
        GameObject ground = Go("Terrain", null, 11);
        ground.Add<Terrain>();
        ground.Add<TerrainCollider>();
        // Spawn points 1 and 3 stand at z 0 facing 0 degrees, and 2 and 4 at z 40 turned 180
        // degrees; x is 0 for 1 and 2 and 60 for 3 and 4.
        Helper<SpawnPoint>("spawn1", 0f, 0f, 0f).id = 1;
        Helper<SpawnPoint>("spawn2", 0f, 40f, 180f).id = 2;
        Helper<SpawnPoint>("spawn3", 60f, 0f, 0f).id = 3;
        Helper<SpawnPoint>("spawn4", 60f, 40f, 180f).id = 4;
        Helper<HelperObject>("flag", 10f, 10f, 0f);
        string[] items = { "machinegun", "ammo_mm30", "rocketlauncher", "ammo_m260", "armor", "medic", "crate", "ammo_mm30", "ammo_mm30", "ammo_mm30", "medic", "medic", "medic" };
        // The first four spawners stand in a row at z 3 with x = 4i - 6, giving -6, -2, 2 and 6.
        // The rest stand at x 0 with z = 12i - 23, so items4 is at z 25 and items12 at z 121. Each
        // spawner gets just the one item name at its index.
        for (int i = 0; i < items.Length; i++)
            Helper<ItemSpawner>("items" + i, i < 4 ? 4f * i - 6f : 0f, i < 4 ? 3f : 12f * i - 23f, 0f).itemNames = new[] { items[i] };
        if (Game.gameMode == GameMode.Team)
        {
            // Team buildings sit on layer 14 on opposite sides, team 1 at z -150 and team 2 at z
            // 150.
            Build("build_team1", 1, -150f);
            Build("build_team2", 2, 150f);
        }
        GameObject polygon = Go("polygon");
        polygon.Add<PolygonControl>(p => p.dontDestroy = true);
        // The four points form a 100 by 100 square: (200, 200), (300, 200), (300, 300) and (200,
        // 300) in x and z.
        PointControl[] points = new PointControl[4];
        for (int i = 0; i < 4; i++)
        {
            points[i] = Go("point" + i, polygon.transform).Add<PointControl>();
            points[i].transform.position = new Vector3(i == 1 || i == 2 ? 300f : 200f, 0f, i < 2 ? 200f : 300f);
        }
        // Each point links to its next and previous neighbour around the square, so point0 links
        // to point1 and point3.
        for (int i = 0; i < 4; i++)
            points[i].contactPoints = new List<PointControl> { points[(i + 1) % 4], points[(i + 3) % 4] };
        Common(true);
        Hud();
        SettingsUi();
    }

    /// <summary>
    /// Places the helper 5 units up at x and z, turned angle degrees about the vertical axis.
    /// SpawnPoint gets showing and destroying false, every other helper true.
    /// </summary>
    static T Helper<T>(string name, float x, float z, float angle) where T : HelperObject
    {
        GameObject go = Go(name);
        go.transform.position = new Vector3(x, 5f, z);
        go.transform.rotation = Quaternion.Euler(0f, angle, 0f);
        go.Add<MeshRenderer>();
        go.Add<MeshFilter>();
        T h = go.Add<T>();
        h.showing = h.destroying = !(h is SpawnPoint);
        return h;
    }

    /// <summary>
    /// A 20-unit cube collider centred 10 units up covers the building, which starts at 200 health.
    /// </summary>
    static void Build(string name, int team, float z)
    {
        GameObject go = Go(name, null, 14);
        go.transform.position = new Vector3(0f, 0f, z);
        go.Add<MeshRenderer>();
        go.Add<BoxCollider>(c => { c.center = new Vector3(0f, 10f, 0f); c.size = new Vector3(20f, 20f, 20f); });
        go.Add<BuildObject>(b => { b.teamId = team; b.health = 200f; });
    }

    /// <summary>
    /// Builds the HUD canvases: UIStart, UIGame with virtual keys and status panels, UIMap with the
    /// big map, MenuGame, MenuEndGame and a touch testing panel.
    /// </summary>
    static void Hud()
    {
        GameObject start = Root("UIStart");
        Label("UITime", start.transform).gameObject.Add<UITime>(u => { u.colorWaiting = Color.white; u.colorStarting = Yellow; });
        Panel("UIJoined", start.transform, "text").Add<UIJoined>();

        GameObject game = Root("UIGame");
        Transform g = game.transform;
        GameObject aim = Panel("UIAim", g);
        aim.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        aim.Add<UIAim>(a => a.icons = Arts("aim_point", "aim_circle"));
        Panel("UIWeapons", g, "text", "info", "icon:Image").Add<UIWeapons>(w => { w.activeSlotColor = Yellow; w.deactiveSlotColor = Color.white; });
        VKey("Repair", g, "medic").gameObject.Add<UIMedic>(m => { m.activeColor = Color.green; m.passiveColor = Gray; });
        // These keys need no extra setup and show their own name as caption.
        foreach (string k in new[] { "Weapon1", "Weapon2", "Reload", "Up", "Down", "FreeViewing", "AutoMoving" })
            VKey(k, g, k);
        VKey("Fire1", g, "Fire").mustExit = true;
        VKey("Fire2", g, "Fire").mustExit = true;
        VKey("FiringMode", g, "Mode").icons = Arts("firing_single", "firing_multi");
        VKey("Zoom", g, "Zoom").icons = Arts("zoom_off", "zoom_on");
        // The Map key holds a compass image child.
        Ui<Image>("compass", VKey("Map", g, "Map").transform);
        Bar<UIHealth>("UIHealth", g);
        Bar<UIArmor>("UIArmor", g);
        Label("text", Bar<UIHeight>("UIHeight", g).transform);
        Panel("UISpeed", g, "text", "pointer:").Add<UISpeed>();
        Panel("UICompass", g, "image:RawImage", "marker:Image").Add<UICompass>();
        Panel("UIZone", g, "text", "icon:Image", "bar:Bar").Add<UIZone>(z => { z.icon_time = Art("zone_time"); z.icon_zone = Art("zone_shrink"); });
        Panel("UIAlive", g, "aliveCount", "killCount").Add<UIAlive>();
        Panel("UIKillBoard", g).Add<UIKillBoard>(k =>
        {
            k.iconSkull = Art("skull"); k.iconMGun = Art("mgun"); k.iconRocket = Art("rocket"); k.prefabMessage = Prefabs.killMessage; k.maxMessageCount = 4;
        });
        Ui<UIMessage>("UIMessage", g, m => { m.opacity = 0.8f; m.prefabMessage = Prefabs.message; });
        Ui<UIHit>("UIHit", g, h => h.prefabHitPoint = Prefabs.hitPoint);
        Ui<UIDamage>("UIDamage", g, d => { d.prefabBulletDamage = Prefabs.bulletDamage; d.prefabZoneDamage = Prefabs.zoneDamage; });
        Ui<UITakeUp>("UITakeUp", g, t => t.prefabTakeUp = Prefabs.takeUp);
        Ui<UIScreen>("UIScreen", g, s => { s.prefScreenObj = Prefabs.screenObject; s.objects = new List<ScreenObject>(); });
        Loading<UILoading>(Panel("UILoading", g, "text", "bar:Bar"));
        Map<UIMapMini>("UIMapMini", g, 200f);
        Panel("UIBuilds", g, "bar:Bar", "tempSlot1:Image", "tempSlot2:Image").Add<UIBuilds>(b => { b.slotSpacing = 30f; b.colorDead = Gray; });
        GameObject area = Ui("joystickArea", g, 150f, 150f);
        area.Add<Image>();
        Ui("runIcon", area.transform, 0f, 200f).Add<Image>();
        Ui("runArrow", area.transform, 0f, 170f).Add<Image>();
        // The joystick's info label is created under the area, beside the run icon and arrow, not
        // under the joystick.
        Panel("joystick", area.transform).Add<Joystick>(j => { j.autoRunColor = Color.green; j.info = Label("info", area.transform); });

        GameObject map = Root("UIMap", "btnHideMarker:Button=Hide marker");
        UIMapBig big = Map<UIMapBig>("UIMapBig", map.transform, 600f);
        big.moving = false;
        big.btnHideMarker = map.transform.Find("btnHideMarker").gameObject;

        GameObject menu = Root("MenuGame", "title=Menu", "btn_continue:Button=Continue", "btn_settings:Button=Settings", "btn_exit:Button=Exit");
        menu.Add<MenuGame>(m => { m.uiStart = start.GetComponent<Canvas>(); m.uiGame = game.GetComponent<Canvas>(); m.uiMap = map.GetComponent<Canvas>(); });

        GameObject end = Root("MenuEndGame", "title", "btn_next:Button=Next");
        Transform menu1 = EndMenu("menu1", end.transform, "crate_points");
        Panel("crates", menu1, "title=Crates", "value");
        // menu2 passes the empty default extra, which Panel skips, so only menu1's reward panel
        // gets crate_points.
        Transform menu2 = EndMenu("menu2", end.transform);
        Grid("grid", menu2, "rank", "heli:Image", "player", "kills", "hits", "deaths");
        end.Add<MenuEndGame>(m => { m.menu1 = menu1; m.menu2 = menu2; m.victoryTextColor = Color.green; m.defeatTextColor = Color.red; });

        GameObject debug = Root("TouchTesting", "text");
        debug.Add<TouchTesting>(t => t.text = F<Text>(debug, "text"));
    }

    static Transform EndMenu(string name, Transform parent, string extra = "")
    {
        Transform t = Ui(name, parent).transform;
        Panel("rank", t, "value", "player_name");
        Panel("kills", t, "title=Kills", "value");
        Panel("reward", t, "value", "hit_points", "kill_points", "rank_points", extra);
        return t;
    }

    /// <summary>
    /// key must exactly name a member of the Key enum, or Enum.Parse throws while the HUD builds;
    /// the text child shows caption.
    /// </summary>
    static VirtualButton VKey(string key, Transform parent, string caption)
    {
        GameObject go = Panel(key, parent, "text=" + caption, "icon:Image");
        go.Add<AudioSource>();
        return go.Add<VirtualButton>(b => { b.key = (Key)System.Enum.Parse(typeof(Key), key); b.sound = Clip("button"); b.pressColor = Gray; b.playSound = true; });
    }

    /// <summary>
    /// viewRadius is half the size: 100 for the 200 mini map and 300 for the 600 big map.
    /// </summary>
    static T Map<T>(string name, Transform parent, float size) where T : UIMapController
    {
        GameObject go = Panel(name, parent, "zone1:Image", "zone2:Image", "shadow:Image", "marker:Image");
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(size, size);
        go.Add<RawImage>();
        return go.Add<T>(m =>
        {
            m.moving = true; m.viewRadius = size / 2f; m.worldResolution = 2000f; m.prefPlayerIcon = Prefabs.mapIcon;
            m.circles = Arts("circle_big", "circle_medium", "circle_small", "circle_tiny");
        });
    }
}
