/// <summary>
/// Lists six relative directions: Left, Right, Up, Down, Forward and Back.
/// </summary>
public enum Directions
{
    Left,
    Right,
    Up,
    Down,
    Forward,
    Back
}
