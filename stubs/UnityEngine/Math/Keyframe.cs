/*
 * Engine stand-in: one key of an AnimationCurve.
 */
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        private float m_time;
        private float m_value;
        private float m_inTangent;
        private float m_outTangent;

        public Keyframe(float time, float value)
            : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_time = time;
            m_value = value;
            m_inTangent = inTangent;
            m_outTangent = outTangent;
        }

        /// <summary>
        /// Time, value and both tangents are read-only in this stub, whereas Unity's Keyframe lets
        /// each of them be set.
        /// </summary>
        public float time
        {
            get { return m_time; }
        }

        public float value
        {
            get { return m_value; }
        }

        public float inTangent
        {
            get { return m_inTangent; }
        }

        public float outTangent
        {
            get { return m_outTangent; }
        }
    }
}
