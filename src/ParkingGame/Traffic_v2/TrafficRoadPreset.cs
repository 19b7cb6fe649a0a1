/*
 * A ScriptableObject asset of road layout values: direction and lane spacing, lanes per direction
 * (one each), lane width 4 and point spacing 20.
 */
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
    public class TrafficRoadPreset : ScriptableObject
    {
        public float distanceBetweenDirections;
        public float distanceBetweenLines;

        public int forwardLinesCount = 1;
        public int backwardLinesCount = 1;

        public float lineWidth = 4;

        public float pointsDistance = 20;
    }
}
