namespace ParkingGame.TrafficCommon
{
    /// <summary>
    /// Predefined routes follow their listed groups, Inteligent routes are built at run time for a
    /// single group, Random routes take the least busy branch at every crossing.
    /// </summary>
    public enum RouteType
    {
        Predefined,
        Inteligent,
        Random
    }
}
