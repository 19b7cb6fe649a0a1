/*
 * A scene component for one traffic point: its previous and next Connection, its owning group, and
 * lane fields mirroring those of TrafficLineGroup.
 */
using ParkingGame.Paths;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
    public class TrafficPoint : MonoBehaviour
    {
        public Connection nextConnection;
        public Connection prevConnection;

        public TrafficLineGroup group;

        [Range(0, 10)]
        public int groupType;

        public float lineDistance = 0f;

        public TrafficLine line = TrafficLine.Right;

        public float lineWidth = 4;

        public PointType pointType = PointType.Traffic;
    }
}
