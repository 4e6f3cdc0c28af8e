// Stand-in for Unity's AnimationCurve: keys in time order, evaluated by cubic Hermite interpolation with the keys'
// tangents, and clamped to the first and last key outside their times.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get => m_Keys.ToArray();
            set
            {
                m_Keys = new List<Keyframe>(value ?? new Keyframe[0]);
                m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) =>
            new AnimationCurve(new Keyframe(timeStart, value, 0f, 0f), new Keyframe(timeEnd, value, 0f, 0f));

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        /// <summary>Adds a key with smooth tangents; returns its index, or -1 when a key already sits at that time.</summary>
        public int AddKey(float time, float value)
        {
            int index = AddKey(new Keyframe(time, value));
            if (index >= 0)
            {
                float slope = SmoothSlope(index);
                Keyframe key = m_Keys[index];
                key.inTangent = slope;
                key.outTangent = slope;
                m_Keys[index] = key;
            }
            return index;
        }

        public int AddKey(Keyframe key)
        {
            int index = 0;
            while (index < m_Keys.Count && m_Keys[index].time < key.time) index++;
            if (index < m_Keys.Count && m_Keys[index].time == key.time) return -1;
            m_Keys.Insert(index, key);
            return index;
        }

        // The slope through a key's neighbours: the mean of the slopes on either side, or the one slope at an end.
        private float SmoothSlope(int index)
        {
            Keyframe key = m_Keys[index];
            bool hasPrev = index > 0, hasNext = index < m_Keys.Count - 1;
            float prevSlope = hasPrev ? (key.value - m_Keys[index - 1].value) / (key.time - m_Keys[index - 1].time) : 0f;
            float nextSlope = hasNext ? (m_Keys[index + 1].value - key.value) / (m_Keys[index + 1].time - key.time) : 0f;
            if (hasPrev && hasNext) return (prevSlope + nextSlope) * 0.5f;
            if (hasPrev) return prevSlope;
            return nextSlope;
        }

        public float Evaluate(float time)
        {
            int count = m_Keys.Count;
            if (count == 0) return 0f;
            // This stub has no preWrapMode or postWrapMode. Times before the first key or after
            // the last always give that key's value, whatever Unity's wrap modes would do.
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            if (time >= m_Keys[count - 1].time) return m_Keys[count - 1].value;

            int i = 0;
            while (m_Keys[i + 1].time <= time) i++;
            Keyframe k0 = m_Keys[i];
            Keyframe k1 = m_Keys[i + 1];

            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;

            float dt = k1.time - k0.time;
            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }
    }
}
