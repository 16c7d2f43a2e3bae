/*
 * Shows a spinning loading icon with a message. The panel registers itself with the static
 * LoadingAnim on Awake and starts hidden; LoadingAnim.Show logs the text and passes it on only if
 * a panel exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingAnimPanel : UIMonoBehaviour
{
    public Text text;
    public RectTransform icon;
    public float rotateSpeed = 360f;

    void Awake()
    {
        Initialize();
        LoadingAnim.panel = this;
        visibility = false;
    }

    void Update()
    {
        if (icon != null)
        {
            // The negative angle turns the icon clockwise at rotateSpeed degrees per second.
            icon.Rotate(Vector3.forward, -rotateSpeed * Time.deltaTime);
        }
    }

    public void Show(string msg)
    {
        text.text = msg;
        visibility = true;
    }
}

public static class LoadingAnim
{
    public static LoadingAnimPanel panel;

    public static void Show(string text)
    {
        Debug.Log("LoadingAnim: " + text);
        if (panel != null)
        {
            panel.Show(text);
        }
    }
}
