namespace ParkingGame.Traffic_v2
{
    /// <summary>
    /// How a point is reached from the point before it. Straight, Line and Direct are one value
    /// under the names the car, the GPS and the group connections use.
    /// </summary>
    public enum TransitionType
    {
        Straight,
        Line = Straight,
        Direct = Straight,
        CurveBezier2,
        CurveBezier3
    }
}
