/// <summary>
/// The kind of physics a Vehicle runs on.
/// </summary>
public enum UnityVehicleType
{
    Car,
    Bike,
    Boat
}
