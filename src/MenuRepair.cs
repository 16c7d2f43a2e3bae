/*
 * Repair dialog for the selected hangar helicopter, paid with coins or with a finished rewarded
 * video. Either path calls StartRepair, which records the payment source in _sender and runs a
 * timed repair through UIRepair. RepairComplated then clears the damage in the slot, preview, play
 * menu and saved inventory, and charges coins only on the coin path.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class MenuRepair : UIMonoBehaviour
{   
    public static MenuRepair active;
    public int buttonSoundId;
    public float repairTimeByCoin;
    public float repairTimeByVideo;

    /// <summary>
    /// 1 means paid by coin and 2 by video; the value is read when the repair finishes.
    /// </summary>
    int _sender;

    void Awake()
    {
        Initialize();
        active = this;
    }

	void Start ()
	{
        Close();
	}

    public void Show()
    {
        //View
        visibility = true;
        canvas.enabled = true;
        transform.Find("btn_spendCoin").Find("text").GetComponent<Text>().text = Utils.IntToMoney(PnlHelies.active.slot.heli.repairCost) + " HC";

        //Animation
        UIManager.Scale(graphic, 6, .2f, 1.2f, () =>
        {
            UIManager.Scale(graphic, 6, 1);
        });
    }

    public void Close()
    {
        visibility = false;
        canvas.enabled = false;
    }

    public void Click_SpendCoin()
    {
        SoundManager.PlayClick(buttonSoundId);

		// Coins are only checked here; the charge is made when the repair completes.
		if (PnlHelies.active.slot.heli.repairCost > User.active.coin)
		{
            DialogBox.Show("Not enough Coin! Watch video.", DialogButton.Ok);
		}
		else
		{
            StartRepair(1, repairTimeByCoin);
		}
    }

    public void Click_WatchVideo()
    {
        SoundManager.PlayClick(buttonSoundId);
        Ads.ShowVideo(AdsZone.rewardedVideo, AdsComplated);
    }

    void AdsComplated(ShowResult result)
    {
        // Skipped or failed videos start no repair.
        if (result == ShowResult.Finished)
            StartRepair(2, repairTimeByVideo);
    }

    void StartRepair(int sender, float duration)
    {
        _sender = sender;
        visibility = false;
        UIRepair.active.StartLoading(duration, "Repairing", LoadingAction.Repair, RepairComplated);
    }

    void RepairComplated(LoadingStatus status, LoadingAction action)
    {
        var slot = PnlHelies.active.slot;
        slot.UpdateByHangar(false);
        MenuPlay.active.UpdateUI();
        PnlHeli.active.SetHeliDamagedStatus(false);

        if (_sender == 1)
        {
            // The cost is read again from the currently selected slot at completion time.
            User.active.coin -= slot.heli.repairCost;
            User.Save();

            PnlUser.active.UpdateCoinUI();
        }

        //Inventory
        UserInventory.GetHeli(slot.heli.id).damaged = false;
        UserInventory.Save();

        //Close
        canvas.enabled = false;
    }
}
