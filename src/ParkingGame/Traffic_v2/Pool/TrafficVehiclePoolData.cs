using System;
using System.Collections.Generic;
using ParkingGame.TrafficCommon;
using UnityEngine;

namespace ParkingGame.Traffic_v2.Pool
{
    /// <summary>
    /// A traffic car prefab and how many copies to pool: per device class from vehiclePool, else
    /// defaultVehiclePool.
    /// </summary>
    [Serializable]
    public class TrafficVehiclePoolData
    {
        public TrafficVehicleType vehicleType;
        public GameObject vehiclePrefab;
        public int defaultVehiclePool;
        public List<TrafficVehiclePool> vehiclePool = new List<TrafficVehiclePool>();
    }
}
