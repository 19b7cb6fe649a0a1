/*
 * One route: its TrafficLineGroup GUIDs in order, its spawn points, a route type, a road-end
 * action and a triggered flag. groups is not serialized; TrafficRouteContainer.CacheRoutes
 * rebuilds it from the GUIDs.
 */
using ParkingGame.TrafficCommon;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
    [Serializable]
    public class TrafficRoute
    {
        [NonSerialized]
        public List<TrafficLineGroup> groups = new List<TrafficLineGroup>();

        [SerializeField]
        private bool triggered = false;

        [SerializeField]
        private List<string> groupsGUIDS = new List<string>();

        [SerializeField]
        private List<SpawnPoint> spawnPoints = new List<SpawnPoint>();

        [SerializeField]
        private RouteType routeType;

        [SerializeField]
        private RoadEndAction roadEndAction;

        #region Properties
        public bool Triggered { get { return triggered; } set { triggered = value; } }
        /// <summary>
        /// A null field yields a new empty list each time, so items added through the getter are
        /// then not kept. Assign through the setter instead.
        /// </summary>
        public List<string> GroupsGUIDS { get { return groupsGUIDS != null ? groupsGUIDS : new List<string>(); } set { groupsGUIDS = value; } }
        /// <summary>
        /// Same null rule as GroupsGUIDS.
        /// </summary>
        public List<SpawnPoint> SpawnPoints { get { return spawnPoints != null ? spawnPoints : new List<SpawnPoint>(); } set { spawnPoints = value; } }
        public RouteType RouteType { get { return routeType; } set { routeType = value; } }
        public RoadEndAction RoadEndAction { get { return roadEndAction; } set { roadEndAction = value; } }
        #endregion

    }
}
