/// <summary>
/// Result passed to loading callbacks: finished or cancelled.
/// </summary>
public enum LoadingStatus
{
    Done,
    Cancel
}
