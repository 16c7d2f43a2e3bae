/*
 * Armor bar built on BarController; its OnAwake hook only publishes the instance as
 * UIArmor.active.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIArmor : BarController
{
    #region Overrides

    public static UIArmor active = null;
    
    public override void OnAwake()
    {
        active = this;
    }
    #endregion
}
