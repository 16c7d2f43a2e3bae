/*
 * Drives a scrolling compass strip and an optional target marker. Update shifts the strip texture
 * by the camera's yaw. When the marker has been enabled, Update places it by the signed angle
 * between the heli's heading and the direction to UIMapBig's marker. GetDirection turns the camera
 * heading into a label.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICompass : UIMonoBehaviour
{
    public static UICompass active = null;

    [HideInInspector]
    public RawImage image;
    [HideInInspector]
    public Image marker;

    #region Events

    void Awake()
    {
        Initialize();
        active = this;
        image = transform.Find("image").GetComponent<RawImage>();
        marker = transform.Find("marker").GetComponent<Image>();
        // The marker stays hidden until it is enabled from outside; Update only positions it while
        // it is enabled.
        marker.enabled = false;
    }
    void Update()
    {
        // Yaw is scaled to a 0–1 texture offset, so 90 degrees gives 0.25.
        image.uvRect = new Rect(CameraController.active.transform.localEulerAngles.y / 360, 0, 1, 1);

        if (Heli.active != null && marker.enabled)
        {
            Vector3 marker_pos = UIMapBig.active.MarkerWorldPosition();
            Vector3 diff = (marker_pos - Heli.active.position).normalized;
            float angle = VectorXZ.SignedAngle(Heli.active.bodyDirection, diff);
            // An angle of 180 maps to half the strip width. With a 400-wide strip, an angle of 90
            // places the marker at x = 100.
            marker.rectTransform.anchoredPosition = new Vector2(angle * image.rectTransform.sizeDelta.x * 0.5f / 180, 0);
        }
    }
    #endregion


    public string GetDirection()
    {
        Vector3 d = CameraController.active.transform.forward;
        d.y = 0;
        float dir = Quaternion.LookRotation(d).eulerAngles.y;
        // Snaps the heading to the nearest 5 degrees. 47 becomes 45 and reads "NE", while 52
        // becomes 50 and is returned as "50". 358 rounds to 360, hence the second N case.
        dir = 5 * Mathf.RoundToInt(dir / 5);

        switch (Mathf.RoundToInt(dir))
        {
            case 0:
                return "N";
            case 360:
                return "N";
            case 45:
                return "NE";
            case 90:
                return "E";
            case 135:
                return "SE";
            case 180:
                return "S";
            case 225:
                return "SW";
            case 270:
                return "W";
            case 315:
                return "NW";
            default:
                return "" + dir;
        }
    }
}
