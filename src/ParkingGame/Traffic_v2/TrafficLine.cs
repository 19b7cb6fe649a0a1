namespace ParkingGame.Traffic_v2
{
    /// <summary>
    /// Side of the road a lane belongs to; lanes of one side are each other's side lines.
    /// </summary>
    public enum TrafficLine
    {
        Left,
        Right
    }
}
