/*
 * Rests an object on the road using the union of the bounds of all renderers beneath it.
 * CalculateBounds merges those bounds and stores the pivot's offset from their centre, and
 * CalculateGroundOffset reruns it on every call.
 */
using UnityEngine;

namespace ParkingGame
{
    public class ChildRendererMovementHelper : MovementHelper
    {
        private Bounds rendererBounds;
        protected Vector3 boundsOffset;

        protected virtual void CalculateBounds()
        {
            rendererBounds = new Bounds();

            var renderers = GetComponentsInChildren<Renderer>();

            foreach (var renderer in renderers)
			{
				// A default Bounds means nothing has been merged yet, so the first renderer seeds
				// the union.
				if (rendererBounds == default(Bounds))
				{
					rendererBounds = renderer.bounds;
				}
				else
				{
					rendererBounds.Encapsulate(renderer.bounds);
				}
			}
			boundsOffset = transform.position - rendererBounds.center;
        }

        protected override float CalculateGroundOffset()
        {
            CalculateBounds();

            if (rendererBounds != default(Bounds) && Road.Instance != null)
            {
                // Example: road y 0, union centre y 1.5, extents y 1 and pivot y 0.5 give an
                // offset of -1 and a result of 0, so the union's bottom meets the road.
                return Road.Instance.transform.position.y + boundsOffset.y + rendererBounds.extents.y;
            }
            return transform.position.y;
        }
    }
}
