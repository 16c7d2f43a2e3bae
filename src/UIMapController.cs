using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pairs a helicopter with its icon on one specific map.
/// </summary>
[Serializable]
public class MapPlayer {

    public UIMapController map;
    public BaseHeli heli;
    public Image icon;

    public bool visibility {

        get { return icon.gameObject.activeSelf; }
        set { icon.gameObject.SetActive(value); }

    }

    public void UpdateTransform() {

        icon.rectTransform.anchoredPosition = map.WorldToMapPosition(heli.transform.position);
        // World yaw is negated because a UI Z rotation turns the other way from a Y rotation seen
        // from above.
        icon.rectTransform.eulerAngles = new Vector3(0, 0, -heli.transform.eulerAngles.y);

    }

}

public class UIMapController : UIMonoBehaviour {
    
    public bool moving;

    public float viewRadius;
    public float worldResolution;
    /// <summary>
    /// Map pixels per world unit, e.g. width 1000 and worldResolution 2000 gives 0.5.
    /// worldResolution is set by Setup and must not be zero.
    /// </summary>
    public float unitScale { get { return rectTransform.sizeDelta.x / worldResolution; } }
    
    public Image prefPlayerIcon;
    public Sprite[] circles;

    [HideInInspector] public Image marker;
    [HideInInspector] public Image shadow;

    [HideInInspector] public MapPlayer localPlayer;
    public List<MapPlayer> players;

    [HideInInspector] public Image zone1;
    [HideInInspector] public Image zone2;

    private void Awake() {

        // Children are found by name before OnAwake, so subclasses can use them. Zones and marker
        // stay hidden until needed. The players list starts empty here.
        Initialize();
        
        zone1 = transform.Find("zone1").GetComponent<Image>();
        zone2 = transform.Find("zone2").GetComponent<Image>();
        marker = transform.Find("marker").GetComponent<Image>();
        shadow = transform.Find("shadow").GetComponent<Image>();

        zone1.enabled = false;
        zone2.enabled = false;
        marker.enabled = false;

        players = new List<MapPlayer>();

        OnAwake();

    }

    private void Start() {

        OnStart();

    }

    protected virtual void OnAwake() { }

    protected virtual void OnStart() { }

    /// <summary>
    /// OnGUI can run several times per frame. Nothing is drawn until the local player's helicopter
    /// exists.
    /// </summary>
    private void OnGUI() {

        if (Game.hasExited)
            return;

        if (!visibility)
            return;

        if (localPlayer == null)
            return;

        if (localPlayer.heli == null)
            return;

        if (moving)
            MoveMap();

        if (marker.enabled)
            DrawMarkerLine();

        UpdatePlayers();

        // Zone images are turned on once zoneIndex is above -1; nothing here turns them off again.
        if (NetworkZone.active != null && NetworkZone.active.zoneIndex > -1) {

            zone1.enabled = true;
            zone2.enabled = true;

            DrawZones();
            DrawZoneLines();

        }

    }

    public void Setup(float mapSize, Texture mapImage) {

        worldResolution = mapSize;
        GetComponent<RawImage>().texture = mapImage;

    }

    public MapPlayer FindPlayer(BaseHeli heli) {

        return players.Find(x => x.heli == heli);

    }

    /// <summary>
    /// One entry per helicopter. A repeat call keeps the original colour but can still mark the
    /// entry as local.
    /// </summary>
    public MapPlayer CreatePlayer(BaseHeli heli, Color color) {

        var player = FindPlayer(heli);

        if (player == null) {

            player = new MapPlayer();
            players.Add(player);

            player.map = this;
            player.heli = heli;
            player.icon = Instantiate<Image>(prefPlayerIcon, transform);
            player.icon.color = color;

        }

        if (heli.isLocal)
            localPlayer = player;

        return player;

    }

    public void RemovePlayer(BaseHeli heli) {

        var player = FindPlayer(heli);

        if (player != null) {

            // The icon may already be destroyed, for example when the map itself is torn down.
            if (player.icon != null)
                Destroy(player.icon.gameObject);

            players.Remove(player);

        }

    }

    private void UpdatePlayers() {

        shadow.rectTransform.anchoredPosition = localPlayer.icon.rectTransform.anchoredPosition;

        foreach (var player in players) {

            player.visibility = player.heli.isAlive;

            if (player.visibility)
                player.UpdateTransform();

        }

    }

    private void MoveMap() {

        // Moves the map opposite the player's map position to keep the player at the pivot, e.g.
        // player at (120, -40) puts the map at (-120, 40).
        rectTransform.anchoredPosition = -WorldToMapPosition(localPlayer.heli.transform.position);

    }

    /// <summary>
    /// World X maps to map X and world Z to map Y; height is dropped. MapToWorldPosition inverts
    /// this with Y set to 0.
    /// </summary>
    public Vector2 WorldToMapPosition(Vector3 position) {

        return new Vector2(position.x * unitScale,
                           position.z * unitScale);

    }

    public Vector3 MapToWorldPosition(Vector2 position) {

        return new Vector3(position.x / unitScale, 0,
                           position.y / unitScale);

    }

    /// <summary>
    /// Returns a diameter, e.g. radius 100 at scale 0.5 gives 100 by 100.
    /// </summary>
    public Vector2 WorldToMapSize(float radius) {

        return new Vector2(radius * unitScale * 2, 
                           radius * unitScale * 2);

    }

    public Vector3 MarkerWorldPosition() {

        return MapToWorldPosition(marker.rectTransform.anchoredPosition);

    }

    /// <summary>
    /// Radii are in world units; smaller zones use higher indices. circles needs at least 4
    /// sprites.
    /// </summary>
    private Sprite GetCircle(float radius) {

        if (radius < 100)
            return circles[3];

        if (radius < 200)
            return circles[2];

        if (radius < 400)
            return circles[1];

        return circles[0];

    }

    private void DrawZones() {

        // In the end circle only the outer zone is drawn.
        zone1.enabled = !NetworkZone.active.isEndCircle;

        zone1.sprite = GetCircle(NetworkZone.active.safeZoneRadius);
        zone2.sprite = GetCircle(NetworkZone.active.zoneRadius);

        zone1.rectTransform.sizeDelta = WorldToMapSize(NetworkZone.active.safeZoneRadius);
        zone2.rectTransform.sizeDelta = WorldToMapSize(NetworkZone.active.zoneRadius);

        zone1.rectTransform.anchoredPosition = WorldToMapPosition(NetworkZone.active.safeZonePosition);
        zone2.rectTransform.anchoredPosition = WorldToMapPosition(NetworkZone.active.zonePosition);

    }

    private void DrawZoneLines() {

        var position = localPlayer.heli.position;

        var inSafeZone = NetworkZone.active.InSafeZone(position);
        var inZone = NetworkZone.active.InZone(position);

        // No guide line inside the safe zone, or inside the zone during the end circle. Outside
        // the zone the blue line points at the zone edge; otherwise the white line points at the
        // safe-zone edge.
        if (inSafeZone || (inZone && NetworkZone.active.isEndCircle))
            return;

        Vector3 position1, position2;
        Color color;

        if (!inZone) {

            color = Color.blue;

            position1 = position;
            position2 = Geom.MovePoint(NetworkZone.active.zonePosition, position, NetworkZone.active.zoneRadius);

        } else {

            color = Color.white;

            position1 = position;
            position2 = Geom.MovePoint(NetworkZone.active.safeZonePosition, position, NetworkZone.active.safeZoneRadius);

        }

        // Ends are converted to map space before trimming, so the icon offset and viewRadius are
        // in map pixels.
        position1 = WorldToMapPosition(position1);
        position2 = WorldToMapPosition(position2);

        position1 = Geom.MovePoint(position1, position2, localPlayer.icon.rectTransform.sizeDelta.x * 0.5f);

        if (Vector3.Distance(position1, position2) > viewRadius)
            position2 = Geom.MovePoint(position1, position2, viewRadius);

        // Lines are drawn in this map's local space, matching the anchored positions used above.
        Drawing.SetMatrix(transform);
        Drawing.DrawLine(position1, position2, color, 2.0f);

    }

    private void DrawMarkerLine() {

        var position1 = WorldToMapPosition(localPlayer.heli.position);
        // The marker's anchored position is already in map space, the same space
        // WorldToMapPosition returns.
        var position2 = marker.rectTransform.anchoredPosition;

        position1 = Geom.MovePoint(position1, position2, localPlayer.icon.rectTransform.sizeDelta.x * 0.5f);
        position2 = Geom.MovePoint(position2, position1, marker.rectTransform.sizeDelta.x * 0.5f);

        if (Vector3.Distance(position1, position2) > viewRadius)
            position2 = Geom.MovePoint(position1, position2, viewRadius);

        Drawing.SetMatrix(transform);
        Drawing.DrawLine(position1, position2, marker.color, 2.0f);

    }

}
