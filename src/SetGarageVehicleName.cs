using System.Collections.Generic;

/// <summary>
/// Display names of the vehicles; a vehicle without one shows its enum name.
/// </summary>
public static class SetGarageVehicleName
{
    public static readonly Dictionary<VehicleType, string> aliases = new Dictionary<VehicleType, string>();
}
