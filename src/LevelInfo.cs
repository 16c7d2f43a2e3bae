/// <summary>
/// Inclusive level range with a points target; Contains tests both bounds.
/// </summary>
[System.Serializable]
public struct LevelInfo
{
    public int minLevel;
    public int maxLevel;
    public int targetPoints;

    public bool Contains(int level)
    {
        return level >= minLevel && level <= maxLevel;
    }
}
