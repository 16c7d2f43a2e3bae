/*
 * Edits the player's settings through UI controls. Show loads Settings.active into the widgets,
 * and Apply_OnClick copies the widget values back, then saves and applies them. Reset_OnClick
 * restores defaults into the widgets without saving. Apart from Settings.Reset, nothing changes in
 * Settings.active until Apply. The slider handlers only refresh each slider's label text.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanel : UIMonoBehaviour
{
    public static SettingsPanel active = null;

    public Dropdown renderQuality;
    public Toggle showPing;
    public Toggle showFps;
    public Dropdown frameRate;
    public Toggle playSounds, playMusic;
    public Slider soundVolume;
    public Slider normalAimSens, zoomAimSens, freeLookSens;

    public Image selColor;
    public Image[] crosshairColors;

    /// <summary>
    /// Index of the chosen crosshair colour. It stays here until Apply copies it to
    /// Settings.active.crosshairColor.
    /// </summary>
    int _selColor;

    #region Events

    void Awake()
    {
        Initialize();
        active = this;
        canvas.enabled = false;
    }
    #endregion


    public void Show()
    {
        // When Settings.isReseted is set, settings are reloaded before the widgets are filled.
        if (Settings.isReseted)
            Settings.Load();

        canvas.enabled = true;
        UpdateUI();
    }
    public void Close()
    {
        canvas.enabled = false;
    }

    void UpdateUI()
    {
        showFps.isOn = Settings.active.showFps;
        showPing.isOn = Settings.active.showPing;
        
        // The dropdown and the texture limit run in opposite directions: limit 0 shows as option 2
        // and limit 2 as option 0. Apply_OnClick reverses the mapping.
        renderQuality.value = 2 - Settings.active.masterTextureLimit;

        // Rates 30 and 50 map to options 0 and 1. Any other stored rate shows as option 2, which
        // Apply then saves as 60.
        if (Settings.active.targetFrameRate == 30)
            frameRate.value = 0;
        else if (Settings.active.targetFrameRate == 50)
            frameRate.value = 1;
        else
            frameRate.value = 2;

        soundVolume.value = Settings.active.soundVolume;

        playSounds.isOn = Settings.active.soundActive;
        playMusic.isOn = Settings.active.musicActive;

        // Reuses the click handler so that the selection marker moves to the stored colour as well
        // as setting _selColor.
        Color_OnClick(Settings.active.crosshairColor);

        normalAimSens.value = Settings.active.normalAimSens;
        zoomAimSens.value = Settings.active.zoomAimSens;
        freeLookSens.value = Settings.active.freeLookSens;
    }
    public void Reset_OnClick()
    {
        // Reset only reloads the widgets; the defaults reach storage only if Apply is pressed
        // afterwards.
        Settings.Reset();
        UpdateUI();
    }
    public void Apply_OnClick()
    {
        Settings.active.showFps = showFps.isOn;
        Settings.active.showPing = showPing.isOn;
        
        Settings.active.masterTextureLimit = 2 - renderQuality.value;

        if (frameRate.value == 0)
            Settings.active.targetFrameRate = 30;
        else if (frameRate.value == 1)
            Settings.active.targetFrameRate = 50;
        else
            Settings.active.targetFrameRate = 60;

        Settings.active.soundVolume = soundVolume.value;

        Settings.active.soundActive = playSounds.isOn;
        Settings.active.musicActive = playMusic.isOn;

        Settings.active.crosshairColor = _selColor;

        Settings.active.normalAimSens = normalAimSens.value;
        Settings.active.zoomAimSens = zoomAimSens.value;
        Settings.active.freeLookSens = freeLookSens.value;

        // Saves before applying, then hides the panel.
        Settings.Save();
        Settings.Apply();

        canvas.enabled = false;
    }
    public void Color_OnClick(int id)
    {
        _selColor = id;
        // id indexes crosshairColors, so it must lie within that array. The marker is moved onto
        // that swatch's anchored position.
        selColor.rectTransform.anchoredPosition = crosshairColors[id].rectTransform.anchoredPosition;
    } 
    void UpdateSliderValue(Slider slider, string symbol, float multiplier, int digits)
    {
        Text v = slider.transform.Find("Value").GetComponent<Text>();
        float n = slider.value * multiplier;
        // The symbol is prepended. A sound value of 0.75 with multiplier 100 and 0 digits shows
        // "%75", and a sensitivity of 2.34 with 1 digit shows "2.3".
        v.text = symbol + n.ToString("f" + digits);
    }
    /// <summary>
    /// These handlers ignore the passed value and read the slider directly.
    /// </summary>
    public void Sound_OnValueChanged(float value)
    {
        UpdateSliderValue(soundVolume, "%", 100, 0);
    }
    public void NormalAimSens_OnValueChanged(float value)
    {
        UpdateSliderValue(normalAimSens, string.Empty, 1, 1);
    }
    public void ZoomAimSens_OnValueChanged(float value)
    {
        UpdateSliderValue(zoomAimSens, string.Empty, 1, 1);
    }
    public void FreeLookSens_OnValueChanged(float value)
    {
        UpdateSliderValue(freeLookSens, string.Empty, 1, 1);
    }
}
