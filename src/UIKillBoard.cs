/*
 * Keeps a capped feed of kill messages. Each new message pushes older ones down by 1.25 of their
 * height, and at maxMessageCount the oldest is evicted. Messages also remove themselves from
 * controls in their OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIKillBoard : UIMonoBehaviour {

    public static UIKillBoard active;

    public Sprite iconSkull;
    public Sprite iconMGun;
    public Sprite iconRocket;

    public GameObject prefabMessage;
    public int maxMessageCount;

    [HideInInspector] public List<UIKillMessage> controls;

    private void Awake() {

        Initialize();

        active = this;

        controls = new List<UIKillMessage>();

        GetComponent<Image>().enabled = false;

    }

    private void RemoveControl(UIKillMessage control) {

        if (controls.Contains(control))
            controls.Remove(control);

        Destroy(control.gameObject);

    }

    private UIKillMessage CreateControl(string killerName, string dyingName, Sprite icon) {

        var control = Instantiate(prefabMessage, transform).GetComponent<UIKillMessage>();

        control.killed.text = killerName;
        control.dying.text = dyingName;
        control.action.sprite = icon;

        // With maxMessageCount 3 and three messages shown, controls[0], the oldest, is destroyed
        // before the shift, so only the two survivors move.
        if (controls.Count >= maxMessageCount)
            RemoveControl(controls[0]);

        // The shift is relative to each entry's current position, so an entry moved twice sits 2.5
        // heights below where it spawned.
        foreach (var c in controls)
            c.rectTransform.anchoredPosition -= Vector2.up * c.rectTransform.sizeDelta.y * 1.25f;

        controls.Add(control);

        return control;

    }

    public void CreateKillMessage(int killerId, int dyingId, DamageType damageType) {

        var killer = Character.FindByViewId(killerId);
        var dying = Character.FindByViewId(dyingId);

        CreateControl(killer.playerName, dying.playerName, GetIcon(damageType));

    }

    public void CreateZoneDeadMessage(int playerId) {

        var player = Character.FindByViewId(playerId);
        CreateControl("Play Zone", player.playerName, iconSkull);

    }

    /// <summary>
    /// Any damage type other than BulletByNet or Rocket falls back to the skull icon.
    /// </summary>
    private Sprite GetIcon(DamageType damageType) {

        switch (damageType) {

            case DamageType.BulletByNet:
                return iconMGun;

            case DamageType.Rocket:
                return iconRocket;

        }

        return iconSkull;

    }

}
