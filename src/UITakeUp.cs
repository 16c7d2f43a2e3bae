/*
 * Pops up the icon of a picked-up item, at most once per half second; pickups inside that window
 * show nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITakeUp : UIMonoBehaviour {

    public static UITakeUp active;

    public GameObject prefabTakeUp;

    private float _lastShowTime;

    private void Awake() {

        Initialize();

        active = this;

    }

    public void Show(Item item) {

        if (_lastShowTime + 0.5f > Time.time)
            return;

        _lastShowTime = Time.time;

        var ui = Instantiate(prefabTakeUp, transform).GetComponent<Graphic>();

        // The popup is destroyed after 1.5 seconds, regardless of its fade and move animations.
        Destroy(ui.gameObject, 1.5f);

        ui.transform.Find("icon").GetComponent<Image>().sprite = item.itemIcon;
        UIManager.Fade(ui, 0.5f, 0, null);
        UIManager.Move(ui, 150, Directions.Up, 2, null); 

    }

}
