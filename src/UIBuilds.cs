/*
 * Shows each team's builds as a row of slots, plus a bar for the local team's share of alive
 * builds. Awake hides the object and its templates. Setup must run first, since it reactivates the
 * object and creates both slot lists. Update cannot run while the object is inactive; after Setup,
 * it recolours the slots and the bar each time the timer fills.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBuilds : UIMonoBehaviour
{
    public static UIBuilds active = null;

    public float slotSpacing;
    public Color colorDead;

    [HideInInspector]
    public BarController bar;

    Image _tempSlot1, _tempSlot2;
    List<Image> _slots1, _slots2;
    Timer _timer;

    #region Events

    void Awake()
    {
        Initialize();
        active = this;
        bar = GetComponentInChildren<BarController>();
        // Deactivating here keeps Update from running before Setup has created _slots1 and
        // _slots2.
        visibility = false;

        _tempSlot1 = transform.Find("tempSlot1").GetComponent<Image>();
        _tempSlot2 = transform.Find("tempSlot2").GetComponent<Image>();
        _tempSlot1.gameObject.SetActive(false);
        _tempSlot2.gameObject.SetActive(false);
    }
    void Update()
    {
        if (!Game.hasExited && _timer.IsFull(1))
        {
            UpdateBuildSlots(NetworkGame.active.myTeam, _slots1);
            UpdateBuildSlots(NetworkGame.active.rivalTeam, _slots2);

            int maxBuilds = NetworkGame.active.myTeam.GetAliveBuildCount() + NetworkGame.active.rivalTeam.GetAliveBuildCount();
            // The check avoids division by zero when no builds remain. For example, 3 of ours and
            // 1 rival alive gives 75 percent.
            if (maxBuilds > 0)
                bar.ApplyNewPercent(100f * NetworkGame.active.myTeam.GetAliveBuildCount() / maxBuilds);
        }
    }
    #endregion
    

    public void Setup()
    {
        visibility = true;
        // The bar's own colour comes from the local team and its graphic's colour from the rival
        // team, both from GetColor(0.8f).
        bar.color = NetworkGame.active.myTeam.GetColor(0.8f);
        bar.graphic.color = NetworkGame.active.rivalTeam.GetColor(0.8f);

        _slots1 = CreateBuildSlots(NetworkGame.active.myTeam, _tempSlot1, 1);
        _slots2 = CreateBuildSlots(NetworkGame.active.rivalTeam, _tempSlot2, -1);
    }
    List<Image> CreateBuildSlots(Team team, Image template, int direction)
    {
        List<Image> slots = new List<Image>();
        Color color = team.GetColor(0.8f);

        for (int i = 0; i < team.builds.Count; i++)
        {
            Image newImg = Instantiate(template, transform);
            newImg.color = color;
            // Slots are placed from the parent's origin, not offset from the template: direction 1
            // goes right and -1 goes left. With slotSpacing 30, the third rival slot sits at x =
            // -60.
            newImg.rectTransform.anchoredPosition = Vector2.right * slotSpacing * direction * i;
            newImg.gameObject.SetActive(true);
            slots.Add(newImg);
        }

        return slots;
    }
    void UpdateBuildSlots(Team team, List<Image> slots)
    {
        int aliveCount = team.GetAliveBuildCount();
        Color color = team.GetColor(0.8f);

        for (int i = 0; i < slots.Count; i++)
            slots[i].color = i + 1 <= aliveCount ? color : colorDead;
    }
}
