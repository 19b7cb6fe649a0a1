// Stand-in for UnityEngine.RectTransform and RectTransformUtility: a Transform whose anchored position is its local x and y (no layout system).
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        /// <summary>With no layout system, the anchor reference point is the parent's origin: this is localPosition's x and y.</summary>
        public Vector2 anchoredPosition
        {
            get { Vector3 p = localPosition; return new Vector2(p.x, p.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public sealed class RectTransformUtility
    {
        /// <summary>
        /// Where the screen point's ray (from cam, or straight into the screen when cam is null) meets the rectangle's plane,
        /// in the rectangle's local space; false when the ray misses the plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Ray ray = cam != null ? cam.ScreenPointToRay(new Vector3(screenPoint.x, screenPoint.y, 0f)) : new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward);
            Vector3 normal = rect.rotation * Vector3.back;
            float facing = Vector3.Dot(ray.direction, normal);
            if (Mathf.Abs(facing) < 1e-6f) return false;
            float distance = Vector3.Dot(rect.position - ray.origin, normal) / facing;
            if (distance < 0f) return false;
            Vector3 local = rect.InverseTransformPoint(ray.GetPoint(distance));
            localPoint = new Vector2(local.x, local.y);
            return true;
        }
    }
}
