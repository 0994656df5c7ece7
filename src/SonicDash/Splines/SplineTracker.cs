/*
 * A point travelling along a baked spline, kept as a distance from the spline's first knot. It turns
 * that distance into a knot segment and Bezier parameter through the knots' lengths and tables, can
 * be placed from a nearest-point result, and moves on at a speed per second, crossing onto the next
 * spline when it runs off the end.
 */
using UnityEngine;

namespace SonicDash.Splines
{
    public class SplineTracker
    {
        private BaseSpline m_spline;
        private float m_distance;

        public BaseSpline Spline { get { return m_spline; } }
        public float Distance { get { return m_distance; } }

        public float SplineRatio
        {
            get { return (m_spline == null || m_spline.TotalLength <= 0.0f) ? 0.0f : m_distance / m_spline.TotalLength; }
        }

        public void SetSpline(BaseSpline spline, float distance)
        {
            m_spline = spline;
            m_distance = distance;
        }

        public void SetSplineRatio(BaseSpline spline, float ratio)
        {
            SetSpline(spline, Mathf.Clamp01(ratio) * spline.TotalLength);
        }

        public void SetPosition(BaseSpline.SplinePosition position)
        {
            m_spline = position.m_spline;
            m_distance = 0.0f;
            for (int knot = 0; knot < position.m_knotIndex; ++knot)
            {
                m_distance += m_spline.GetKnotLength(knot);
            }
            if (position.m_knotIndex >= 0)
            {
                m_distance += m_spline.FindRatio(position.m_knotIndex, position.m_t) * m_spline.GetKnotLength(position.m_knotIndex);
            }
        }

        // Moves speed * deltaTime along; true when the end was reached (then carrying on along nextSpline, if any).
        public bool AdvanceAlongSpline(float speed, BaseSpline nextSpline)
        {
            m_distance += speed * Time.deltaTime;
            if (m_distance < m_spline.TotalLength)
            {
                return false;
            }
            if (nextSpline != null)
            {
                m_distance = Mathf.Min(m_distance - m_spline.TotalLength, nextSpline.TotalLength);
                m_spline = nextSpline;
            }
            else
            {
                m_distance = m_spline.TotalLength;
            }
            return true;
        }

        public void GetTransform(ref Vector3 position, ref Quaternion rotation)
        {
            BaseSpline.SplinePosition splinePosition = new BaseSpline.SplinePosition();
            splinePosition.m_spline = m_spline;
            float remaining = m_distance;
            int knot = 0;
            while (knot < m_spline.KnotCount - 2 && remaining > m_spline.GetKnotLength(knot))
            {
                remaining -= m_spline.GetKnotLength(knot);
                knot++;
            }
            float length = m_spline.GetKnotLength(knot);
            float ratio = length > 0.0f ? Mathf.Clamp01(remaining / length) : 0.0f;
            float scaled = ratio * Knot.numDiv;
            int lut = Mathf.Min((int)scaled, Knot.numDiv - 1);
            splinePosition.m_knotIndex = knot;
            splinePosition.m_segmentRatio = ratio;
            splinePosition.m_t = Mathf.Lerp(m_spline.GetKnotLUTValue(knot, lut), m_spline.GetKnotLUTValue(knot, lut + 1), scaled - lut);
            BaseSpline.GetTransform(ref position, ref rotation, splinePosition, false);
        }
    }
}
