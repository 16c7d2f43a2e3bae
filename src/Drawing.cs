using UnityEngine;

public static class Drawing
{
    static Transform _matrix;

    public static void SetMatrix(Transform t)
    {
        _matrix = t;
    }

    public static void DrawLine(Vector2 a, Vector2 b, Color color, float width)
    {
        if (_matrix != null)
        {
            a = _matrix.TransformPoint(a);
            b = _matrix.TransformPoint(b);
        }
    }
}
