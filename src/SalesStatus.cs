/// <summary>
/// Shop state of a helicopter: for sale, already purchased, or locked.
/// </summary>
public enum SalesStatus
{
    Salable,
    Purchased,
    Locked
}
