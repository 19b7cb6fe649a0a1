/*
 * A serializable spawn entry of a traffic route, kept in private serialized fields behind public
 * properties. PointId indexes a point of the route's first group. CacheRoutes sets RouteId to the
 * route's index and fills data with that point.
 */
using System;
using UnityEngine;

using ParkingGame.TrafficCommon;

namespace ParkingGame.Traffic_v2
{
    [Serializable]
    public class SpawnPoint
    {
        [SerializeField]
        private int pointId;

        [SerializeField]
        private SpawnType spawnType;

        [SerializeField]
        private TrafficVehicleType vehicleType;

        [SerializeField]
        private PreferedVehicle preferedVehicle;

        /// <summary>
        /// Stays unset when the route has no groups or PointId is past the first group's last
        /// point.
        /// </summary>
        [NonSerialized]
        public TrafficPointData data;

        [SerializeField]
        private int routeId;

        #region Properties
        public int PointId { get { return pointId; } set { pointId = value; } }
        public SpawnType SpawnType { get { return spawnType; } set { spawnType = value; } }
        public TrafficVehicleType VehicleType { get { return vehicleType; } set { vehicleType = value; } }
        public PreferedVehicle PreferedVehicle { get { return preferedVehicle; } set { preferedVehicle = value; } }
        public int RouteId { get { return routeId; } set { routeId = value; } }
        #endregion
    }
}
