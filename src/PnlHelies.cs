/*
 * Builds the row of helicopter slots for the hangar (owned helicopters) or the shop (every prefab)
 * and tracks the selected slot. Both lists go through ClearSlots and CreateSlots, which place the
 * slots side by side and widen the content area to match. Selecting a slot recolours it and asks
 * PnlHeli to show that helicopter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PnlHelies : UIMonoBehaviour
{
    public static PnlHelies active;
    public Color colorSlot;
    public Color colorActiveSlot;
    public RectTransform content;
    public SlotHeli prefabSlot;
    public Heli[] prefabHelies;

    [HideInInspector] public SlotHeli slot;

    void Awake()
    {
        Initialize();
        active = this;
    }

    Heli GetHeliPrefab(string heliId)
    {
        foreach (var heli in prefabHelies)
        {
            // Returns null when no prefab has the id.
            if (heliId == heli.id)
            {
                return heli;
            }
        }
        return null;
    }

    SlotHeli GetHeliSlot(string heliId)
    {
        SlotHeli[] list = content.GetComponentsInChildren<SlotHeli>();
        foreach (var slot in list)
        {
            if (heliId == slot.heli.id)
            {
                return slot;
            }
        }

        return null;
    }

    void ClearSlots()
    {
        SlotHeli[] list = content.GetComponentsInChildren<SlotHeli>();
        foreach (var slot in list)
        {
            Destroy(slot.gameObject);
        }
        // Only the width is reset; CreateSlot grows it again for each new slot.
        content.sizeDelta = new Vector2(0, content.sizeDelta.y);
    }

    SlotHeli CreateSlot()
    {
        SlotHeli slot = Instantiate(prefabSlot, content);
        // Each slot adds its width plus a 5-unit gap, so three 200-wide slots make the content 615
        // wide.
        content.sizeDelta = new Vector2(content.sizeDelta.x + slot.rectTransform.sizeDelta.x + 5, content.sizeDelta.y);

        UIManager.SetOpacity(slot.graphic, 0);
        // Slots start transparent and fade in after a random delay of up to half a second.
        UIManager.RandomWait(slot.graphic, 0f, .5f, () =>
        {
            UIManager.Fade(slot.graphic, .5f, 1f);
        });

        return slot;
    }

    SlotHeli[] CreateSlots(List<string> list)
    {
        SlotHeli[] slots = new SlotHeli[list.Count];

        for (int i = 0; i < list.Count; i++)
        {
            SlotHeli slot = CreateSlot();
            Heli prefab = GetHeliPrefab(list[i]);
            // Positions match that growth: with 200-wide slots, index 2 sits at x = 410.
            Vector2 position = new Vector2((slot.rectTransform.sizeDelta.x + 5) * i, 0);

            slot.heli = prefab;
            slot.graphic.color = colorSlot;
            slot.rectTransform.anchoredPosition = position;

            slots[i] = slot;
        }

        return slots;
    }

    public void SelectSlot(SlotHeli slot)
    {
        // Reselecting the current slot does nothing, so the preview is not rebuilt.
        if (this.slot == slot)
        {
            return;
        }

        if (this.slot != null)
        {
            this.slot.graphic.color = colorSlot;
        }

        this.slot = slot;
        this.slot.graphic.color = colorActiveSlot;

        PnlHeli.active.ShowHeli(slot);
    }

    public void ShowHangarHelies()
    {
        List<string> list = new List<string>();
        foreach (var hd in UserInventory.active.helies)
        {
            list.Add(hd.id);
        }

        ClearSlots();
        SlotHeli[] slots = CreateSlots(list);
        // Defaults to the first owned helicopter unless one matches the stored active id.
        SlotHeli selectSlot = slots[0];

        //Settings
        foreach (var slot in slots)
        {
            bool damaged = UserInventory.GetHeli(slot.heli.id).damaged;
            slot.UpdateByHangar(damaged);

            //Select Selecting Heli
            if (slot.heli.id == UserInventory.active.activeHeliId)
            {
                selectSlot = slot;
            }
        }

        SelectSlot(selectSlot);
    }

    public void ShowShopHelies()
    {
        List<string> list = new List<string>();
        foreach (var heli in prefabHelies)
        {
            list.Add(heli.id);
        }

        ClearSlots();
        SlotHeli[] slots = CreateSlots(list);

        //Settings
        foreach (var slot in slots)
        {
            // Ownership is checked before level, so an owned helicopter shows Purchased even when
            // it is above the user's level.
            SalesStatus ss = SalesStatus.Salable;
            if (UserInventory.GetHeli(slot.heli.id) != null)
            {
                ss = SalesStatus.Purchased;
            }
            else if (slot.heli.level > User.active.level)
            {
                ss = SalesStatus.Locked;
            }
            slot.UpdateByShop(ss);
        }

        SelectSlot(slots[0]);
    }
}
