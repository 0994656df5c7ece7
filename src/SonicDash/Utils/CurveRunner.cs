/*
 * Plays an AnimationCurve over time: Update moves the time on by the frame's delta times the
 * speed, Evaluate reads the curve there, and Finished tells when the curve's last key is reached.
 */
using UnityEngine;

namespace SonicDash.Utils
{
    public class CurveRunner
    {
        private AnimationCurve m_curve;
        private float m_time;
        private float m_speed;

        public CurveRunner(AnimationCurve curve, float startTime = 0.0f, float speed = 1.0f)
        {
            m_curve = curve;
            m_speed = speed;
            Reset(startTime);
        }

        public bool Finished
        {
            get { return m_time >= Duration; }
        }

        private float Duration
        {
            get { return (m_curve == null || m_curve.length == 0) ? 0.0f : m_curve.keys[m_curve.length - 1].time; }
        }

        public void Reset(float startTime = 0.0f)
        {
            m_time = startTime;
        }

        public void Update()
        {
            m_time = Mathf.Min(m_time + Time.deltaTime * m_speed, Duration);
        }

        public float Evaluate()
        {
            return m_curve == null ? 0.0f : m_curve.Evaluate(m_time);
        }
    }
}
