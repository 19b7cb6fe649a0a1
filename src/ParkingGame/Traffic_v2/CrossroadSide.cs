namespace ParkingGame.Traffic_v2
{
    /// <summary>
    /// Sides of a crossing in order round it: from any side, the next one is the right turn, the
    /// one after straight on, the last the left turn.
    /// </summary>
    public enum CrossroadSide
    {
        Top,
        Left,
        Bottom,
        Right
    }
}
