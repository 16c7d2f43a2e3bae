/*
 * Shows one banner message at a time, destroying the previous banner when a new one arrives. Each
 * banner runs a fade, a three-second wait and another fade, and is destroyed after five seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMessage : UIMonoBehaviour {

    public static UIMessage active;

    public float opacity;
    public GameObject prefabMessage;

    [HideInInspector] public GameObject lastMessage;

    private void Awake() {

        Initialize();

        active = this;

    }

    public void Show(string message, Color color) {

        if (lastMessage != null)
            Destroy(lastMessage);

        var obj = Instantiate(prefabMessage, transform).GetComponent<Graphic>();

        // Alpha always comes from opacity, overriding the alpha of the caller's color.
        color.a = opacity;
        obj.color = color;

        obj.transform.Find("text").GetComponent<Text>().text = message;

        // Width is 16 units per character, so a 10-character message gets a width of 160.
        obj.rectTransform.sizeDelta = new Vector2(16 * message.Length, obj.rectTransform.sizeDelta.y);

        UIManager.Fade(obj, 1, 0, 1, () => {

            UIManager.Wait(obj, 3, () => {
                UIManager.Fade(obj, 1, 0, null);
            });

        });

        lastMessage = obj.gameObject;

        Destroy(obj.gameObject, 5);

    }

}
