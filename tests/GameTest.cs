/*
 * Scenario tests build on this base, which drives the game through a frame-stepped player loop and
 * a text command interface. The constructor resets the shared static state (profile, stats,
 * inventory, settings, game mode, network, player loop) and points console output and persistent
 * data at a fresh temporary folder; Dispose restores the console and deletes the folder. Parallel
 * runs are disabled for the assembly because every test uses this same static state. Wait, Until
 * and Do step time in 0.02 s frames or run commands, and each also fails the test once anything
 * reaches the error stream. Profile, Lobby and Match layer setup on top of them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Each test instance gets its own folder, published through UNITY_PERSISTENT_DATA_PATH, so
    /// files saved by one test are not loaded by the next.
    /// </summary>
    readonly string _folder = Directory.CreateTempSubdirectory("heli-tests-").FullName;
    /// <summary>
    /// These are captured before the constructor redirects the console, so Dispose can put the real
    /// writers back.
    /// </summary>
    readonly TextWriter _out = Console.Out, _err = Console.Error;
    /// <summary>
    /// log keeps game output that tests search, such as the leaderboard call; errors must stay
    /// empty for Wait and Do to pass.
    /// </summary>
    protected readonly StringWriter log = new StringWriter(), errors = new StringWriter();

    protected GameTest()
    {
        // Numbers that the game and the tests format, such as "40.00" or "2.0", then come out the
        // same on any machine locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", _folder);
        Console.SetOut(log);
        Console.SetError(errors);
        PlayerLoop.Reset();
        PhotonNetwork.Disconnect();
        Scenes.mobile = false;
        Scenes.Register();
        // Clearing these makes each test start like a first launch; Profile and Lobby fill them
        // again.
        User.active = null;
        UserStats.active = null;
        UserInventory.active = null;
        Settings.active = null;
        Game.gameMode = GameMode.Solo;
        Game.heliSkinId = 0;
        Heli.active = null;
        // These engine values are reset because settings applied in an earlier test would
        // otherwise carry over.
        Application.targetFrameRate = -1;
        QualitySettings.masterTextureLimit = 0;
        AudioListener.volume = 1f;
    }

    /// <summary>
    /// The loop is reset and the network disconnected before the console is restored, so any output
    /// they produce still goes to the captured writers; the folder is deleted recursively last.
    /// </summary>
    public void Dispose()
    {
        PlayerLoop.Reset();
        PhotonNetwork.Disconnect();
        Console.SetOut(_out);
        Console.SetError(_err);
        Directory.Delete(_folder, true);
    }

    protected static Heli Local => Heli.active;

    protected void Wait(float seconds)
    {
        // Frame count is seconds / 0.02 rounded, never below one: 1.6 s gives 80 frames, and 0.01
        // s still gives 1.
        for (int i = Math.Max(1, (int)Math.Round(seconds / 0.02f)); i > 0; i--)
        {
            PlayerLoop.Frame(0.02f);
        }
        // errors is never cleared, so a single logged error fails this and every later Wait and Do
        // in the test.
        Assert.Equal(string.Empty, errors.ToString());
    }

    protected void Until(Func<bool> done, float seconds = 10f)
    {
        // The condition is polled before each 0.02 s step and checked once more after the loop, so
        // it may become true on the last step; the default 10 s allows about 500 steps.
        for (float t = 0f; !done() && t < seconds; t += 0.02f)
        {
            Wait(0.02f);
        }
        Assert.True(done(), "condition not met in " + seconds + " s");
    }

    protected void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            string r = Commands.Run(line);
            // A result that starts with the command word and a colon (for example "call:" for a
            // "call ..." line), or with "unknown", counts as a failure and is shown as the
            // assertion message.
            Assert.False(r.StartsWith(line.Split(' ')[0] + ":") || r.StartsWith("unknown"), r);
        }
        Assert.Equal(string.Empty, errors.ToString());
    }

    /// <summary>
    /// Gives null when no prefab has that id.
    /// </summary>
    protected static Heli Prefab(string id) => Array.Find(Prefabs.helies, h => h.id == id);

    protected static string HC(int coin) => Utils.IntToMoney(coin) + " HC";

    protected static GameObject Root(string name) => PlayerLoop.Roots().FirstOrDefault(g => g.name == name);

    protected static GameObject Go(string path) => Commands.Find(path);

    protected static T Get<T>(string path) => Go(path).GetComponent<T>();

    protected static string Text(string path) => Get<Text>(path).text;

    protected static bool Shown(string path) => Go(path).activeInHierarchy;

    /// <summary>
    /// Gives null while the dialog is hidden, so tests can assert that it was dismissed.
    /// </summary>
    protected static string Dialog() => DialogBox.panel.visibility ? DialogBox.panel.message.text : null;

    /// <summary>
    /// Gives null before any message has been shown; otherwise the text of the last message's first
    /// Text child.
    /// </summary>
    protected static string Message() => UIMessage.active.lastMessage == null ? null : UIMessage.active.lastMessage.GetComponentInChildren<Text>().text;

    /// <summary>
    /// Texts are joined with "|" in hierarchy order, so an empty text shows as two adjacent bars,
    /// e.g. "Scout||Falcon|Damaged".
    /// </summary>
    protected static string Texts(Transform t) => string.Join("|", t.GetComponentsInChildren<Text>().Select(x => x.text));

    /// <summary>
    /// Saves user, stats and inventory so that a later scene load finds a profile; each id in
    /// damaged must name one of the starting helies.
    /// </summary>
    protected static void Profile(bool firstGame = false, int coin = 10000, params string[] damaged)
    {
        User.Create("Pilot", coin, 1);
        User.active.firstGame = firstGame;
        User.Save();
        UserStats.Create();
        UserStats.Save();
        UserInventory.Create(Prefabs.startHelies);
        foreach (string id in damaged)
        {
            UserInventory.GetHeli(id).damaged = true;
        }
        UserInventory.Save();
    }

    protected void Lobby()
    {
        // A default profile is made only when none is active, so a profile that the test set up
        // itself is kept.
        if (User.active == null)
        {
            Profile();
        }
        SceneManager.LoadScene(0);
        Wait(0.02f);
        Assert.True(PnlTop.active != null);
        Do("call PnlTop Click_Play");
    }

    protected static SlotHeli Slot(string id)
    {
        return Array.Find(PnlHelies.active.content.GetComponentsInChildren<SlotHeli>(), s => s.heli.id == id);
    }

    /// <summary>
    /// Training needs two Click_Training calls, the first only showing the keybinds panel; other
    /// modes set the mode and click Start. The local heli must appear within 1 s, then the named
    /// players join, and with ready the P key is pressed (except in Training) and the test waits
    /// until engine and camera are ready.
    /// </summary>
    protected void Match(GameMode mode, bool ready = true, params string[] players)
    {
        Lobby();
        if (mode == GameMode.Training)
        {
            Do("call MenuPlay Click_Training", "call MenuPlay Click_Training");
        }
        else
        {
            MenuPlay.active.gameMode = mode;
            Do("call MenuPlay Click_Start");
        }
        Until(() => Local != null, 1f);
        foreach (string name in players)
        {
            Join(name);
        }
        if (ready)
        {
            if (mode != GameMode.Training)
            {
                Do("key P down", "key P up");
            }
            Until(() => Local.engineReady && Local.cameraReady);
        }
    }

    /// <summary>
    /// The heli is found by using the joined name as its path.
    /// </summary>
    protected Heli Join(string name)
    {
        Do("join " + name);
        return Get<Heli>(name);
    }

    /// <summary>
    /// The null check skips destroyed items, which Unity compares equal to null; the result is null
    /// when no name matches.
    /// </summary>
    protected static Item Near(string name) => Item.items.Find(i => i != null && i.name.StartsWith(name));

    /// <summary>
    /// The heli is teleported rather than flown, then time passes so pickups, bounds and zone
    /// damage can react.
    /// </summary>
    protected void Fly(Vector3 to, float seconds = 0.3f)
    {
        Local.transform.position = to;
        Wait(seconds);
    }

    /// <summary>
    /// The key is held for the given time and released, then one more frame runs so the release is
    /// handled.
    /// </summary>
    protected void Press(string key, float seconds = 0.02f)
    {
        Do("key " + key + " down");
        Wait(seconds);
        Do("key " + key + " up");
        Wait(0.02f);
    }
}
