/*
 * Zone HUD that reads NetworkZone.active every frame. It shows a countdown while the zone waits, a
 * progress bar while it shrinks, and a short scale pulse when it switches between the two.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIZone : UIMonoBehaviour
{
    public static UIZone active;
    public Sprite icon_time;
    public Sprite icon_zone;

    [HideInInspector] public Image icon;
    [HideInInspector] public Text text;
    [HideInInspector] public BarController bar;
    /// <summary>
    /// Starts true, so a zone that is not yet shrinking when first shown pulses once.
    /// </summary>
    bool _isShrinking = true;
    
    void Awake()
    {
        Initialize();
        active = this;
        icon = transform.Find("icon").GetComponent<Image>();
        text = transform.Find("text").GetComponent<Text>();
        bar = transform.Find("bar").GetComponent<BarController>();
    }

    void Start()
    {
        visibility = NetworkGame.active.zone != null;
    }

    void Update()
    {
		// With no zone or a negative index, everything is hidden but the component keeps running.
		if (NetworkZone.active == null || NetworkZone.active.zoneIndex < 0)
        {
            graphic.enabled = false;
            icon.enabled = false;
            text.enabled = false;
            bar.visibility = false;

            return;
        }

        graphic.enabled = true;
        icon.enabled = true;

        if (NetworkZone.active.isShrinking)
        {
            text.enabled = false;
            bar.visibility = true;
            icon.sprite = icon_zone;
            bar.percent = NetworkZone.active.shrinkPercent;
        }
        else if (NetworkZone.active.remainingTime > 0f)
        {
            text.enabled = true;
            bar.visibility = false;
            icon.sprite = icon_time;
            text.text = Utils.TimeToStr(NetworkZone.active.remainingTime);
        }

        if (_isShrinking != NetworkZone.active.isShrinking)
        {
            _isShrinking = NetworkZone.active.isShrinking;
            
            // The pulse snaps the graphic small, then animates it up and back to normal size.
            UIManager.SetScale(graphic, .2f);
            UIManager.Scale(graphic, 6, 2, () =>
            {
                UIManager.Scale(graphic, 6, 1);
            });
        }
    }    
}
