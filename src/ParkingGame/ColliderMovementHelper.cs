/*
 * A movement helper that takes its height from the object's box collider. CalculateGroundOffset
 * lifts the object above the road by half the collider height, scaled by localScale.y.
 * OnDrawGizmos draws the box and a red ray from its front face.
 */
using UnityEngine;

namespace ParkingGame
{
    public class ColliderMovementHelper : MovementHelper
    {
        private BoxCollider collider;
        public Color gizmoColorBase = new Color(1f, 1f, 1f, .5f);

        BoxCollider Collider
        {
            get
            {
                if (collider == null)
                {
                    collider = GetComponent<Collider>() as BoxCollider;
                }
                return collider;
            }
        }

        protected override float CalculateGroundOffset()
        {
            if (Collider != null && Road.Instance != null)
            {
                // Example: size.y 2, localScale.y 1.5, center.y 0 and road y 0 give 1.5. The field
                // is read directly because the Collider property call in the condition has already
                // cached it.
                return Road.Instance.transform.position.y + ((collider.size.y / 2f) * transform.localScale.y)- collider.center.y;
            }
            return transform.position.y;
        }

        public void OnDrawGizmos()
        {
            // The cube is drawn in local space so it follows rotation and scale; the matrix is
            // reset before the ray so the ray uses world coordinates.
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.color = gizmoColorBase;
            Gizmos.DrawCube(Vector3.zero + Collider.center, collider.size);
            Gizmos.color = Color.red;
            Gizmos.matrix = Matrix4x4.identity;
            Gizmos.DrawRay(transform.position + Collider.center + transform.forward * (collider.size.z / 2f) * transform.localScale.z, transform.forward * 2f);
        }
    }
}
