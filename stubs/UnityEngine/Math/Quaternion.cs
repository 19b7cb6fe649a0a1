// Stand-in for UnityEngine.Quaternion (engine math).
using System;

namespace UnityEngine
{
    public struct Quaternion : IEquatable<Quaternion>
    {
        public const float kEpsilon = 0.000001f;

        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return x;
                    case 1: return y;
                    case 2: return z;
                    case 3: return w;
                    default: throw new IndexOutOfRangeException("Invalid Quaternion index!");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: x = value; break;
                    case 1: y = value; break;
                    case 2: z = value; break;
                    case 3: w = value; break;
                    default: throw new IndexOutOfRangeException("Invalid Quaternion index!");
                }
            }
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public void Set(float newX, float newY, float newZ, float newW)
        {
            x = newX;
            y = newY;
            z = newZ;
            w = newW;
        }

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            float x = rotation.x * 2f;
            float y = rotation.y * 2f;
            float z = rotation.z * 2f;
            float xx = rotation.x * x;
            float yy = rotation.y * y;
            float zz = rotation.z * z;
            float xy = rotation.x * y;
            float xz = rotation.x * z;
            float yz = rotation.y * z;
            float wx = rotation.w * x;
            float wy = rotation.w * y;
            float wz = rotation.w * z;

            Vector3 res;
            res.x = (1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z;
            res.y = (xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z;
            res.z = (xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z;
            return res;
        }

        public static bool operator ==(Quaternion lhs, Quaternion rhs) { return Dot(lhs, rhs) > 1f - kEpsilon; }
        public static bool operator !=(Quaternion lhs, Quaternion rhs) { return !(lhs == rhs); }

        public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

        // Angle in degrees between two rotations.
        public static float Angle(Quaternion a, Quaternion b)
        {
            float dot = Mathf.Min(Mathf.Abs(Dot(a, b)), 1f);
            return dot > 1f - kEpsilon ? 0f : MathF.Acos(dot) * 2f * Mathf.Rad2Deg;
        }

        // Unity applies Z, then X, then Y (q = qy * qx * qz).
        public static Quaternion Euler(float x, float y, float z)
        {
            float hx = x * Mathf.Deg2Rad * 0.5f;
            float hy = y * Mathf.Deg2Rad * 0.5f;
            float hz = z * Mathf.Deg2Rad * 0.5f;
            Quaternion qX = new Quaternion(MathF.Sin(hx), 0f, 0f, MathF.Cos(hx));
            Quaternion qY = new Quaternion(0f, MathF.Sin(hy), 0f, MathF.Cos(hy));
            Quaternion qZ = new Quaternion(0f, 0f, MathF.Sin(hz), MathF.Cos(hz));
            return (qY * qX) * qZ;
        }

        public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

        // Euler angles in degrees, each in 0..360 (ZXY order, as Euler expects).
        public Vector3 eulerAngles
        {
            get { return MakePositive(ToEulerRad(this) * Mathf.Rad2Deg); }
            set { this = Euler(value); }
        }

        private static Vector3 ToEulerRad(Quaternion q)
        {
            float x2 = q.x * 2f;
            float y2 = q.y * 2f;
            float z2 = q.z * 2f;
            float xx = q.x * x2;
            float yy = q.y * y2;
            float zz = q.z * z2;
            float xy = q.x * y2;
            float xz = q.x * z2;
            float yz = q.y * z2;
            float wx = q.w * x2;
            float wy = q.w * y2;
            float wz = q.w * z2;

            float m00 = 1f - (yy + zz);
            float m01 = xy - wz;
            float m02 = xz + wy;
            float m10 = xy + wz;
            float m11 = 1f - (xx + zz);
            float m12 = yz - wx;
            float m22 = 1f - (xx + yy);

            // Matrix = Ry * Rx * Rz: m12 = -sin(x), m02/m22 give y, m10/m11 give z.
            const float cutoff = 1f - 2.4e-7f;
            if (m12 < cutoff)
            {
                if (m12 > -cutoff)
                {
                    return new Vector3(MathF.Asin(-m12), MathF.Atan2(m02, m22), MathF.Atan2(m10, m11));
                }
                // Gimbal lock, x = +90: only y - z is defined; z is set to 0.
                return new Vector3(Mathf.PI * 0.5f, MathF.Atan2(m01, m00), 0f);
            }
            // Gimbal lock, x = -90: only y + z is defined; z is set to 0.
            return new Vector3(-Mathf.PI * 0.5f, MathF.Atan2(-m01, m00), 0f);
        }

        private static Vector3 MakePositive(Vector3 euler)
        {
            float negativeFlip = -0.0001f * Mathf.Rad2Deg;
            float positiveFlip = 360f + negativeFlip;
            if (euler.x < negativeFlip)
            {
                euler.x += 360f;
            }
            else if (euler.x > positiveFlip)
            {
                euler.x -= 360f;
            }
            if (euler.y < negativeFlip)
            {
                euler.y += 360f;
            }
            else if (euler.y > positiveFlip)
            {
                euler.y -= 360f;
            }
            if (euler.z < negativeFlip)
            {
                euler.z += 360f;
            }
            else if (euler.z > positiveFlip)
            {
                euler.z -= 360f;
            }
            return euler;
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float mag = axis.magnitude;
            if (mag > 0.000001f)
            {
                float halfAngle = angle * Mathf.Deg2Rad * 0.5f;
                float s = MathF.Sin(halfAngle) / mag;
                return new Quaternion(s * axis.x, s * axis.y, s * axis.z, MathF.Cos(halfAngle));
            }
            return identity;
        }

        public static Quaternion Inverse(Quaternion rotation)
        {
            // Unity returns the conjugate (rotations are unit quaternions).
            return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
        }

        public static Quaternion LookRotation(Vector3 forward)
        {
            return LookRotation(forward, Vector3.up);
        }

        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Quaternion q;
            if (LookRotationToQuaternion(forward, upwards, out q))
            {
                return q;
            }
            float mag = forward.magnitude;
            if (mag > Vector3.kEpsilon)
            {
                // Forward parallel to up: Unity falls back to the rotation from +Z to forward.
                return FromToUnit(Vector3.forward, forward / mag);
            }
            // Unity logs "Look rotation viewing vector is zero" and returns identity.
            return identity;
        }

        private static bool LookRotationToQuaternion(Vector3 viewVec, Vector3 upVec, out Quaternion result)
        {
            result = identity;
            Vector3 zAxis = viewVec;
            float mag = zAxis.magnitude;
            if (mag < Vector3.kEpsilon)
            {
                return false;
            }
            zAxis /= mag;

            Vector3 xAxis = Vector3.Cross(upVec, zAxis);
            mag = xAxis.magnitude;
            if (mag < Vector3.kEpsilon)
            {
                return false;
            }
            xAxis /= mag;

            Vector3 yAxis = Vector3.Cross(zAxis, xAxis);
            if (!(Mathf.Abs(yAxis.sqrMagnitude - 1f) < 0.000001f))
            {
                return false;
            }

            // Columns of the rotation matrix are the x, y and z axes.
            result = FromMatrix(
                xAxis.x, yAxis.x, zAxis.x,
                xAxis.y, yAxis.y, zAxis.y,
                xAxis.z, yAxis.z, zAxis.z);
            return true;
        }

        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            float lhsMag = fromDirection.magnitude;
            float rhsMag = toDirection.magnitude;
            if (lhsMag < Vector3.kEpsilon || rhsMag < Vector3.kEpsilon)
            {
                return identity;
            }
            return FromToUnit(fromDirection / lhsMag, toDirection / rhsMag);
        }

        // Moller-Hughes "efficiently building a matrix to rotate one vector to another", as Unity
        // does, then matrix to quaternion. from and to are unit vectors.
        private static Quaternion FromToUnit(Vector3 from, Vector3 to)
        {
            float[,] m = new float[3, 3];
            float e = Vector3.Dot(from, to);
            if (Mathf.Abs(e) > 1f - 0.000001f)
            {
                // Almost parallel: reflect through the axis most nearly orthogonal to from.
                Vector3 ax = new Vector3(Mathf.Abs(from.x), Mathf.Abs(from.y), Mathf.Abs(from.z));
                Vector3 xv;
                if (ax.x < ax.y)
                {
                    xv = ax.x < ax.z ? new Vector3(1f, 0f, 0f) : new Vector3(0f, 0f, 1f);
                }
                else
                {
                    xv = ax.y < ax.z ? new Vector3(0f, 1f, 0f) : new Vector3(0f, 0f, 1f);
                }
                Vector3 u = xv - from;
                Vector3 v = xv - to;
                float c1 = 2f / Vector3.Dot(u, u);
                float c2 = 2f / Vector3.Dot(v, v);
                float c3 = c1 * c2 * Vector3.Dot(u, v);
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        m[i, j] = -c1 * u[i] * u[j] - c2 * v[i] * v[j] + c3 * v[i] * u[j];
                    }
                    m[i, i] += 1f;
                }
            }
            else
            {
                Vector3 v = Vector3.Cross(from, to);
                float h = 1f / (1f + e);
                float hvx = h * v.x;
                float hvz = h * v.z;
                float hvxy = hvx * v.y;
                float hvxz = hvx * v.z;
                float hvyz = hvz * v.y;
                m[0, 0] = e + hvx * v.x;
                m[0, 1] = hvxy - v.z;
                m[0, 2] = hvxz + v.y;
                m[1, 0] = hvxy + v.z;
                m[1, 1] = e + h * v.y * v.y;
                m[1, 2] = hvyz - v.x;
                m[2, 0] = hvxz - v.y;
                m[2, 1] = hvyz + v.x;
                m[2, 2] = e + hvz * v.z;
            }
            return FromMatrix(m[0, 0], m[0, 1], m[0, 2], m[1, 0], m[1, 1], m[1, 2], m[2, 0], m[2, 1], m[2, 2]);
        }

        // Rotation matrix (row-major arguments) to a normalized quaternion (Shoemake).
        internal static Quaternion FromMatrix(
            float m00, float m01, float m02,
            float m10, float m11, float m12,
            float m20, float m21, float m22)
        {
            Quaternion q = new Quaternion();
            float trace = m00 + m11 + m22;
            if (trace > 0f)
            {
                float root = MathF.Sqrt(trace + 1f);
                q.w = 0.5f * root;
                root = 0.5f / root;
                q.x = (m21 - m12) * root;
                q.y = (m02 - m20) * root;
                q.z = (m10 - m01) * root;
            }
            else
            {
                float[,] m = { { m00, m01, m02 }, { m10, m11, m12 }, { m20, m21, m22 } };
                int[] next = { 1, 2, 0 };
                int i = 0;
                if (m11 > m00)
                {
                    i = 1;
                }
                if (m22 > m[i, i])
                {
                    i = 2;
                }
                int j = next[i];
                int k = next[j];
                float root = MathF.Sqrt(m[i, i] - m[j, j] - m[k, k] + 1f);
                float[] v = new float[3];
                v[i] = 0.5f * root;
                root = 0.5f / root;
                q.w = (m[k, j] - m[j, k]) * root;
                v[j] = (m[j, i] + m[i, j]) * root;
                v[k] = (m[k, i] + m[i, k]) * root;
                q.x = v[0];
                q.y = v[1];
                q.z = v[2];
            }
            return Normalize(q);
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            return SlerpUnclamped(a, b, Mathf.Clamp01(t));
        }

        public static Quaternion SlerpUnclamped(Quaternion q1, Quaternion q2, float t)
        {
            float dot = Dot(q1, q2);
            Quaternion tmp;
            if (dot < 0f)
            {
                dot = -dot;
                tmp = new Quaternion(-q2.x, -q2.y, -q2.z, -q2.w);
            }
            else
            {
                tmp = q2;
            }

            if (dot < 0.95f)
            {
                float angle = MathF.Acos(dot);
                float sinadiv = 1f / MathF.Sin(angle);
                float sinat = MathF.Sin(angle * t);
                float sinaomt = MathF.Sin(angle * (1f - t));
                return new Quaternion(
                    (q1.x * sinaomt + tmp.x * sinat) * sinadiv,
                    (q1.y * sinaomt + tmp.y * sinat) * sinadiv,
                    (q1.z * sinaomt + tmp.z * sinat) * sinadiv,
                    (q1.w * sinaomt + tmp.w * sinat) * sinadiv);
            }
            // Small angle: normalized linear interpolation.
            return LerpUnclamped(q1, tmp, t);
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            return LerpUnclamped(a, b, Mathf.Clamp01(t));
        }

        public static Quaternion LerpUnclamped(Quaternion q1, Quaternion q2, float t)
        {
            Quaternion tmp;
            if (Dot(q1, q2) < 0f)
            {
                tmp = new Quaternion(
                    q1.x + t * (-q2.x - q1.x),
                    q1.y + t * (-q2.y - q1.y),
                    q1.z + t * (-q2.z - q1.z),
                    q1.w + t * (-q2.w - q1.w));
            }
            else
            {
                tmp = new Quaternion(
                    q1.x + t * (q2.x - q1.x),
                    q1.y + t * (q2.y - q1.y),
                    q1.z + t * (q2.z - q1.z),
                    q1.w + t * (q2.w - q1.w));
            }
            float mag = MathF.Sqrt(Dot(tmp, tmp));
            return new Quaternion(tmp.x / mag, tmp.y / mag, tmp.z / mag, tmp.w / mag);
        }

        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            float angle = Angle(from, to);
            if (angle == 0f)
            {
                return to;
            }
            return SlerpUnclamped(from, to, Mathf.Min(1f, maxDegreesDelta / angle));
        }

        public static Quaternion Normalize(Quaternion q)
        {
            float mag = MathF.Sqrt(Dot(q, q));
            if (mag < Mathf.Epsilon)
            {
                return identity;
            }
            return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
        }

        public void Normalize()
        {
            this = Normalize(this);
        }

        public Quaternion normalized { get { return Normalize(this); } }

        public override bool Equals(object other)
        {
            if (!(other is Quaternion))
            {
                return false;
            }
            return Equals((Quaternion)other);
        }

        public bool Equals(Quaternion other)
        {
            return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
        }

        public override string ToString() { return ToString("F1"); }

        public string ToString(string format)
        {
            return "(" + MathFormat.Format(x, format) + ", " + MathFormat.Format(y, format) + ", " + MathFormat.Format(z, format) + ", " + MathFormat.Format(w, format) + ")";
        }
    }
}
