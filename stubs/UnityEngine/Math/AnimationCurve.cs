// Stand-in for UnityEngine.AnimationCurve (engine math).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Keys kept sorted by time; Evaluate uses cubic Hermite segments and clamps outside the keys
    // (Unity's default wrap mode).
    public class AnimationCurve
    {
        private List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set
            {
                m_Keys = new List<Keyframe>(value ?? new Keyframe[0]);
                SortKeys();
            }
        }

        public int length { get { return m_Keys.Count; } }

        public Keyframe this[int index] { get { return m_Keys[index]; } }

        /// <summary>
        /// Unity returns a curve with a single key when timeStart equals timeEnd. This stub divides
        /// by zero there instead, so the tangent comes out infinite or NaN and both keys share one
        /// time.
        /// </summary>
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, 0f, tangent),
                new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        /// <summary>
        /// Unity also returns a single key when the two times are equal. This stub keeps two keys
        /// at the same time.
        /// </summary>
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, 0f, 0f),
                new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        // Returns the new key's index, or -1 if a key already sits at that time.
        public int AddKey(Keyframe key)
        {
            for (int i = 0; i < m_Keys.Count; i++)
            {
                if (m_Keys[i].time == key.time)
                {
                    return -1;
                }
            }
            int index = 0;
            while (index < m_Keys.Count && m_Keys[index].time < key.time)
            {
                index++;
            }
            m_Keys.Insert(index, key);
            return index;
        }

        public int AddKey(float time, float value)
        {
            return AddKey(new Keyframe(time, value));
        }

        public void RemoveKey(int index)
        {
            m_Keys.RemoveAt(index);
        }

        /// <summary>
        /// Unity's curve also has preWrapMode and postWrapMode. This stub has neither, so nothing
        /// can change the clamping.
        /// </summary>
        public float Evaluate(float time)
        {
            int count = m_Keys.Count;
            if (count == 0)
            {
                return 0f;
            }
            if (count == 1 || time <= m_Keys[0].time)
            {
                return m_Keys[0].value;
            }
            Keyframe last = m_Keys[count - 1];
            if (time >= last.time)
            {
                return last.value;
            }
            int i = 0;
            while (i < count - 2 && time >= m_Keys[i + 1].time)
            {
                i++;
            }
            return Hermite(time, m_Keys[i], m_Keys[i + 1]);
        }

        private static float Hermite(float curveT, Keyframe lhs, Keyframe rhs)
        {
            float dx = rhs.time - lhs.time;
            float m1;
            float m2;
            float t;
            if (dx != 0f)
            {
                t = (curveT - lhs.time) / dx;
                m1 = lhs.outTangent * dx;
                m2 = rhs.inTangent * dx;
            }
            else
            {
                t = 0f;
                m1 = 0f;
                m2 = 0f;
            }
            // An infinite tangent makes a stepped segment.
            if (float.IsInfinity(m1) || float.IsNaN(m1) || float.IsInfinity(m2) || float.IsNaN(m2))
            {
                return lhs.value;
            }
            float t2 = t * t;
            float t3 = t2 * t;
            float a = 2f * t3 - 3f * t2 + 1f;
            float b = t3 - 2f * t2 + t;
            float c = t3 - t2;
            float d = -2f * t3 + 3f * t2;
            return a * lhs.value + b * m1 + c * m2 + d * rhs.value;
        }

        private void SortKeys()
        {
            // Stable sort by time.
            List<Keyframe> sorted = new List<Keyframe>(m_Keys.Count);
            foreach (Keyframe k in m_Keys)
            {
                int index = sorted.Count;
                while (index > 0 && sorted[index - 1].time > k.time)
                {
                    index--;
                }
                sorted.Insert(index, k);
            }
            m_Keys = sorted;
        }
    }
}
