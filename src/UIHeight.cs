/*
 * Shows the active Heli's height as rounded metres text and as a bar percentage.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHeight : BarController {

    public static UIHeight active;

    [HideInInspector] public Text text;

    public override void OnAwake() {

        active = this;
        text = GetComponentInChildren<Text>();

    }

    private void Update() {

        if (Heli.active != null) {

            var height = Heli.active.height;
            text.text = Mathf.RoundToInt(height) + " m";
            // A height of 150 with maxHeigth 300 gives a percent of 50.
            percent = height * 100 / MapArea.active.maxHeigth;

        }

    }

}
