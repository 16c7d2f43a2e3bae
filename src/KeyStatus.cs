/// <summary>
/// Lists four key states: None, Down, Press and Up.
/// </summary>
public enum KeyStatus
{
    None,
    Down,
    Press,
    Up
}
