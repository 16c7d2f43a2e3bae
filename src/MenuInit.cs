/*
 * Runs at startup: loads the saved user, stats, inventory and settings, then sends a known player
 * straight to scene 1 or shows a name form. Awake picks the path by comparing the saved user id
 * with the device id. Click_Next builds a new profile from the typed name and loads the same scene
 * after a short delay. Objects in dontDestroyObjects persist so they survive that scene change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuInit : UIMonoBehaviour
{
    public bool simulateMobile;

    [Header("UI")]
    public Text infoPlayerName;
    public InputField playerName;
    public GameObject[] dontDestroyObjects;
    public int startLevel;
    public Heli[] helies;

    [Header("Player Create Params")]
    public int maxNameLength = 16;
    public int minNameLength = 3;
    public int startCoin = 10000;

    void Awake()
    {
        Initialize();
        visibility = false;
        
        foreach (var o in dontDestroyObjects)
        {
            DontDestroyOnLoad(o);
        }

        App.Initialize(simulateMobile);
        User.Load();
        UserStats.Load();
        UserInventory.Load();
        Settings.Load();
        Settings.Apply();
        NetworkData.Register();

        // With no saved user, or one saved on another device, the form stays visible and Awake
        // stops here, so no stats or inventory are created for it.
        if (User.active == null || User.active.id != SystemInfo.deviceUniqueIdentifier)
        {
            visibility = true;
            infoPlayerName.text = string.Empty;

            return;
        }

        if (UserStats.active == null)
        {
            UserStats.Create();
            UserStats.Save();
        }

        if (UserInventory.active == null)
        {
            UserInventory.Create(helies);
            UserInventory.Save();
        }

        SceneManager.LoadScene(1);
    }

    public void Click_Next()
    {
        //Reset Control
        infoPlayerName.text = string.Empty;
        
        //Name
        string username = playerName.text.Trim();
        // Example with max 16 and min 3: a 20-character name is cut to its first 16 characters and
        // trimmed again, and a 2-character name is rejected.
        if (username.Length > maxNameLength)
        {
            username = username.Substring(0, maxNameLength).Trim();
        }
        if (username.Length < minNameLength)
        {   
            infoPlayerName.text = "Enter player name (Min " + minNameLength + " characters)";
            return;
        }

        //Player
        User.Create(username, startCoin, startLevel);
        User.Save();
        
        //Statistics
        UserStats.Create();
        UserStats.Save();

        //Inventory
        UserInventory.Create(helies);
        UserInventory.Save();

        //Load MainMenu
        LoadingAnim.Show("Loading...");
        // Invoke finds LoadLobby by its name string, so renaming that method breaks the delayed
        // scene load.
        Invoke("LoadLobby", 1.5f);
    }

    void LoadLobby()
    {
        SceneManager.LoadScene(1);
    }
}
