/*
 * One helicopter entry in a selection list. Assigning heli fills the icon and title. UpdateByShop
 * or UpdateByHangar then sets the info line from the shop state or the damaged flag, and a click
 * selects the slot in the helicopter panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotHeli : UIMonoBehaviour
{
    public Image icon;
    public Text title;
    public Text info;

    [HideInInspector] public SalesStatus status;
    [HideInInspector] public bool damaged;

    Heli _heli;

    void Awake()
    {
        Initialize();
    }

    public Heli heli
    {
        get { return _heli; }
        set
        {
            _heli = value;
            icon.sprite = value.heliIcon;
            title.text = value.heliName;
        }
    }

    /// <summary>
    /// Needs heli assigned first, because the locked and for-sale texts read it.
    /// </summary>
    public void UpdateByShop(SalesStatus s)
    {
        status = s;
        if (s == SalesStatus.Purchased)
        {
            info.text = "Purchased";
        }
        else if (s == SalesStatus.Locked)
        {
            info.text = "Level " + _heli.level;
        }
        else
        {
            info.text = Utils.IntToMoney(_heli.price) + " HC";
        }
    }

    public void UpdateByHangar(bool damaged)
    {
        this.damaged = damaged;
        info.text = damaged ? "Damaged" : string.Empty;
    }

    public void Click_Select()
    {
        PnlHelies.active.SelectSlot(this);
    }
}
