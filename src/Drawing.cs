/*
 * Draws a line in immediate-mode GUI by stretching a white texture from the start point and
 * rotating it toward the end point, after optionally mapping both points through a stored
 * transform.
 */
using UnityEngine;

public static class Drawing
{
    /// <summary>
    /// Set by SetMatrix and used by every later DrawLine call until replaced; null means the points
    /// are used as given.
    /// </summary>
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

        // Screen coordinates count y from the bottom, while GUI rectangles count it from the top.
        a.y = Screen.height - a.y;
        b.y = Screen.height - b.y;

        var line = b - a;
        var angle = Mathf.Atan2(line.y, line.x) * Mathf.Rad2Deg;
        var savedColor = GUI.color;

        GUI.color = color;
        // The pivot is a, so a rect of length line.magnitude that starts at a and is centered on
        // it vertically ends at b; the reverse rotation then restores the GUI matrix.
        GUIUtility.RotateAroundPivot(angle, a);
        GUI.DrawTexture(new Rect(a.x, a.y - width * 0.5f, line.magnitude, width), Texture2D.whiteTexture);
        GUIUtility.RotateAroundPivot(-angle, a);
        GUI.color = savedColor;
    }
}
