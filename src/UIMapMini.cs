/*
 * Mini map that registers itself as UIMapMini.active on awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMapMini : UIMapController {

    public static UIMapMini active;

    protected override void OnAwake() {

        active = this;

    }

}
