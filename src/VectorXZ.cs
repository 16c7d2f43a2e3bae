/*
 * Works on the horizontal XZ plane. Y is dropped before normalizing or before measuring the signed
 * angle around world up, and ToV2 maps (x, z) to a Vector2.
 */
using UnityEngine;

public static class VectorXZ
{
    public static Vector3 Normalized(Vector3 v)
    {
        return new Vector3(v.x, 0f, v.z).normalized;
    }

    public static float SignedAngle(Vector3 from, Vector3 to)
    {
        return Vector3.SignedAngle(Normalized(from), Normalized(to), Vector3.up);
    }

    public static Vector2 ToV2(Vector3 v)
    {
        return new Vector2(v.x, v.z);
    }
}
