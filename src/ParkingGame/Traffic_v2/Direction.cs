namespace ParkingGame.Traffic_v2
{
    /// <summary>
    /// Turn taken at a crossing; the GPS stores the values in pathDirections, 2 standing for
    /// straight on to the target.
    /// </summary>
    public enum Direction
    {
        None,
        Left,
        Straight,
        Right
    }
}
