/*
 * Play tab of the menu: shows repair, training or start controls for the selected helicopter and
 * starts a match through the network lobby. The dropdown index doubles as the GameMode, and Start
 * copies Game.gameMode into it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuPlay : UIMonoBehaviour
{
    public static MenuPlay active;
    public int buttonSoundId;
    public GameObject pnlKeybinds;
    public Dropdown dropdown;

    public GameMode gameMode
    {
        // The cast relies on the dropdown options being in the same order as the GameMode values.
        get { return (GameMode)dropdown.value; }
        set { dropdown.value = (int)value; }
    }

    void Awake()
    {
        Initialize();
        active = this;
    }

    void Start()
    {
        gameMode = Game.gameMode;
    }

    public void UpdateUI()
    {
        var isFirstGame = User.active.firstGame;
        var isDamaged = PnlHelies.active.slot.damaged;

        // Only one of the three controls is shown: damage takes priority, then a first game shows
        // training, and otherwise the start panel appears.
        transform.Find("btn_repair").gameObject.SetActive(isDamaged);
        transform.Find("btn_training").gameObject.SetActive(!isDamaged && isFirstGame);
        transform.Find("pnl_start").gameObject.SetActive(!isDamaged && !isFirstGame);
    }

    public void Click_Training()
    {
        SoundManager.PlayClick(buttonSoundId);

        // The first press only opens the keybinds panel; pressing again while it is open starts
        // the training match and clears the first-game flag.
        if (!pnlKeybinds.activeSelf)
        {
            pnlKeybinds.SetActive(true);
        }
        else
        {
            Game.firstGame = true;
            pnlKeybinds.SetActive(false);
            gameMode = GameMode.Training;
            User.active.firstGame = false;
            NetworkLobby.active.StartGame();
        }
    }

    public void Click_Start()
    {
        SoundManager.PlayClick(buttonSoundId);
        NetworkLobby.active.StartGame();
    }

    public void Click_Repair()
    {
        SoundManager.PlayClick(buttonSoundId);
        MenuRepair.active.Show();
    }
}
