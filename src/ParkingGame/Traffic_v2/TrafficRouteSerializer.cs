/*
 * A level element that saves the sibling TrafficRouteContainer's routes and disabled GUIDs under
 * the route and disabled parameter keys, and restores them on load. After loading, it scans every
 * TrafficLineGroup in the scene and sets its Disabled flag from the restored list. This is the
 * same rule CacheRoutes applies to the groups it is given.
 */
using System.Collections.Generic;
using UnityEngine;

using ParkingGame.Levels;

namespace ParkingGame.Traffic_v2
{
    [RequireComponent(typeof(TrafficRouteContainer))]
    public class TrafficRouteSerializer : LevelElement
    {
        private TrafficRouteContainer routeContainer;

        public TrafficRouteContainer RouteContainer
        {
            // Falls back to GetComponent on each read while the field is unset. RequireComponent
            // keeps a container on this object.
            get { return routeContainer != null ? routeContainer : GetComponent<TrafficRouteContainer>(); }
            set { routeContainer = value; }
        }

        protected override void ElementParametersSaving()
        {
            if (RouteContainer == null) return;

            if (!elementParameters.ContainsKey("route"))
            {
                elementParameters.Add("route", RouteContainer.routes);
            }
            else
            {
                elementParameters["route"] = RouteContainer.routes;
            }


            if (!elementParameters.ContainsKey("disabled"))
            {
                elementParameters.Add("disabled", RouteContainer.disabledGroups);
            }
            else
            {
                elementParameters["disabled"] = RouteContainer.disabledGroups;
            }
        }

        protected override void ElementParametersLoaded()
        {
            if (RouteContainer == null) return;

            if (elementParameters.ContainsKey("route"))
            {
                // The casts need the stored values to be exactly these list types. A missing key
                // leaves the current list unchanged.
                RouteContainer.routes = (List<TrafficRoute>)elementParameters["route"];
            }

            if (elementParameters.ContainsKey("disabled"))
            {
                RouteContainer.disabledGroups = (List<string>)elementParameters["disabled"];
            }

            // A null stored value leaves disabledGroups null, and then no Disabled flags are
            // touched.
            if (RouteContainer.disabledGroups == null)
                return;

            var tafficGroups = (TrafficLineGroup[])Object.FindObjectsOfType(typeof(TrafficLineGroup));
            for (var i = 0; i < tafficGroups.Length; i++)
            {
                tafficGroups[i].Disabled = RouteContainer.disabledGroups.Contains(tafficGroups[i].GUID);
            }
        }
    }
}
