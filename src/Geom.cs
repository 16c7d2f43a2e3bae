/*
 * Geometry helpers that move a point a set distance toward another and test with even-odd ray
 * casting whether a point lies inside a polygon.
 */
using UnityEngine;

public static class Geom
{
    public static Vector3 MovePoint(Vector3 from, Vector3 towards, float distance)
    {
        return from + (towards - from).normalized * distance;
    }

    public static bool PointInPolygon(Vector2 point, Vector2[] polygon)
    {
        bool inside = false;
        // j trails i by one vertex and starts at the last one, so every edge, including the
        // closing one, is tested.
        for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
        {
            Vector2 a = polygon[i];
            Vector2 b = polygon[j];
            // Toggles when a rightward ray from point crosses edge a-b; the straddle test first
            // also keeps b.y - a.y nonzero.
            if ((a.y > point.y) != (b.y > point.y) && point.x < (b.x - a.x) * (point.y - a.y) / (b.y - a.y) + a.x)
            {
                inside = !inside;
            }
        }
        return inside;
    }
}
