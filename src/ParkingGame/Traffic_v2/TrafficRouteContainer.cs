/*
 * Holds every route of a level and the GUIDs of disabled groups. CacheRoutes links this data to
 * scene groups. It resolves each route's GUIDs, numbers spawn points by route index and binds each
 * one to the matching point of the route's first group. It then sets Disabled on every given group
 * from the list. In the editor, while not playing, OnDrawGizmos draws each spawn point as a red
 * sphere, solid for SpawnType.Spawn and wire otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
    public class TrafficRouteContainer : MonoBehaviour
    {
        [HideInInspector]
        public List<TrafficRoute> routes = new List<TrafficRoute>();

        [HideInInspector]
        public List<string> disabledGroups = new List<string>();

        public void CacheRoutes(List<TrafficLineGroup> tafficLineGroups)
        {
            for (var i = 0; i < routes.Count; i++)
            {
                // Cleared first so repeated calls don't stack duplicate groups.
                routes[i].groups.Clear();
                for (var j = 0; j < routes[i].GroupsGUIDS.Count; j++)
                {
                    // When several groups share a GUID the first match wins. An unknown GUID is
                    // logged and skipped, so groups can end up shorter than GroupsGUIDS.
                    var groups = tafficLineGroups.Where(g => g.GUID.Equals(routes[i].GroupsGUIDS[j])).ToList();
                    if (groups.Count == 0)
                    {
                        Debug.LogWarning("Traffic group with GUID: " + routes[i].GroupsGUIDS[j] + " not found!");
                        continue;
                    }

                    routes[i].groups.Add(groups[0]);
                }

                for (var j = 0; j < routes[i].SpawnPoints.Count; j++)
                {
                    routes[i].SpawnPoints[j].RouteId = i;
                    // Bound only when the first group has an element at PointId; e.g. PointId 5
                    // needs at least 6 points. Otherwise data keeps its earlier value.
                    if (routes[i].groups.Count > 0 && routes[i].groups[0].points.Count > routes[i].SpawnPoints[j].PointId)
                    {
                        routes[i].SpawnPoints[j].data = routes[i].groups[0].points[routes[i].SpawnPoints[j].PointId];
                    }
                }
            }

            // NextGroups caches built before this point are not cleared here.
            for (var i = 0; i < tafficLineGroups.Count; i++)
            {
                tafficLineGroups[i].Disabled = disabledGroups.Contains(tafficLineGroups[i].GUID);
            }
        }

        private void OnDrawGizmos()
        {
            if (routes.Count == 0 || Application.isPlaying) return;

            Gizmos.color = Color.red;

            
            var groups = FindObjectsOfType<TrafficLineGroup>().ToList();
            for (int i = 0; i < routes.Count; i++)
            {
                if (routes[i].GroupsGUIDS.Count == 0) continue;

                var route = groups.Where(g => g.GUID.Equals(routes[i].GroupsGUIDS[0])).ToList();
                if (route.Count == 0) continue;

                for (var j = 0; j < routes[i].SpawnPoints.Count; j++)
                {
                    if (route[0].points.Count > routes[i].SpawnPoints[j].PointId)
                    {
                        if (routes[i].SpawnPoints[j].SpawnType == SpawnType.Spawn)
                        {
                            // Point positions are local to the group, so the group's world
                            // position is added, as TrafficLineGroup.Start also does.
                            Gizmos.DrawSphere(route[0].points[routes[i].SpawnPoints[j].PointId].position + route[0].transform.position, 1.5f);
                        }
                        else
                        {
                            Gizmos.DrawWireSphere(route[0].points[routes[i].SpawnPoints[j].PointId].position + route[0].transform.position, 1.5f);
                        }
                    }
                }
            }
        }
    }
}
