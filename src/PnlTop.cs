/*
 * Top tab bar that switches between the play, shop and stats menus, listed in that order in menus.
 * ShowMenu swaps which content is active and which button is highlighted. Each Click_ method then
 * sets up the helicopter panels for its tab, and Start opens the play tab first.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class MenuHandler
{
    public Image button;
    public GameObject content;
}

public class PnlTop : UIMonoBehaviour
{
    public static PnlTop active;
    public int buttonSoundId;
    public Color colorBtnNormal;
    public Color colorBtnActive;
    public MenuHandler[] menus;

    MenuHandler _activeMenu;
    
    void Awake()
    {
        Initialize();
        active = this;
        Character.Initialize();
    }

    void Start()
    {
        Click_Play();
    }

    bool ShowMenu(MenuHandler menu)
    {
        // Clicking the tab that is already open returns false, so no sound plays and the caller
        // skips reloading its panels.
        if (menu == _activeMenu)
        {
            return false;
        }

        SoundManager.PlayClick(buttonSoundId);

        if (_activeMenu != null)
        {
            _activeMenu.content.SetActive(false);
            _activeMenu.button.color = colorBtnNormal;
        }

        _activeMenu = menu;
        _activeMenu.content.SetActive(true);
        _activeMenu.button.color = colorBtnActive;

        return true;
    }

    public void ShowSettings()
    {
        SettingsPanel.active.Show();
    }

    public void Click_Play()
    {
        if (!ShowMenu(menus[0]))
        {
            return;
        }

        PnlHeli.active.visibility = true;
        PnlHelies.active.visibility = true;
        PnlHelies.active.ShowHangarHelies();
    }

    public void Click_Shop()
    {
        if (!ShowMenu(menus[1]))
        {
            return;
        }

        PnlHeli.active.visibility = true;
        PnlHelies.active.visibility = true;
        PnlHelies.active.ShowShopHelies();
    }

    public void Click_Stats()
    {
        if (!ShowMenu(menus[2]))
        {
            return;
        }

        PnlHeli.active.visibility = false;
        PnlHelies.active.visibility = false;
        // The stats tab hides both helicopter panels and removes the preview model.
        PnlHeli.active.DestroyHeli();
        MenuStats.active.UpdateUI();
    }
}
