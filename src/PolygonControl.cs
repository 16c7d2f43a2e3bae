/*
 * Editor-placed polygon built from child PointControl corners. It keeps its own transform at the
 * corners' average position with only yaw rotation, and re-snaps the corners to the ground
 * whenever its parent moves. It can turn the corners into a Zone of height deepth. GetPoints
 * orders the corners by following their contact links as a single ring, then fixes the winding.
 * Unless dontDestroy is set, it removes itself at play start when Game.active.destroyHelpers is
 * on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class PolygonControl : MonoBehaviour
{
    public int layer;
    public bool dontDestroy;
    public Collider groundCollider;

    [Header("Base")]
    public string id = String.Empty;
    public float deepth = 2f;

    [Header("Gizmo")]
    public float gizmoSize = 0.25f;
    public Color gizmoColor = Color.white;
    public float maxDrawDistance = 1000f;
    public bool grounded = true;

    void Awake()
    {
        // Falls back to the active terrain's collider for grounding corners when none is assigned.
        if (groundCollider == null && Terrain.activeTerrain != null)
            groundCollider = Terrain.activeTerrain.GetComponent<Collider>();
    }

    void Start()
    {
        UpdateChildPositions(true);

        // Requires Game.active to exist in play mode.
        if (Application.isPlaying && Game.active.destroyHelpers && !dontDestroy)
            Destroy(gameObject);
    }

    void Update()
    {
        transform.localScale = Vector3.one;
        transform.localEulerAngles = new Vector3(0f, transform.localEulerAngles.y, 0f);

        // Clearing hasChanged here also clears it for any other script watching the parent.
        if (transform.parent != null && transform.parent.hasChanged)
        {
            transform.parent.hasChanged = false;
            UpdateChildPositions(true);
        }
    }

    public void UpdatePosition()
    {
        PointControl[] points = GetControls();

        if (points == null || points.Length < 1)
            return;

        // Moves the parent to the corners' average, then puts each corner back at its saved world
        // position, since moving the parent drags the children along. For example, four corners at
        // (0,0,0), (2,0,0), (2,0,2) and (0,0,2) put the parent at (1,0,1).
        Vector3 position = Vector3.zero;
        List<Vector3> positions = new List<Vector3>();
        foreach (PointControl point in points)
        {
            position += point.transform.position;
            positions.Add(point.transform.position);
        }

        transform.position = position / points.Length;
        for (int i = 0; i < points.Length; i++)
            points[i].transform.position = positions[i];
    }

    public void UpdateChildPositions(bool updatePosition)
    {
        PointControl[] points = GetControls();
        if (points != null)
        {
            foreach (PointControl point in points)
                point.UpdatePosition(false);
        }

        if (updatePosition)
            UpdatePosition();
    }

    public PointControl[] GetControls()
    {
        // Includes a PointControl on this object itself as well as those on its active
        // descendants, in hierarchy order.
        return transform.GetComponentsInChildren<PointControl>();
    }

    #region Helpers

    PointControl GetNextPoint(List<PointControl> list, PointControl point)
    {
        PointControl[] points = GetControls();

        foreach (PointControl p in points)
        {
            // Returns the first unvisited corner, in hierarchy order, that point links to.
            if (!list.Contains(p) && point.contactPoints.Contains(p))
                return p;
        }

        return null;
    }

    #endregion

    public Vector3[] GetPoints()
    {
        PointControl[] points = GetControls();

        var pointObjs = new List<PointControl>();
        var pointPoss3 = new List<Vector3>();
        var pointPoss2 = new List<Vector2>();

        // The walk starts at the first control found. It needs at least two corners, and it throws
        // if the links break before every corner is visited.
        PointControl point = points[0];
        while (point != null)
        {
            pointObjs.Add(point);
            pointPoss3.Add(point.transform.position);
            pointPoss2.Add(VectorXZ.ToV2(point.transform.position));

            if (pointPoss3.Count == points.Length) break;
            point = GetNextPoint(pointObjs, point);

            if (point == null)
                throw new Exception(name + " : Polygon points generate error!");
        }

        Line l = new Line(pointPoss3[0], pointPoss3[1]);
        // Probes 0.1 units along the first edge's normal from its center. If that probe lands
        // inside the polygon, the order is reversed.
        if (Geom.PointInPolygon(VectorXZ.ToV2(l.center + l.normal * 0.1f), pointPoss2.ToArray()))
            pointPoss3.Reverse();

        return pointPoss3.ToArray();
    }

    public Zone CreateZone()
    {
        return new Zone(GetPoints(), deepth);
    }
}
