using System;
using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.Traffic_v2.Pool
{
    /// <summary>
    /// A pedestrian prefab and how many copies to pool: per device class from pedestrianPool, else
    /// defaultPedestrianPool.
    /// </summary>
    [Serializable]
    public class PedestrianPoolData
    {
        public GameObject pedestrianPrefab;
        public int defaultPedestrianPool;
        public List<PedestrianPool> pedestrianPool = new List<PedestrianPool>();
    }
}
