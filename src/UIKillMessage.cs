/*
 * One kill-feed entry. It finds its icon and two name texts by child name and starts at zero
 * opacity. It then runs a fade, a three-second wait and another fade, and destroys itself after
 * five seconds. On destroy it removes itself from the board's list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIKillMessage : UIMonoBehaviour {

    [HideInInspector] public Image action;
    [HideInInspector] public Text killed;
    [HideInInspector] public Text dying;

    private void Awake() {

        Initialize();

        action = transform.Find("action").GetComponent<Image>();
        killed = transform.Find("killed").GetComponent<Text>();
        dying = transform.Find("dying").GetComponent<Text>();

        UIManager.SetOpacity(graphic, 0);

    }

    private void Start() {

        UIManager.Fade(graphic, 1, 1, () => {

            UIManager.Wait(graphic, 3, () => {
                UIManager.Fade(graphic, 1, 0, null);
            });

        });

        Destroy(gameObject, 5);

    }

    private void OnDestroy() {

        // Covers the timed destroy, which does not go through RemoveControl.
        if (UIKillBoard.active.controls.Contains(this))
            UIKillBoard.active.controls.Remove(this);

    }

}
