using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
    public static class TrafficUtils
    {
        /// <summary>
        /// Quadratic Bezier from p0 to p1 with one control point.
        /// </summary>
        public static Vector3 Bezier2(Vector3 p0, Vector3 p1, Vector3 control, float t)
        {
            float u = 1f - t;
            return u * u * p0 + 2f * u * t * control + t * t * p1;
        }

        /// <summary>
        /// Cubic Bezier from p0 to p1; control0 belongs to p0, control1 to p1.
        /// </summary>
        public static Vector3 Bezier3(Vector3 p0, Vector3 p1, Vector3 control0, Vector3 control1, float t)
        {
            float u = 1f - t;
            return u * u * u * p0 + 3f * u * u * t * control0 + 3f * u * t * t * control1 + t * t * t * p1;
        }

        /// <summary>
        /// A shuffled copy; the list passed in is left as it is.
        /// </summary>
        public static List<T> ShuffleList<T>(List<T> list)
        {
            List<T> result = new List<T>(list);
            for (int i = result.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                T tmp = result[i];
                result[i] = result[j];
                result[j] = tmp;
            }
            return result;
        }

        /// <summary>
        /// Projection of point on the line through a and b; it may lie outside the segment.
        /// </summary>
        public static Vector3 ClosestPointOnLine(Vector3 a, Vector3 b, Vector3 point)
        {
            Vector3 direction = (b - a).normalized;
            return a + Vector3.Dot(point - a, direction) * direction;
        }

        public static void DrawGLCube(Vector3 position, float size, Color color)
        {
            Gizmos.color = color;
            Gizmos.DrawCube(position, Vector3.one * size);
        }

        /// <summary>
        /// True when the groups are lanes side by side, one group being a side line of the other.
        /// </summary>
        public static bool IsNeighbor(TrafficLineGroup group1, TrafficLineGroup group2)
        {
            return group1 != null && group2 != null && group1.SideLines != null && group1.SideLines.Contains(group2);
        }
    }
}
