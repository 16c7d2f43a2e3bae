/*
 * Health bar that registers itself as the static UIHealth.active on awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHealth : BarController {

    public static UIHealth active;

    public override void OnAwake() {

        active = this;

    }

}
