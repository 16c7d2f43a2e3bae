/// <summary>
/// Item subclass for medic pickups, which Inventory counts by type.
/// </summary>
public class Medic : Item
{
}
