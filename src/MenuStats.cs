/*
 * Stats tab: its dropdown picks the GameMode that PnlRank and PnlStats read when refreshed, and a
 * button opens the leaderboard for that mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuStats : UIMonoBehaviour
{
    public static MenuStats active;
    public int buttonSoundId;
    public Dropdown dropdown;

    public GameMode gameMode
    {
        // The dropdown option order must match the GameMode values for this cast.
        get { return (GameMode)dropdown.value; }
        set { dropdown.value = (int)value; }
    }

    void Awake()
    {
        Initialize();
        active = this;
    }

    public void UpdateUI()
    {
        PnlRank.active.UpdateUI();
        PnlStats.active.UpdateUI();
    }

    public void MatchMode_OnValueChanged(int value)
    {
        UpdateUI();
    }

    public void Click_Board()
    {
        SoundManager.PlayClick(buttonSoundId);

        // Without a connection the click only plays the sound.
        if (BoardGoogle.isConnected)
        {
            BoardGoogle.ShowLeaderboard(gameMode);
        }
    }
}
