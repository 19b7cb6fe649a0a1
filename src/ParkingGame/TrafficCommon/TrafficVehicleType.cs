namespace ParkingGame.TrafficCommon
{
    /// <summary>
    /// Traffic car pools; the names are the keys of the remote traffic settings.
    /// </summary>
    public enum TrafficVehicleType
    {
        Car,
        Car0
    }
}
