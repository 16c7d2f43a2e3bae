/*
 * Weapon HUD for the local helicopter: two slot buttons, the selected weapon's icon and ammo, and
 * which action buttons are visible. Slot 1 maps to the machine gun and slot 2 to the rocket
 * launcher. Key presses and SelectWeapon(Weapon) both go through the private SelectWeapon, which
 * highlights the slot, switches the weapon on the player and refreshes the HUD. player and
 * inventory are read from Heli.active on each access.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWeapons : UIMonoBehaviour
{
    public static UIWeapons active;
    public Color activeSlotColor;
    public Color deactiveSlotColor;

    [HideInInspector] public Image icon;
    [HideInInspector] public Text text;
    [HideInInspector] public Text info;
    [HideInInspector] public VirtualButton slot1;
    [HideInInspector] public VirtualButton slot2;
    VirtualButton _activeSlot;

    public Heli player
    {
        get { return Heli.active; }
    }

    public Inventory inventory
    {
        get { return player.inventory; }
    }

    void Awake()
    {
        Initialize();
        active = this;
        // HUD elements are found by child name, so the children must be named icon, text and info.
        icon = transform.Find("icon").GetComponent<Image>();
        text = transform.Find("text").GetComponent<Text>();
        info = transform.Find("info").GetComponent<Text>();
    }

    void Start()
    {
        slot1 = InputManager.GetKeyButton(Key.Weapon1);
        slot2 = InputManager.GetKeyButton(Key.Weapon2);
    }
    
    void Update()
    {
        // If both keys go down in the same frame, slot 1 wins; input is ignored while there is no
        // living player.
        if (InputManager.GetKeyDown(Key.Weapon1) && player != null && player.isAlive)
        {
            SelectWeapon(slot1);
        }
        else if (InputManager.GetKeyDown(Key.Weapon2) && player != null && player.isAlive)
        {
            SelectWeapon(slot2);
        }
    }

    Weapon SlotToWeapon(VirtualButton slot)
    {
        if (slot == slot1)
        {
            return inventory.GetWeapon(WeaponType.MachineGun);
        }
        if (slot == slot2)
        {
            return inventory.GetWeapon(WeaponType.RocketLauncher);
        }

        return null;
    }

    /// <summary>
    /// A weapon that is neither of the inventory's two typed weapons maps to no slot.
    /// </summary>
    VirtualButton WeaponToSlot(Weapon weapon)
    {
        if (weapon == inventory.GetWeapon(WeaponType.MachineGun))
        {
            return slot1;
        }
        if (weapon == inventory.GetWeapon(WeaponType.RocketLauncher))
        {
            return slot2;
        }

        return null;
    }

    void SelectWeapon(VirtualButton slot)
    {
        // Reselecting the active slot, or choosing a slot whose weapon the player lacks, changes
        // nothing.
        if (_activeSlot == slot)
        {
            return;
        }

        var weapon = SlotToWeapon(slot);
        if (weapon == null)
        {
            return;
        }

        if (_activeSlot != null)
        {
            _activeSlot.SetColor(deactiveSlotColor);
        }

        _activeSlot = slot;
        _activeSlot.SetColor(activeSlotColor);

        player.SelectWeapon(weapon);
        UpdateUI();

		// After switching, any reload in progress and its loading bar are cancelled, then an empty
		// magazine starts a fresh reload for the new weapon.
		player.CancelReloading();
		UILoading.active.CancelLoading();

		UIAim.active.crosshair = weapon.cursor;

        if (weapon.magazineAmmoCount < 1)
        {
            player.ReloadWeapon();
        }
    }

    public void ShowButtons(bool showFire, bool showReaload, bool showFiringMode)
    {
        InputManager.GetKeyButton(Key.Fire1).visibility = showFire;
        InputManager.GetKeyButton(Key.Fire2).visibility = showFire;
        InputManager.GetKeyButton(Key.Reload).visibility = showReaload;
        InputManager.GetKeyButton(Key.FiringMode).visibility = showFiringMode;
    }

    public void SelectWeapon(Weapon weapon)
    {
        SelectWeapon(WeaponToSlot(weapon));
    }

    public void UpdateUI()
    {
        WeaponHeli w = player.weapon;

        //Selected Weapon
        if (w == null)
        {
            icon.enabled = false;
            text.enabled = false;
            info.enabled = true;
            ShowButtons(false, false, false);
            // With nothing selected, the action buttons are hidden and info distinguishes an empty
            // inventory from a weapon that is simply not selected.
            info.text = (inventory.weapons.Count == 0) ? "[ No Weapon ]" : "[ No Select ]";
        }
        else
        {
            icon.enabled = true;
            text.enabled = true;
            info.enabled = false;
            ShowButtons(true, true, true);

            // The firing mode enum value is used directly as the icon index.
            InputManager.GetKey(Key.FiringMode).button.SetIcon((int)w.firingMode);
            icon.sprite = w.itemIcon;
            // Shows the magazine count over GetAmmoCount; the text turns red only when
            // GetTotalAmmoCount is zero.
            text.text = w.magazineAmmoCount + " / " + w.GetAmmoCount();
            text.color = (w.GetTotalAmmoCount() == 0) ? Color.red : Color.white;
        }

        //MachineGun
        var machineGun = inventory.GetWeapon(WeaponType.MachineGun);
        var mAmmoCount = inventory.GetAmmoCount(AmmoType.Mm30);
        // A slot icon turns red when the player does not carry that weapon; the label shows the
        // count for that weapon's ammo type.
        slot1.icon.color = (machineGun == null) ? Color.red : Color.white;
        slot1.text.color = (mAmmoCount == 0) ? Color.white : Color.white;
        slot1.text.text = mAmmoCount.ToString();

        //RocketLauncher
        var rocketLauncher = inventory.GetWeapon(WeaponType.RocketLauncher);
        var rAmmoCount = inventory.GetAmmoCount(AmmoType.M260);
        slot2.icon.color = (rocketLauncher == null) ? Color.red : Color.white;
        slot2.text.color = (rAmmoCount == 0) ? Color.white : Color.white;
        slot2.text.text = rAmmoCount.ToString();
    }
}
