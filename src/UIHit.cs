/*
 * Shows floating damage numbers. A hit within one second of the previous popup adds onto that
 * number instead of spawning a new one.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHit : UIMonoBehaviour {

    public static UIHit active;

    public GameObject prefabHitPoint;

    private float _lastDamage;
    private float _lastHitTime;
    private Graphic _lastObj;

    private void Awake() {

        Initialize();

        active = this;

    }

    public void Show(float damage) {

        // _lastHitTime is not refreshed when hits merge, so merging lasts one second from the
        // first hit. For example, hits of 10 and then 15 show 25.
        if (_lastHitTime + 1 > Time.time && _lastObj != null) {

            _lastDamage += damage;
            _lastObj.GetComponentInChildren<Text>().text = Mathf.RoundToInt(_lastDamage).ToString();

            return;

        }

        var obj = Instantiate(prefabHitPoint, transform).GetComponent<Graphic>();
        var text = obj.GetComponentInChildren<Text>();

        text.text = Mathf.RoundToInt(damage).ToString();

        UIManager.Fade(obj, 0.3f, 0, null);
        UIManager.Move(obj, 150, Directions.Up, 2, null);

        Destroy(obj.gameObject, 2);

        _lastObj = obj;
        _lastDamage = damage;
        _lastHitTime = Time.time;

    }

}
