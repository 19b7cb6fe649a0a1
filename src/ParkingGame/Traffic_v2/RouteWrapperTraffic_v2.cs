/*
 * Tracks a traffic car's progress along a chain of lane groups, stepping through each group's
 * points and then crossing into a group reached by one of its outgoing connections. InitRoute
 * places the car on a group and keeps that group's ObjectsOnGroup count up to date. GetNextPoint
 * moves forward within the group, then through the connection at nextConnectionIndex, and returns
 * null when nothing follows. HasGreenLight asks the car for a turn when no connection is chosen,
 * and it also handles stop signs and entry to crossings. GetNextConnectionIndex picks a branch by
 * lowest occupancy on random routes, or by matching the route's next listed group.
 * SetTriggeredStartEvent subscribes to the manager's GroupTriggered event, and OnDisableVehicle
 * unsubscribes it and releases any crossing slot.
 */
using System.Collections.Generic;
using TrafficRouteEnums = ParkingGame.TrafficCommon;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
    public class RouteWrapperTraffic_v2 : RouteWrapperBase
    {
        private TrafficRoute _startingTrafficRoute;
        public TrafficRoute StartingTrafficRoute
        {
            set { _startingTrafficRoute = value; }
            get { return _startingTrafficRoute; }
        }

        private SpawnPoint _startingSpawnPoint;
        public SpawnPoint StartingSpawnPoint
        {
            get { return _startingSpawnPoint; }
            set { _startingSpawnPoint = value; }
        }

        public TrafficLineGroup currentGroup;
        private int _currentPointID;

        public event System.Action<TrafficCarBehaviour, TrafficRoute, SpawnPoint> onPathEnd;

        /// <summary>
        /// Keeps the route and spawn point for the end-of-path event, then starts on the point in
        /// the route's first group whose index is the spawn point's PointId; the group itself is
        /// resolved from that point's groupId.
        /// </summary>
        public void InitRoute(SpawnPoint spawnPoint, TrafficRoute trafficRoute)
        {
            _startingTrafficRoute = trafficRoute;
            _startingSpawnPoint = spawnPoint;

            InitRoute(trafficRoute.groups[0].points[spawnPoint.PointId]);
        }

        /// <summary>
        /// Takes one from the previous group's count only while it is above zero. It then joins the
        /// passed group, or the manager's group at pointData.groupId when none is passed, and adds
        /// one to that group's count.
        /// </summary>
        public override void InitRoute(TrafficPointData pointData, TrafficLineGroup currentGroup = null)
        {
            _currentPointID = pointData.pointId;

            if (this.currentGroup != null && this.currentGroup.ObjectsOnGroup > 0)
                this.currentGroup.ObjectsOnGroup--;

            if (currentGroup == null)
                this.currentGroup = TrafficManager.Instance.trafficGroups[pointData.groupId];
            else
                this.currentGroup = currentGroup;

            this.currentGroup.ObjectsOnGroup++;
            currentGroupObject = this.currentGroup.gameObject;
        }

        public override TrafficPointData GetCurrentPoint()
        {
            // Gives null until a group has been set.
            return currentGroup != null ? currentGroup.points[_currentPointID] : null;
        }

        public override TrafficPointData GetNextPoint()
        {
            // Если есть следующий пойнт - устанавливаем индекс следующего и следующий пойнт устанавливаем следующим из этой группы
            if (HasNextPoint())
            {
                // Example: with 5 points and an id of 3, HasNextPoint passes and the id becomes 4.
                // At 4 it fails, because 5 > 5 is false.
                _currentPointID++;

                return currentGroup.points[_currentPointID];
            }

            // Если нет следующей точки, но есть следующая группа
            if (HasNextGroup() && nextConnectionIndex >= 0)
            {
                // These are read before currentGroup is replaced, because the curve point is
                // relative to the old group's position and the crossing being left is tagged on
                // the new group's first point.
                GroupConnection lastConnection = currentGroup.NextGroups[nextConnectionIndex];
                Vector3 oldGroupPosition = currentGroup.transform.position;
                TrafficCrossing oldCrossing = currentGroup.crossing;

                // Clamped so the count never goes below zero.
                currentGroup.ObjectsOnGroup = Mathf.Max(0,currentGroup.ObjectsOnGroup-1);
                currentGroup = GetNextGroup();
                currentGroupObject = currentGroup.gameObject;
                currentGroup.ObjectsOnGroup++;
                // Resetting the index to -1 makes HasGreenLight pick a new turn at the next
                // crossing.
                nextConnectionIndex = -1;
                // This indexes the route's group list. HasNextGroup and fixed-route matching look
                // one place past it.
                currentGroupOnPath++;
                _currentPointID = 0;

                // Re-arms the stop-sign check, so HasGreenLight halts the car once at a sign on
                // the new group.
                car.CheckForSign = true;

                TrafficPointData point = currentGroup.points[_currentPointID];
                point.newGroup = true;
                point.crossing = oldCrossing;

                if (lastConnection.transitionType == TransitionType.Direct)
                    return point;

                // For a curved transition, builds a point with the same position and rotation plus
                // a control point: the connection's curvePoint offset by the old group's world
                // position. The cached global values are carried over.
                TrafficPointData new_point = new TrafficPointData(point.position, point.rotation, lastConnection.curvePoint + oldGroupPosition);
                new_point.cachedGlobalPosition = point.cachedGlobalPosition;
                new_point.cachedGlobalRotation = point.cachedGlobalRotation;
                new_point.newGroup = true;
                new_point.crossing = oldCrossing;
                return new_point;
            }

            // Если следующей точки и группы нет - то машину отключаем
            return null;
        }

        public TrafficLineGroup GetNextGroup()
        {
            // Gives null when no connection is chosen (-1) or when the index is past the end of
            // the list.
            return currentGroup != null && nextConnectionIndex != -1 && currentGroup.NextGroups.Count > nextConnectionIndex ? currentGroup.NextGroups[nextConnectionIndex].group : null;
        }

        public TrafficLineGroup GetCurrentGroup()
        {
            return currentGroup;
        }

        public override List<GroupConnection> GetNextGroups()
        {
            return currentGroup != null ? currentGroup.NextGroups : null;
        }

        public override bool HasNextPoint()
        {
            return currentGroup != null && currentGroup.points.Count > _currentPointID + 1;
        }

        public override bool HasNextGroup()
        {
            // With no starting route, logs an error and reports no next group.
            if (_startingTrafficRoute == null)
            {
                Debug.LogError("WTF _startingTrafficRoute is null", this);
                return false;
            }
            // A random route goes on while the current group has any outgoing connection. A fixed
            // route also needs a next listed group that is not Disabled.
            return (_startingTrafficRoute.RouteType == TrafficRouteEnums.RouteType.Random || _startingTrafficRoute.groups.Count > currentGroupOnPath + 1 && _startingTrafficRoute.groups[currentGroupOnPath + 1].Disabled == false) && currentGroup != null && currentGroup.NextGroups.Count > 0;
        }

        public override bool HasGreenLight()
        {
            // A -1 index means no turn has been chosen since the last group change, so the car is
            // asked for a direction first.
            if (nextConnectionIndex == -1)
                car.GetCrossRoadDirection(GetNextGroups());

            // The first check at a stop sign flags the car, zeroes its timer and refuses. Later
            // calls keep refusing while SignTime is below 0.5.
            if (currentGroup.stopSign && car.CheckForSign)
            {
                car.CheckForSign = false;
                car.Sign = true;
                car.SignTime = 0;
                return false;
            }

            if (currentGroup.stopSign && car.Sign && car.SignTime < 0.5f)
                return false;

            if (currentGroup != null && currentGroup.crossing == null)
                return true;

            // When the car reaches a different crossing, it is removed from the one it last used
            // before the new one is asked.
            if (lastCrossing != null && lastCrossing != currentGroup.crossing)
                lastCrossing.RemoveCarFromCrossRoad(car);

            lastCrossing = currentGroup.crossing;
            return currentGroup.crossing.IsCrossroadFree(currentGroup, car);
        }

        public override int GetNextConnectionIndex(List<GroupConnection> list)
        {
            if (_startingTrafficRoute.RouteType == TrafficRouteEnums.RouteType.Random)
            {
                // Least busy pick: any branch with fewer than 10 cars beats the start value. Ties
                // pass to the later branch at a 50% chance each time. If every branch holds 10 or
                // more cars and no tie wins, the index is left unchanged.
                int minObjects = 10;

                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].group.ObjectsOnGroup < minObjects || (list[i].group.ObjectsOnGroup == minObjects && Random.Range(0,2) == 0))
                    {
                        nextConnectionIndex = i;
                        minObjects = list[i].group.ObjectsOnGroup;
                    }
                }
            }
            else
            {
                for (int i = 0; i < list.Count; i++)
                {
                    // A fixed route takes the branch that matches its next listed group. With no
                    // match, the index stays as it was.
                    if (list[i].group == _startingTrafficRoute.groups[currentGroupOnPath + 1])
                    {
                        nextConnectionIndex = i;
                        break;
                    }
                }
            }

            return nextConnectionIndex;
        }

        public void OnGroupTriggered(int id)
        {
            // Sets car.Triggered only when the triggered id selects, in the manager's route list,
            // the same route this car started on.
            if (currentGroup != null && _startingTrafficRoute == TrafficManager.Instance.trafficRoute.routes[id])
                car.Triggered = true;
        }

        public override void NoticeRoadEnd()
        {
            if (onPathEnd != null)
                onPathEnd.Invoke(car, _startingTrafficRoute, _startingSpawnPoint);
        }

        public override void OnDisableVehicle()
        {
            // Clears the chosen connection so a reused car starts without a stale turn. It then
            // leaves whichever crossing state the car still holds.
            nextConnectionIndex = -1;
            TrafficManager.Instance.GroupTriggered -= OnGroupTriggered;

            if (lastCrossing != null && car.OnCrossroad)
                lastCrossing.RemoveCarFromCrossRoad(car);
            
            if (lastCrossing != null && car.WaitingOnCrossroad)
                lastCrossing.RemoveCarFromWaiting(car);
        }

        public override void SetTriggeredStartEvent()
        {
            TrafficManager.Instance.GroupTriggered += OnGroupTriggered;
        }

        public override Direction GetCrossroadDirection(CrossroadSide nextSide)
        {
            // Sides are numbered 0 to 3 around the crossing. The opposite side (+2) is straight,
            // +1 is right and +3 is left. Example: from side 0, side 1 gives Right, 2 gives
            // Straight and 3 gives Left. The same side gives None.
            int incomingSide = (int) currentGroup.incomingSide;

            if ((incomingSide + 2)%4 == (int) nextSide)
                return Direction.Straight;

            if ((incomingSide + 1)%4 == (int) nextSide)
                return Direction.Right;

            if ((incomingSide + 3)%4 == (int) nextSide)
                return Direction.Left;

            Debug.LogError("Undefined direction", this);
            return Direction.None;
        }
    }
}
