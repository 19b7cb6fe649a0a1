/*
 * An abstract base for a traffic car's route. Subclasses supply the current and next points, route
 * setup, road-end handling and crossroad direction. The virtual defaults here report no next
 * groups, no next group, no green light and connection index 0. It caches the required
 * TrafficCarBehaviour in Awake and tracks the last crossing and the chosen connection, so the car
 * can later be taken off that crossroad.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace ParkingGame.Traffic_v2
{
    [RequireComponent(typeof(TrafficCarBehaviour))]
    public abstract class RouteWrapperBase : MonoBehaviour
    {
        public TrafficCrossing lastCrossing;

        [HideInInspector]
        public int currentGroupOnPath;

        protected TrafficCarBehaviour car;

        public GameObject currentGroupObject;

        #region props
        /// <summary>
        /// -1 means no connection has been chosen. RemoveFromCrossroad resets the index to this
        /// value.
        /// </summary>
        public int nextConnectionIndex = -1;
        #endregion

        #region unity methods
        /// <summary>
        /// A subclass that overrides Awake must call this base method so that car is set before
        /// RemoveFromCrossroad uses it.
        /// </summary>
        protected virtual void Awake() {
            car = GetComponent<TrafficCarBehaviour>();
        }

        public virtual List<GroupConnection> GetNextGroups() {
            return null;
        }

        public virtual bool HasNextGroup() {
            return false;
        }

        public virtual bool HasGreenLight() {
            return false;
        }

        public virtual int GetNextConnectionIndex(List<GroupConnection> list) {
            return 0;
        }

        #endregion

        #region data
        public abstract TrafficPointData GetCurrentPoint();

        public abstract TrafficPointData GetNextPoint();

        public abstract void InitRoute(TrafficPointData pointData, TrafficLineGroup currentGroup = null);

        public abstract bool HasNextPoint();

        public abstract void NoticeRoadEnd();

		public void RemoveFromCrossroad(TrafficCrossing crossing) {
            // Acts only when the given crossing is the one last recorded and the car is on a
            // crossroad; any other call does nothing. It clears the chosen connection and turn
            // direction, removes the car, and drops lastCrossing so that a repeated call is
            // ignored.
            if (lastCrossing != null && lastCrossing == crossing && car.OnCrossroad) {
                nextConnectionIndex = -1;
                car.CarTurnDirection = Direction.None;
                lastCrossing.RemoveCarFromCrossRoad(car);
                lastCrossing = null;
            }
        }

        public abstract void OnDisableVehicle();

        public abstract void SetTriggeredStartEvent();

        public abstract Direction GetCrossroadDirection(CrossroadSide nextSide);
        #endregion
    }
}
