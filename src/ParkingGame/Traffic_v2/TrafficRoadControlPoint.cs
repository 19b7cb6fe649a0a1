/*
 * A data-only component holding an overrideDistance flag and a pointsDistance that defaults to 20.
 */
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
    public class TrafficRoadControlPoint : MonoBehaviour
    {
        public bool overrideDistance;
        public float pointsDistance = 20;
    }
}
