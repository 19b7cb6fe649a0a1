namespace ParkingGame.TrafficCommon
{
    /// <summary>
    /// Defined spawns the spawn point's own vehicle type, Random the type with most idle cars.
    /// </summary>
    public enum PreferedVehicle
    {
        Defined,
        Random
    }
}
