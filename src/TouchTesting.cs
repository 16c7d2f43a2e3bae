/*
 * Debug readout: each frame the Text shows "- - -" when there are no touches. Otherwise it lists,
 * for every touch, its finger id, phase, delta and position on separate lines.
 */
using UnityEngine;
using UnityEngine.UI;

public class TouchTesting : MonoBehaviour
{
    public Text text;

    void Awake()
    {
    }

    void Update()
    {
        if (Input.touchCount < 1)
        {
            text.text = "- - -";
            return;
        }

        // The text is cleared every frame before appending.
        text.text = string.Empty;
        foreach (Touch touch in Input.touches)
        {
            text.text +=
                "Id : " + touch.fingerId + '\n' +
                "Status : " + touch.phase + '\n' +
                "Delta : " + touch.deltaPosition + '\n' +
                "Position : " + touch.position + '\n';
        }
    }
}
