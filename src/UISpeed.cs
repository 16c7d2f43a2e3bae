/*
 * Speed gauge for the active Heli that moves a pointer up in proportion to speed over maxSpeed and
 * shows km/h text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISpeed : UIMonoBehaviour {

    public static UISpeed active;

    [HideInInspector] public Text text;
    [HideInInspector] public RectTransform pointer;

    private void Awake() {

        Initialize();

        active = this;
        text = GetComponentInChildren<Text>();
        pointer = transform.Find("pointer").GetComponent<RectTransform>();

    }

    private void Update() {

        if (Heli.active != null) {

            var speed = Heli.active.sch.speed;
            // At half of maxSpeed the pointer sits at half the gauge height.
            var height = (rectTransform.sizeDelta.y * speed) / Heli.active.sch.maxSpeed;
            pointer.anchoredPosition = new Vector2(pointer.anchoredPosition.x, height);

            // The factor 3.6 turns a speed of 25 into 90 km/h.
            text.text = Mathf.RoundToInt((speed * 36) / 10) + " km/h";

        }

    }

}
