/// <summary>
/// Lists three rotation modes: Normal, Zoom and Free.
/// </summary>
public enum RotationMode
{
    Normal,
    Zoom,
    Free
}
