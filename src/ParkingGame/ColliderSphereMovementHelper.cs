/*
 * A movement helper that takes its height from the object's sphere collider. CalculateGroundOffset
 * raises the object by the radius scaled by localScale.y. OnDrawGizmos draws the sphere and a red
 * forward ray.
 */
using UnityEngine;

namespace ParkingGame
{
    public class ColliderSphereMovementHelper : MovementHelper
    {
        private SphereCollider collider;
        public Color gizmoColorBase = new Color(1f, 1f, 1f, .5f);

        SphereCollider Collider
        {
            get
            {
                if (collider == null)
                {
                    // The cast yields null when the first collider is not a sphere. That sends
                    // CalculateGroundOffset to its fallback, and because null is not cached, the
                    // lookup repeats on each call.
                    collider = GetComponent<Collider>() as SphereCollider;
                }
                return collider;
            }
        }

        protected override float CalculateGroundOffset()
        {
            if (Collider != null && Road.Instance != null)
            {
                // Uses the radius as the lift above the road, scaled by localScale.y. Example:
                // radius 1, scale 1, centre 0, road 0, which gives y=1.
                return Road.Instance.transform.position.y + (collider.radius * transform.localScale.y) - collider.center.y;
            }
            return transform.position.y;
        }

        public void OnDrawGizmos()
        {
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.color = gizmoColorBase;
            // Under the local-to-world matrix the sphere follows the object's position, rotation
            // and scale, so the radius is passed unscaled.
            Gizmos.DrawSphere(Vector3.zero + Collider.center, collider.radius);
            Gizmos.color = Color.red;
            Gizmos.matrix = Matrix4x4.identity;
            Gizmos.DrawRay(transform.position + Collider.center + transform.forward * (collider.radius / 2f) * transform.localScale.z, transform.forward * 2f);

        }
    }
}
