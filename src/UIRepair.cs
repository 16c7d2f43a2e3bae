/// <summary>
/// Loading controller for repairs that registers itself as active and starts hidden.
/// </summary>
public class UIRepair : LoadingController
{
    public static UIRepair active;

    public override void OnAwake()
    {
        active = this;
    }

    public override void OnStart()
    {
        visibility = false;
    }
}
