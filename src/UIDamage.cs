/*
 * Spawns damage overlay images at random positions, rotations and scales on screen, two per call.
 * Bullet and zone damage share one cooldown timestamp, so neither kind can stack flashes on the
 * other. Each overlay is destroyed after six seconds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIDamage : UIMonoBehaviour {

    public static UIDamage active;

    public GameObject prefabBulletDamage;
    public GameObject prefabZoneDamage;

    private float _lastDamageTime;

    private void Awake() {

        Initialize();

        active = this;

    }

    public void ShowBulletDamage() {

        // _lastDamageTime is shared with ShowZoneDamage, so a zone effect shown at t=10 also
        // blocks bullet effects until t=13.
        if (_lastDamageTime + 3 > Time.time)
            return;

        CreateEffect(prefabBulletDamage);
        CreateEffect(prefabBulletDamage);

        _lastDamageTime = Time.time;

    }

    public void ShowZoneDamage() {

        if (_lastDamageTime + 4 > Time.time)
            return;

        CreateEffect(prefabZoneDamage);
        CreateEffect(prefabZoneDamage);

        _lastDamageTime = Time.time;

    }

    private void CreateEffect(GameObject prefab) {

        // The int overload excludes the max, so angles run from 0 to 359; on a 1920-wide screen
        // posX spans -960 to 959.
        var angle = UnityEngine.Random.Range(0, 360);
        var scale = UnityEngine.Random.Range(0.5f, 1);
        var posX = UnityEngine.Random.Range(-Screen.width / 2, Screen.width / 2);
        var posY = UnityEngine.Random.Range(-Screen.height / 2, Screen.height / 2);

        var ui = Instantiate(prefab, transform).GetComponent<Graphic>();
        ui.rectTransform.eulerAngles = new Vector3(0, 0, angle);
        ui.rectTransform.localScale = new Vector3(scale, scale, scale);
        ui.rectTransform.anchoredPosition = new Vector3(posX, posY, 0);

        UIManager.Wait(ui, 5, () => {
            UIManager.Fade(ui, 0.75f, 0, null);
        });

        Destroy(ui.gameObject, 6);

    }

}
