// Stand-in for UnityEngine.Bounds (engine math).
using System;

namespace UnityEngine
{
    // Axis-aligned box kept as center and extents (half the size).
    public struct Bounds : IEquatable<Bounds>
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Extents * 2f; }
            set { m_Extents = value * 0.5f; }
        }

        public Vector3 extents
        {
            get { return m_Extents; }
            set { m_Extents = value; }
        }

        public Vector3 min
        {
            get { return center - extents; }
            set { SetMinMax(value, max); }
        }

        public Vector3 max
        {
            get { return center + extents; }
            set { SetMinMax(min, value); }
        }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            extents = (max - min) * 0.5f;
            center = min + extents;
        }

        public void Encapsulate(Vector3 point)
        {
            SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
        }

        public void Encapsulate(Bounds bounds)
        {
            Encapsulate(bounds.center - bounds.extents);
            Encapsulate(bounds.center + bounds.extents);
        }

        public void Expand(float amount)
        {
            amount *= 0.5f;
            extents += new Vector3(amount, amount, amount);
        }

        public void Expand(Vector3 amount)
        {
            extents += amount * 0.5f;
        }

        public bool Intersects(Bounds bounds)
        {
            Vector3 aMin = min;
            Vector3 aMax = max;
            Vector3 bMin = bounds.min;
            Vector3 bMax = bounds.max;
            return aMin.x <= bMax.x && aMax.x >= bMin.x
                && aMin.y <= bMax.y && aMax.y >= bMin.y
                && aMin.z <= bMax.z && aMax.z >= bMin.z;
        }

        // Faces count as inside.
        public bool Contains(Vector3 point)
        {
            Vector3 bMin = min;
            Vector3 bMax = max;
            return point.x >= bMin.x && point.x <= bMax.x
                && point.y >= bMin.y && point.y <= bMax.y
                && point.z >= bMin.z && point.z <= bMax.z;
        }

        // Squared distance from the point to the box (0 inside).
        public float SqrDistance(Vector3 point)
        {
            float sqrDistance = 0f;
            for (int i = 0; i < 3; i++)
            {
                float lo = m_Center[i] - m_Extents[i];
                float hi = m_Center[i] + m_Extents[i];
                float v = point[i];
                if (v < lo)
                {
                    float d = v - lo;
                    sqrDistance += d * d;
                }
                else if (v > hi)
                {
                    float d = v - hi;
                    sqrDistance += d * d;
                }
            }
            return sqrDistance;
        }

        public Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 bMin = min;
            Vector3 bMax = max;
            return new Vector3(
                Mathf.Clamp(point.x, bMin.x, bMax.x),
                Mathf.Clamp(point.y, bMin.y, bMax.y),
                Mathf.Clamp(point.z, bMin.z, bMax.z));
        }

        public bool IntersectRay(Ray ray)
        {
            float t0;
            float t1;
            return IntersectRay(ray, out t0, out t1);
        }

        // distance is where the ray enters the box; negative if the origin is inside.
        public bool IntersectRay(Ray ray, out float distance)
        {
            float t1;
            return IntersectRay(ray, out distance, out t1);
        }

        private bool IntersectRay(Ray ray, out float tEnter, out float tExit)
        {
            float tmin = float.NegativeInfinity;
            float tmax = float.PositiveInfinity;
            tEnter = 0f;
            tExit = 0f;
            Vector3 t = m_Center - ray.origin;
            Vector3 e = m_Extents;
            Vector3 d = ray.direction;
            for (int i = 0; i < 3; i++)
            {
                float f = 1f / d[i];
                float t0 = (t[i] + e[i]) * f;
                float t1 = (t[i] - e[i]) * f;
                if (t0 < t1)
                {
                    if (t0 > tmin)
                    {
                        tmin = t0;
                    }
                    if (t1 < tmax)
                    {
                        tmax = t1;
                    }
                }
                else
                {
                    if (t1 > tmin)
                    {
                        tmin = t1;
                    }
                    if (t0 < tmax)
                    {
                        tmax = t0;
                    }
                }
                if (tmin > tmax || tmax < 0f)
                {
                    return false;
                }
            }
            tEnter = tmin;
            tExit = tmax;
            return true;
        }

        public static bool operator ==(Bounds lhs, Bounds rhs)
        {
            return lhs.center == rhs.center && lhs.extents == rhs.extents;
        }

        public static bool operator !=(Bounds lhs, Bounds rhs) { return !(lhs == rhs); }

        public override bool Equals(object other)
        {
            if (!(other is Bounds))
            {
                return false;
            }
            return Equals((Bounds)other);
        }

        public bool Equals(Bounds other) { return center.Equals(other.center) && extents.Equals(other.extents); }

        public override int GetHashCode() { return center.GetHashCode() ^ (extents.GetHashCode() << 2); }

        public override string ToString()
        {
            return "Center: " + m_Center.ToString() + ", Extents: " + m_Extents.ToString();
        }

        /// <summary>
        /// Unity's Bounds also has a ToString overload that takes an IFormatProvider. This stub has
        /// only this format overload.
        /// </summary>
        public string ToString(string format)
        {
            return "Center: " + m_Center.ToString(format) + ", Extents: " + m_Extents.ToString(format);
        }
    }
}
