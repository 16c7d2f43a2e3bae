/// <summary>
/// Lists the kinds of timed action: timer, gun reload, rocket reload and repair.
/// </summary>
public enum LoadingAction
{
    Timer,
    ReloadGun,
    ReloadRocket,
    Repair
}
