using System;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
    /// <summary>
    /// Link from the end of a group to the start of the next one. curvePoint is the curve's control
    /// point relative to the source group's position.
    /// </summary>
    [Serializable]
    public class GroupConnection
    {
        public TrafficLineGroup group;
        public TransitionType transitionType;
        public Vector3 curvePoint;
        public float transitionLength;
        public Direction direction;
    }
}
