/*
 * Draws world-tracked labels over targets. UIScreen keeps one ScreenObject per target Transform,
 * each wrapping an instantiated prefab with an icon, a name text and a health bar. Callers create
 * and remove labels by target. Each label shows only while the caller reports its target alive and
 * CameraController places the target in view, and it projects the target position plus drawHeight
 * into screen space. Start tells Game that the UI is ready.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ScreenObject {

    public Image icon;
    public Text name;
    public BarController health;
    public RectTransform rectTransform;

    public float drawHeight;
    public Transform target;

    public ScreenObject(GameObject obj) {

        this.rectTransform = obj.GetComponent<RectTransform>();
        this.icon = obj.GetComponent<Image>();
        this.name = obj.GetComponentInChildren<Text>();
        this.health = obj.GetComponentInChildren<BarController>();

    }

    public bool visibility {

        get { return rectTransform.gameObject.activeSelf; }
        set { rectTransform.gameObject.SetActive(value); }

    }

    public void UpdateUI(bool isAlive, float healthPercent) {

        // Hidden labels skip the health update, and UpdatePosition skips them too, so only visible
        // labels are touched.
        visibility = isAlive && CameraController.InViewArea(target, 1000);

        if (visibility && health.gameObject.activeSelf)
            health.percent = healthPercent;

    }

    public void UpdatePosition() {

        // drawHeight raises the anchor point; with drawHeight 2 the label follows a spot two units
        // above the target.
        if (visibility)
            rectTransform.position = Camera.main.WorldToScreenPoint(target.position + Vector3.up * drawHeight);

    }

}

public class UIScreen : UIMonoBehaviour {

    public static UIScreen active;

    public GameObject prefScreenObj;
    public List<ScreenObject> objects;

    private void Awake() {

        Initialize();

        active = this;

    }

    private void Start() {

        Game.UIReady();

    }

    public ScreenObject FindObject(Transform target) {

        return objects.Find(x => x.target == target);

    }

    public ScreenObject CreateObject(Transform target, float drawHeight, string name, Color color, bool showIcon, bool showName, bool showHealth) {

        // A second call for the same target returns the existing object unchanged and ignores the
        // new name, color and flags.
        var obj = FindObject(target);

        if (obj == null) {

            obj = new ScreenObject(Instantiate<GameObject>(prefScreenObj, transform));

            obj.target = target;
            obj.drawHeight = drawHeight;
            obj.name.text = name;
            obj.name.color = color;
            obj.icon.color = color;
            obj.icon.enabled = showIcon;
            obj.name.gameObject.SetActive(showName);
            obj.health.gameObject.SetActive(showHealth);

            objects.Add(obj);

        }

        return obj;

    }

    public void RemoveObject(Transform target) {

        var obj = FindObject(target);

        if (obj != null) {

            if (obj.rectTransform != null)
                Destroy(obj.rectTransform.gameObject);

            objects.Remove(obj);

        }

    }

}
