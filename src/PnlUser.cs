/*
 * Shows the active user's name, level and coin balance; UpdateCoinUI refreshes the coins after
 * they change.
 */
using UnityEngine;
using UnityEngine.UI;

public class PnlUser : UIMonoBehaviour
{
    public static PnlUser active;
    public Text userName;
    public Text level;
    public Text coin;

    void Awake()
    {
        Initialize();
        active = this;
    }

    void Start()
    {
        userName.text = User.active.name;
        level.text = "Level " + User.active.level;
        UpdateCoinUI();
    }

    public void UpdateCoinUI()
    {
        coin.text = Utils.IntToMoney(User.active.coin) + " HC";
    }
}
