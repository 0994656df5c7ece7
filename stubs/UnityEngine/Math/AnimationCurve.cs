/*
 * Engine stand-in: a curve through keyframes, cubic between keys and flat outside them.
 */
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        private Keyframe[] m_keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public AnimationCurve()
            : this(new Keyframe[0])
        {
        }

        // Reads and writes copies, kept sorted by time.
        public Keyframe[] keys
        {
            get
            {
                return (Keyframe[])m_keys.Clone();
            }
            set
            {
                m_keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(m_keys, (k0, k1) => k0.time.CompareTo(k1.time));
            }
        }

        public int length
        {
            get { return m_keys.Length; }
        }

        public Keyframe this[int index]
        {
            get { return m_keys[index]; }
        }

        // Cubic Hermite between neighbouring keys using their tangents; held flat outside the keys.
        public float Evaluate(float time)
        {
            int count = m_keys.Length;
            if (count == 0)
            {
                return 0f;
            }
            if (time <= m_keys[0].time)
            {
                return m_keys[0].value;
            }
            if (time >= m_keys[count - 1].time)
            {
                return m_keys[count - 1].value;
            }
            int i = 0;
            while (time >= m_keys[i + 1].time)
            {
                i++;
            }
            Keyframe k0 = m_keys[i];
            Keyframe k1 = m_keys[i + 1];
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }
            float dt = k1.time - k0.time;
            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * k0.outTangent * dt + h01 * k1.value + h11 * k1.inTangent * dt;
        }
    }
}
