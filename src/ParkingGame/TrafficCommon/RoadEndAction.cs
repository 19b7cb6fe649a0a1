namespace ParkingGame.TrafficCommon
{
    /// <summary>
    /// What a car on a predefined route does at its end: returns to the pool or starts again at
    /// its spawn point.
    /// </summary>
    public enum RoadEndAction
    {
        Despawn,
        Loop
    }
}
