/*
 * Shows one helicopter in detail: a local preview model, its stats and its skin list. ShowHeli is
 * the entry point and rebuilds the model and UI for a slot. In the hangar (MenuPlay visible) it
 * also applies damage, marks the helicopter as active and stores skin choices in the inventory; in
 * the shop it always shows skin 0. Skin changes come from the dropdown, the arrow buttons or code,
 * and all end in SetHeliSkin.
 */
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PnlHeli : UIMonoBehaviour
{
    public static PnlHeli active;
    public int buttonSoundId;
	public float groundAngle;
    public Dropdown skinList;

    [HideInInspector] public Heli heli;
    bool _skinChangeStarted;

    void Awake()
    {
        Initialize();
        active = this;
    }

    /// <summary>
    /// Finds child key under child field and sets it by value type: sprites go to an Image, colors
    /// to a Graphic, and anything else is written as text via ToString.
    /// </summary>
    void SetValue(string field, string key, object value)
    {
        var t = transform.Find(field).Find(key);
        if (value is Sprite)
        {
            t.GetComponent<Image>().sprite = value as Sprite;
        }
        else if (value is Color)
        {
            t.GetComponent<Graphic>().color = (Color)value;
        }
        else
        {
            t.GetComponent<Text>().text = value.ToString();
        }
    }

    void SetBarValue(string barName, float value)
    {
        transform.Find(barName).Find("value").GetComponent<Text>().text = value.ToString();
        // The same number is shown as text and used as the bar percent, so stats are read on a 0
        // to 100 scale.
        transform.Find(barName).Find("bar").GetComponent<BarController>().percent = value;
    }

    List<string> GetSkinNameList(Heli heli)
    {
        List<string> list = new List<string>();

        foreach (var s in heli.skins)
        {
            // Skin names use the part after the first underscore, uppercased: a skin named
            // heli_red becomes RED.
            string[] arr = s.name.Split('_');
            list.Add(arr[1].ToUpper());
        }

        return list;
    }

    public void CreateHeli(Heli prefab)
    {
        // The preview is a plain copy. Photon sync components and the pilot are removed so the
        // copy carries no network view, then it is turned by groundAngle and followed by the
        // camera.
        heli = Instantiate(prefab);
        Destroy(heli.GetComponent<PhotonTransformView>());
        Destroy(heli.GetComponent<PhotonAnimatorView>());
        Destroy(heli.GetComponent<PhotonView>());

		heli.name = prefab.name;
		heli.transform.Rotate (Vector3.up, groundAngle);
        Destroy(heli.pilot.gameObject);

        CameraController.active.Follow(heli.transform);
    }

    public void DestroyHeli()
    {
        if (heli != null)
        {
            Destroy(heli.gameObject);
        }
        heli = null;
    }

    public void SetHeliDamagedStatus(bool damaged)
    {
        heli.isAlive = !damaged;
        heli.healthPercent = damaged ? 0 : 100;
        heli.UpdateBodyView();
        heli.UpdateSmokeEffects();
    }

    public void SetHeliSkin(int skinId)
    {
        if (_skinChangeStarted)
        {
            return;
        }

        // Setting skinList.value can raise the dropdown's change event and call back into this
        // method; the flag makes that nested call return at once.
        _skinChangeStarted = true;
        heli.skinId = skinId;
        skinList.value = skinId;

        //Store Skin Id
        if (MenuPlay.active.visibility)
        {
            var hd = UserInventory.GetHeli(heli.id);
            if (hd != null)
            {
                hd.skinId = skinId;
            }
        }

        _skinChangeStarted = false;
    }

    public void ShowHeli(SlotHeli slot)
    {
        _skinChangeStarted = false;
        DestroyHeli();
        CreateHeli(slot.heli);

        //UI
        SetValue("name", "icon", slot.heli.heliIcon);
        SetValue("name", "value", slot.heli.heliName);
        SetValue("price", "value", Utils.IntToMoney(slot.heli.price));
        SetValue("cost", "value", Utils.IntToMoney(slot.heli.repairCost));
        SetBarValue("speed", slot.heli.speed);
        SetBarValue("durability", slot.heli.durability);
        SetBarValue("bulletDamage", slot.heli.bulletDamage);
        SetBarValue("rocketDamage", slot.heli.rocketDamage);

        skinList.ClearOptions();
        skinList.AddOptions(GetSkinNameList(slot.heli));
        skinList.RefreshShownValue();

        //Show Hangar
        if (MenuPlay.active.visibility)
        {
            //Show Damaged
            SetHeliDamagedStatus(slot.damaged);
            MenuPlay.active.UpdateUI();

            //Select Selecting Heli Id
            UserInventory.active.activeHeliId = heli.id;

            //Show Skin
            var hi = UserInventory.GetHeli(heli.id);
            if (hi != null)
            {
                SetHeliSkin(hi.skinId);
            }
            else
            {
                SetHeliSkin(0);
            }

        }
        else //Show Shop
        {
            SetHeliSkin(0);
        }
    }

    public void Skin_OnValueChanged(int value)
    {
        SetHeliSkin(skinList.value);
    }

    public void Click_PreviousSkin()
    {
        SoundManager.PlayClick(buttonSoundId);
        
        // Wraps around: with three skins, previous from 0 goes to 2 and next from 2 goes to 0. The
        // new value reaches SetHeliSkin through the change event.
        int value = skinList.value - 1;
        if (value < 0)
        {
            value = skinList.options.Count - 1;
        }
        skinList.value = value;
    }

    public void Click_NextSkin()
    {
        SoundManager.PlayClick(buttonSoundId);

        int value = skinList.value + 1;
        if (value >= skinList.options.Count)
        {
            value = 0;
        }
        skinList.value = value;
    }
}
