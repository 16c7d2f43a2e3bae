/*
 * Static registry of spawn markers. Each active, enabled instance adds itself on awake, and
 * lookups pick a point by id or take the first point with no character nearby. Initialize must run
 * before any instance awakes.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class SpawnPoint : HelperObject
{
    public static List<SpawnPoint> points;

    public static void Initialize()
    {
        points = new List<SpawnPoint>();
    }

    public static void Register(SpawnPoint point)
    {
        points.Add(point);
    }

    public static SpawnPoint Find(int id)
    {
        // Returns null when no point has the id.
        return points.Find(x => x.id == id);
    }

    public static SpawnPoint ScanAndFind(float radius)
    {
        foreach (SpawnPoint point in points)
        {
            if (PointIsAvailable(point, radius))
                return point;
        }

        // When every point is occupied, the first registered point is used anyway.
        return points[0];
    }

    public static bool PointIsAvailable(SpawnPoint point, float radius)
    {
        foreach (Character character in Character.characters)
        {
            // Only distances strictly below radius block a point.
            if (character.Distance(point.transform.position) < radius)
                return false;
        }

        return true;
    }

    protected override void OnAwake()
    {
        if (isActiveAndEnabled)
            Register(this);
    }

    protected override void OnStart()
    {
        // Hidden markers lose their mesh components at start.
        if (!showing)
        {
            Destroy(GetComponent<Renderer>());
            Destroy(GetComponent<MeshFilter>());
        }
        else
        {
            visibility = true;
        }
    }
}
