/*
 * One lane segment: a list of local-space points plus links to the segments that follow it. Awake
 * writes the speed limit onto the sign text and, for traffic lanes, gathers sibling groups with
 * the same TrafficLine as SideLines. Start waits for GameManager, registers with TrafficManager or
 * PedestrianManager by pointType, numbers the points, caches their world positions and may hand
 * them to TrafficGPS. NextGroups lazily drops missing or disabled successors and is reset on each
 * VehicleLoaded event.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ParkingGame.Gameplay;
using ParkingGame.Scoring;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
    [SelectionBase]
    public class TrafficLineGroup : MonoBehaviour
    {
        public static bool DrawGizmos = true;
        public static bool DrawGPSGizmos = false;
        public static bool DrawPedestrialsGizmos = false;

        public TrafficLine trafficLine = TrafficLine.Right;

        public List<TrafficPointData> points = new List<TrafficPointData>();

        public TrafficCrossing crossing;
        public bool generateSpeedSign = true;
        [SerializeField, HideInInspector]
        public string GUID = string.Empty;
        public CrossroadSide incomingSide = CrossroadSide.Top;
        public CrossroadSide outgoingSide;

        public GameObject speedLimitSign;

        [HideInInspector]
        public bool lockGroupConnections;

        public bool stopSign;
        public GameObject stopSignObject;

        [Range(0, 10)]
        public int groupType;

        public float lineDistance;

        public int GroupId { get; set; }

        public float maxAllowedSpeed = 60;

        public float lineWidth = 4;

        public PointType pointType = PointType.Traffic;

        /// <summary>
        /// The raw successor list, which may hold null or disabled groups; NextGroups filters them.
        /// Adding through AddNextGroupConnection keeps one connection per target.
        /// </summary>
        [HideInInspector]
        public List<GroupConnection> nextGroups = new List<GroupConnection>();

        public int ObjectsOnGroup { get; set; }

        public bool Disabled { get; set; }
        public float AStarCost { get; set; }
        public TrafficLineGroup AStarParent { get; set; }
        public TrafficLineGroup FinalAStarParent { get; set; }

        public bool CachedForOptional { get; set; }

        public List<TrafficLineGroup> SideLines { get; set; }

        /// <summary>
        /// A filtered copy of nextGroups; null means the next read of NextGroups rebuilds it.
        /// </summary>
        private List<GroupConnection> _nextGroupsCached;

        public bool autoIncommingSide = true;
        public bool autoOutgoingSide = true;

        
        public List<GroupConnection> NextGroups
        {
            get
            {
                // Built once and kept, so later changes to Disabled or nextGroups go unseen until
                // HandleLevelLoaded clears the cache.
                if (_nextGroupsCached == null)
                {
                    _nextGroupsCached = new List<GroupConnection>();
                    for (var i = 0; i < nextGroups.Count; i++)
                    {
                        if (nextGroups[i].group != null && !nextGroups[i].group.Disabled )
                        {
                            _nextGroupsCached.Add(nextGroups[i]);
                        }
                    }
                }

                return _nextGroupsCached;
            }

        }

        /// <summary>
        /// Subscribed to VehicleLoaded in Start so the next NextGroups read rebuilds from the
        /// current Disabled flags.
        /// </summary>
        void HandleLevelLoaded()
        {
            _nextGroupsCached = null;
        }

        IEnumerator Start()
        {
            // Polls once per frame until the GameManager singleton exists, since the rest of Start
            // needs it.
            while (GameManager.Instance == null)
            {
                yield return null;
            }
            GameManager.Instance.VehicleLoaded += HandleLevelLoaded;

            // Taken as the list count before this group adds itself, so groups get 0, 1, 2 in
            // registration order. Pavement groups are renumbered against the PedestrianManager
            // list.
            GroupId = TrafficManager.Instance.trafficGroups.Count;

            if (pointType == PointType.Traffic || pointType == PointType.GPS)
            {
                if (!TrafficManager.Instance.trafficGroups.Contains(this))
                {
                    TrafficManager.Instance.trafficGroups.Add(this);
                }
            }
            else if (PedestrianManager.Instance != null)
            {
                if (pointType == PointType.Pavement && !PedestrianManager.Instance.TrafficGroups.Contains(this))
                {
                    GroupId = PedestrianManager.Instance.TrafficGroups.Count;
                    PedestrianManager.Instance.TrafficGroups.Add(this);
                }
            }

            // Stamps each point with this group's id and its index. The world position is the
            // transform position plus the local offset, and the rotation adds the Euler angles.
            // The group's rotation and scale are not applied.
            for (var i = 0; i < points.Count; i++)
            {
                points[i].groupId = GroupId;
                points[i].pointId = i;
                points[i].cachedGlobalPosition = transform.position + points[i].position;
                points[i].cachedGlobalRotation = transform.eulerAngles + points[i].rotation;
            }

            if (TrafficGPS.Instance != null)
            {
                // GPS takes either the traffic lanes or the dedicated GPS lanes, never both, as
                // useTrafficPoints chooses.
                if ((TrafficGPS.Instance.useTrafficPoints && pointType == PointType.Traffic) ||
                    (!TrafficGPS.Instance.useTrafficPoints && pointType == PointType.GPS))
                {
                    TrafficGPS.Instance.TrafficGPSPointsData.AddRange(points);
                    // Keeps the largest point count of any contributing group.
                    if (TrafficGPS.Instance.MaxSinlePathPoints < points.Count)
                    {
                        TrafficGPS.Instance.MaxSinlePathPoints = points.Count;
                    }
                }
            }
        }

        /// <summary>
        /// Writes maxAllowedSpeed as text on the first TextMesh under the sign; e.g. 60 shows as
        /// "60".
        /// </summary>
        public void SetSpeedOnSign()
        {
            if (speedLimitSign != null)
            {
                var mesh = speedLimitSign.GetComponentInChildren<TextMesh>();
                if (mesh != null)
                {
                    mesh.text = maxAllowedSpeed.ToString();
                }
            }
        }

        private void Awake()
        {
            SetSpeedOnSign();

            if (pointType == PointType.Traffic)
            {
                SideLines = new List<TrafficLineGroup>();

                // Needs a parent transform. This collects every group under that parent with the
                // same TrafficLine, except this one.
                var groups = transform.parent.GetComponentsInChildren<TrafficLineGroup>();
                for (var i = 0; i < groups.Length; i++)
                {
                    if (groups[i] != this && groups[i].trafficLine == trafficLine)
                    {
                        SideLines.Add(groups[i]);
                    }
                }
            }
        }

        public void AddNextGroupConnection(GroupConnection connection)
        {
            // Ignores a connection whose target is already linked. The cached NextGroups list is
            // not refreshed here.
            if (nextGroups.Where(p => p.group == connection.group).Count() > 0) return;

            nextGroups.Add(connection);
        }
    }
}
