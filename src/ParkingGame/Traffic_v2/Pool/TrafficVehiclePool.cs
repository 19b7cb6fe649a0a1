using System;
using Performance;

namespace ParkingGame.Traffic_v2.Pool
{
    /// <summary>
    /// Pool size of a traffic car for devices of one performance class.
    /// </summary>
    [Serializable]
    public class TrafficVehiclePool
    {
        public DevicePerformanceClass devicePerformance;
        public int vehiclePoolSize;
    }
}
