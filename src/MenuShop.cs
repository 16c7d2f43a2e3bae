/*
 * Buys the helicopter in the selected shop slot after a set of checks and a confirmation dialog,
 * then records the purchase in the user's coins and inventory.
 */
using UnityEngine;

public class MenuShop : UIMonoBehaviour
{
    public static MenuShop active;
    public int buttonSoundId;

    void Awake()
    {
        Initialize();
        active = this;
    }

    public void Click_Buy()
    {
        SoundManager.PlayClick(buttonSoundId);

        var slot = PnlHelies.active.slot;
        var heli = slot.heli;

        // Checks run in order: already owned, level too low, not enough coins. Only a slot that
        // passes all three reaches the confirm dialog.
        if (slot.status == SalesStatus.Purchased)
        {
            DialogBox.Show("Purchased!", DialogButton.Ok);
        }
        else if (heli.level > User.active.level)
        {
            DialogBox.Show("Your level is not enough!", DialogButton.Ok);
        }
        else if (heli.price > User.active.coin)
        {
            DialogBox.Show("Your coin is not enough!", DialogButton.Ok);
        }
        else
        {
            DialogBox.Show("Heli : " + heli.heliName + '\n' +
            "Price : " + Utils.IntToMoney(heli.price) + " HC", DialogButton.OkCancel, x =>
            {
                // Button result 1 confirms. Coins are deducted and the helicopter added, each
                // saved, before the coin display and slot status refresh.
                if (x == 1)
                {
                    //User
                    User.active.coin -= heli.price;
                    User.Save();

                    //Inventory
                    UserInventory.AddHeli(heli);
                    UserInventory.Save();

                    //UI
                    PnlUser.active.UpdateCoinUI();
                    PnlHelies.active.slot.UpdateByShop(SalesStatus.Purchased);
                }
            });
        }
    }
}
