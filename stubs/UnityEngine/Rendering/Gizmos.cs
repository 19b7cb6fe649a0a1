// Stand-in for UnityEngine.Gizmos: colour and matrix state; the Draw calls draw nothing.
using System;

namespace UnityEngine
{
    public sealed class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        /// <summary>
        /// Empty bodies; Unity draws these in the Scene view.
        /// </summary>
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }

        internal static void Reset()
        {
            color = Color.white;
            matrix = Matrix4x4.identity;
        }
    }
}
