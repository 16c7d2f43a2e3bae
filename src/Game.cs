/*
 * Holds match-wide settings in static fields, which the lobby fills before loading the game scene,
 * along with a reference to the scene's Game. On Awake it resets the per-match flags, rebuilds the
 * static registries of spawn points, characters and items, and locks the cursor if asked.
 * OnDestroy unlocks it again.
 */
using UnityEngine;

public class Game : MonoBehaviour
{
    public static Game active;
    public static GameMode gameMode;
    public static bool isOnline;
    public static string heliName;
    public static int heliSkinId;
    public static int maxPlayers;
    public static bool firstGame;
    public static bool isUIReady;

    public static bool hasExited { get; set; }

    public bool showHelpers;
    public bool destroyHelpers = true;
    public bool lootCrateActive = true;
    public bool respawnActive;
    public bool applyZoneDamage = true;
    public bool lockCursor;

    /// <summary>
    /// Awake clears this flag, so it reflects only the current scene's UI.
    /// </summary>
    public static void UIReady()
    {
        isUIReady = true;
    }

    void Awake()
    {
        active = this;
        isUIReady = false;
        hasExited = false;
        SpawnPoint.Initialize();
        Character.Initialize();
        Item.Initialize();
        if (lockCursor)
        {
            Cursor.lockState = CursorLockMode.Locked;
        }
    }

    void OnDestroy()
    {
        if (lockCursor)
        {
            Cursor.lockState = CursorLockMode.None;
        }
    }
}
