/// <summary>
/// The player's vehicles, valued 0-9; (VehicleType)(-1) means none. The names are used as image
/// names. LoadNewCarLevelCommand.enumToActualOrder gives each value's place in the garage order.
/// </summary>
public enum VehicleType
{
    Vehicle0,
    Vehicle1,
    Vehicle2,
    Vehicle3,
    Vehicle4,
    Vehicle5,
    Vehicle6,
    Vehicle7,
    Vehicle8,
    Vehicle9
}
