/*
 * Full-screen map. A click places the shared marker, which is mirrored onto the mini map, while
 * Show and Close swap the map UI with the game UI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIMapBig : UIMapController, IPointerClickHandler {

    public static UIMapBig active;

    public GameObject btnHideMarker;

    protected override void OnAwake() {

        active = this;

    }

    protected override void OnStart() {
                
        ShowMarker(false);

    }

    public void OnPointerClick(PointerEventData eventData) {

        ShowMarker(true);

        marker.rectTransform.position = GUIUtility.ScreenToGUIPoint(eventData.position);
        // The mini map marker is placed from the big marker's world position, converted through
        // the mini map's own mapping.
        UIMapMini.active.marker.rectTransform.anchoredPosition = UIMapMini.active.WorldToMapPosition(MarkerWorldPosition());

    }

	public void Show() {

        MenuGame.active.uiMap.enabled = true;
        MenuGame.active.uiGame.enabled = false;

    }

    public void Close() {

        MenuGame.active.uiMap.enabled = false;
        MenuGame.active.uiGame.enabled = true;

    }

    /// <summary>
    /// Toggles the marker on the big map, mini map and compass together.
    /// </summary>
    public void ShowMarker(bool show) {

        btnHideMarker.SetActive(show);
        marker.enabled = show;

        UIMapMini.active.marker.enabled = show;
        UICompass.active.marker.enabled = show;

    }

}
