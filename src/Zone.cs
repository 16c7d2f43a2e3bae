/*
 * Holds an array of points together with a depth.
 */
using UnityEngine;

public class Zone
{
    public Vector3[] points;
    public float depth;

    public Zone(Vector3[] points, float depth)
    {
        this.points = points;
        this.depth = depth;
    }
}
