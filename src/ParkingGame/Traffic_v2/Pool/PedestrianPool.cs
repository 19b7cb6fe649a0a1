using System;
using Performance;

namespace ParkingGame.Traffic_v2.Pool
{
    /// <summary>
    /// Pool size of a pedestrian for devices of one performance class.
    /// </summary>
    [Serializable]
    public class PedestrianPool
    {
        public DevicePerformanceClass devicePerformance;
        public int pedestrianPoolSize;
    }
}
