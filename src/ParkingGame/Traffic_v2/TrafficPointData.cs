/*
 * Data for one point of a TrafficLineGroup. Only position, rotation and transitionLength are
 * serialized. Control points, transition type, ids, crossing and cached world transform are
 * runtime-only and are filled by TrafficLineGroup.Start or by callers. The constructor picks the
 * transition type from the control points given: one gives CurveBezier2, two give CurveBezier3,
 * none leaves the enum default.
 */
using UnityEngine;
using System;

namespace ParkingGame.Traffic_v2
{
    [Serializable]
    public class TrafficPointData
    {
        public Vector3 position;

        public Vector3 rotation;

        [NonSerialized]
        public Vector3 cachedGlobalPosition;

        [NonSerialized]
        public Vector3 cachedGlobalRotation;

        public TrafficPointData()
        {

        }

        public TrafficPointData(Vector3 position, Vector3 rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public TrafficPointData(Vector3 position, Vector3 rotation, Vector3 curvePoint1)
        {
            this.position = position;
            this.rotation = rotation;
            this.curvePoint1 = curvePoint1;

            transitionType = TransitionType.CurveBezier2;
        }

        public TrafficPointData(Vector3 position, Vector3 rotation, Vector3 curvePoint1, Vector3 curvePoint2)
        {
            this.position = position;
            this.rotation = rotation;
            this.curvePoint1 = curvePoint1;
            this.curvePoint2 = curvePoint2;

            transitionType = TransitionType.CurveBezier3;
        }

        [NonSerialized]
        public TransitionType transitionType;

        [NonSerialized]
        public Vector3 curvePoint1;

        [NonSerialized]
        public Vector3 curvePoint2;

        [NonSerialized]
        public int pointId;

        [NonSerialized]
        public int groupId;

        [NonSerialized]
        public bool newGroup = false; 

        [NonSerialized]
        public TrafficCrossing crossing = null;

        public float transitionLength;

        /// <summary>
        /// Copies positions, cached transform, ids, control points and transitionLength.
        /// transitionType, newGroup and crossing keep their defaults in the copy.
        /// </summary>
        public TrafficPointData Copy()
        {
            var copy = new TrafficPointData(position, rotation);
            copy.cachedGlobalPosition = cachedGlobalPosition;
            copy.cachedGlobalRotation = cachedGlobalRotation;
            copy.transitionLength = transitionLength;
            copy.pointId = pointId;
            copy.groupId = groupId;
            copy.curvePoint1 = curvePoint1;
            copy.curvePoint2 = curvePoint2;

            return copy;
        }
    }
}
