/*
 * Loading screen that starts hidden, hides the aim overlay while loading, and shows the overlay
 * again when loading ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoading : LoadingController {

    public static UILoading active;

    public override void OnAwake() {

        active = this;

    }

    public override void OnStart() {

        visibility = false;

    }

    public override void OnStartLoading() {

        UIAim.active.Hide();

    }

    public override void OnEndLoading() {

        UIAim.active.Show();

    }

}
