/*
 * Stores a segment's midpoint and its unit normal on the XZ plane.
 */
using UnityEngine;

public struct Line
{
    public Vector3 center;
    public Vector3 normal;

    public Line(Vector3 a, Vector3 b)
    {
        center = (a + b) * 0.5f;
        normal = new Vector3(b.z - a.z, 0f, a.x - b.x).normalized;
    }
}
