// Stand-in for UnityEngine.SphereCollider: a sphere of radius around center (tested by its bounding box).
using System;

namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            // The sphere keeps its shape under non-uniform scale: the largest scale axis sets its size.
            Vector3 scale = transform.lossyScale;
            float largest = Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
            c = center;
            s = new Vector3(Ratio(largest, scale.x), Ratio(largest, scale.y), Ratio(largest, scale.z)) * (radius * 2f);
        }

        static float Ratio(float largest, float axis) { return axis == 0f ? 0f : largest / Mathf.Abs(axis); }
    }
}
