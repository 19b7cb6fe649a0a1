/*
 * A movement helper whose ground offset is the road's world y when a Road instance exists, and the
 * object's own world y otherwise, so the collider's size adds no lift.
 */
using UnityEngine;

namespace ParkingGame
{
    public class ChildColliderMovementHelper : MovementHelper
    {
        private BoxCollider collider;

        public Color gizmoColorBase = new Color(1f, 1f, 1f, .1f);
        private Bounds gizmoBounds;

        BoxCollider Collider
        {
            get
            {
                if (collider == null)
                {
                    // The cast yields null when the first collider found is not a box; only a
                    // non-null result stays cached.
                    collider = GetComponent<Collider>() as BoxCollider;
                }
                return collider;
            }
        }

        protected override float CalculateGroundOffset()
        {
            if (Road.Instance != null)
            {
                return Road.Instance.transform.position.y;
            }
            return transform.position.y;
        }
    }
}
