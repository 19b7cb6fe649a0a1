// Stand-in for UnityEngine.Collider: a shape whose world bounds (axis-aligned) stand for it in every test.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        /// <summary>The shape's box in the collider's own transform space; a plain Collider has none.</summary>
        internal virtual void LocalBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.zero;
        }

        public Bounds bounds
        {
            get
            {
                Vector3 center, size;
                LocalBox(out center, out size);
                Vector3 e = size * 0.5f;
                Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                    b.Encapsulate(transform.TransformPoint(center + corner));
                }
                return b;
            }
        }

        /// <summary>Whether the collider takes part in physics now: enabled, on an active object, not destroyed.</summary>
        internal bool IsLive { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }

        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Physics.CastAgainst(this, ray.origin, ray.direction, 0f, maxDistance, false, out hitInfo);
        }
    }
}
