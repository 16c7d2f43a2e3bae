/// <summary>
/// Lists game modes; Deathmatch and SingleCompetitive share Solo's value, so they compare equal to
/// it.
/// </summary>
public enum GameMode
{
    Solo,
    Team,
    Training,
    Deathmatch = Solo,
    SingleCompetitive = Solo
}
