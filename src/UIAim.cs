/*
 * Drives the crosshair image. The crosshair property swaps its sprite, ApplySettings tints it from
 * the stored colour index, and GetRay casts from the crosshair's position through the active
 * camera so aiming code can find what it covers.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAim : UIMonoBehaviour
{
    public static UIAim active = null;

    public Sprite[] icons;

    Image _icon;
    Crosshair _crosshair;

    #region Properties

    public Crosshair crosshair
    {
        get { return _crosshair; }
        set
        {
            _crosshair = value;
            // The enum value is used as an index into icons, so icons needs an entry for every
            // Crosshair value in use; Awake sets Point.
            _icon.sprite = icons[(int)value];
        }
    }
    public Color color
    {
        get { return _icon.color; }
        set { _icon.color = value; }
    }

    #endregion

    private void Awake()
    {
        Initialize();
        active = this;
        _icon = GetComponent<Image>();
        crosshair = Crosshair.Point;
    }
    void Start()
    {
        // Settings may not exist yet at this point; ApplySettings is public and can be called
        // again later.
        if (Settings.active != null)
            ApplySettings();
    }

    public void ApplySettings()
    {
        // Indexes 0 to 4 match the colour swatches, with 3 as cyan and 4 as magenta. Any other
        // value leaves the current colour unchanged.
        switch (Settings.active.crosshairColor)
        {
            case 0:
                color = Color.white;
                break;
            case 1:
                color = Color.green;
                break;
            case 2:
                color = Color.yellow;
                break;
            case 3:
                color = new Color(0, 1, 1);
                break;
            case 4:
                color = new Color(1, 0, 1);
                break;
        }
    }
    public void Show()
    {
        visibility = true;
    }
    public void Hide()
    {
        visibility = false;
    }
    public Ray GetRay()
    {
        // transform.position is treated as a screen point.
        return CameraController.active.cam.ScreenPointToRay(transform.position);
    }
    public Vector3 GetRayPoint(float distance)
    {
        return GetRay().GetPoint(distance);
    }
}
