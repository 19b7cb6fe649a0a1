/*
 * Value type holding an origin and a size, which Unity serializes through its private fields and
 * which are exposed read-only. Two volumes are equal when both origins and both sizes match, and
 * the operators, Equals and GetHashCode all go through that comparison.
 */
using System;
using UnityEngine;

namespace SimpleLightProbePlacer
{
    [Serializable]
    public struct Volume
    {
        [SerializeField]
        private Vector3 m_origin;
        [SerializeField]
        private Vector3 m_size;
        
        public Volume(Vector3 origin, Vector3 size)
        {
            this.m_origin = origin;
            this.m_size = size;
        }

        public Vector3 Origin
        {
            get { return this.m_origin; }
        }

        public Vector3 Size
        {
            get { return this.m_size; }
        }

        public static bool operator ==(Volume left, Volume right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(Volume left, Volume right)
        {
            return !left.Equals(right);
        }

        public bool Equals(Volume other)
        {
            return this.Origin == other.Origin && this.Size == other.Size;
        }

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(null, obj))
                return false;
            // The type test rejects other boxed types before unboxing, so the cast cannot throw.
            return (obj is Volume) && this.Equals((Volume)obj);
        }

        public override int GetHashCode()
        {
            // Multiplying the origin hash by the odd prime 397 before the XOR keeps swapped origin
            // and size values from giving the same hash.
            return this.Origin.GetHashCode() * 397 ^ this.Size.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("Origin: {0}, Size: {1}", this.Origin, this.Size);
        }
    }
}
