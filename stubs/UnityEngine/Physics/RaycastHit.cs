// Stand-in for UnityEngine.RaycastHit: what a ray or sphere cast found.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's RaycastHit also has triangleIndex, barycentricCoordinate and texture coordinate
    /// members, which this stub lacks.
    /// </summary>
    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }

        public Transform transform
        {
            get
            {
                Rigidbody body = rigidbody;
                if (body != null) return body.transform;
                return m_Collider != null ? m_Collider.transform : null;
            }
        }
    }
}
