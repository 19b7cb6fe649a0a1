namespace ParkingGame.Traffic_v2
{
    /// <summary>
    /// Traffic lanes carry cars, GPS lanes only guide the player, Pavement lanes carry pedestrians.
    /// </summary>
    public enum PointType
    {
        Traffic,
        GPS,
        Pavement
    }
}
