/*
 * Medic button showing how many medic items the active Heli carries. It is tinted activeColor when
 * any remain and passiveColor at zero. MedicAdded refreshes it and pulses the button's scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMedic : UIMonoBehaviour {

    public static UIMedic active;

    public Color passiveColor;
    public Color activeColor;

    [HideInInspector] public VirtualButton btn;

    private void Awake() {

        Initialize();

        active = this;
        btn = GetComponent<VirtualButton>();

    }
    
    /// <summary>
    /// Both properties read Heli.active on each access, so they follow a replaced helicopter.
    /// </summary>
    public Heli player { get { return Heli.active; } }
    public Inventory inventory { get { return player.inventory; } }

    public void UpdateUI() {

        btn.SetText(inventory.GetMedicCount());

        btn.text.color = (inventory.GetMedicCount() > 0 ? activeColor : passiveColor);
        btn.icon.color = (inventory.GetMedicCount() > 0 ? activeColor : passiveColor);
        
    }

    public void MedicAdded() {

        UpdateUI();

        UIManager.Scale(btn.image, 6, 0.2f, 1.5f, () => {
            UIManager.Scale(btn.image, 6, 1.0f, null);
        });

    }

}
