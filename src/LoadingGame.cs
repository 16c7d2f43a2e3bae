/// <summary>
/// Hides the loading panel if one is registered.
/// </summary>
public static class LoadingGame
{
    public static void Close()
    {
        if (LoadingAnim.panel != null)
        {
            LoadingAnim.panel.visibility = false;
        }
    }
}
