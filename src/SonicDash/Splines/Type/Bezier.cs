/*
 * Cubic Bezier maths for the splines: a point, a point with its tangent, and the parameter of the
 * point nearest a position.
 */
using UnityEngine;

namespace SonicDash.Splines.Type
{
    public static class Bezier
    {
        private const int NearestSamples = 32;
        private const int NearestRefinements = 16;

        public struct BezierControls
        {
            public Vector3 controlPt0;
            public Vector3 controlPt1;
            public Vector3 controlPt2;
            public Vector3 controlPt3;
        }

        public static Vector3 PointAlongBezier(float t, ref BezierControls controls)
        {
            float u = 1.0f - t;
            return (u * u * u) * controls.controlPt0 + (3.0f * u * u * t) * controls.controlPt1 + (3.0f * u * t * t) * controls.controlPt2 + (t * t * t) * controls.controlPt3;
        }

        /// <summary>
        /// Sets the point and the tangent (the curve's derivative) at t, and returns the tangent's length.
        /// </summary>
        public static float PointAndTangentAlongBezier(ref Vector3 point, ref Vector3 tangent, float t, BezierControls controls)
        {
            float u = 1.0f - t;
            point = PointAlongBezier(t, ref controls);
            tangent = (3.0f * u * u) * (controls.controlPt1 - controls.controlPt0) + (6.0f * u * t) * (controls.controlPt2 - controls.controlPt1) + (3.0f * t * t) * (controls.controlPt3 - controls.controlPt2);
            return tangent.magnitude;
        }

        /// <summary>
        /// Samples the curve, then narrows the search around the nearest sample. Returns t in 0..1.
        /// </summary>
        public static float FindNearestPointOnSpline(Vector3 position, BezierControls controls)
        {
            float best = 0.0f;
            float bestDistance = float.MaxValue;
            for (int i = 0; i <= NearestSamples; i++)
            {
                float t = (float)i / NearestSamples;
                float distance = (PointAlongBezier(t, ref controls) - position).sqrMagnitude;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = t;
                }
            }
            float step = 1.0f / NearestSamples;
            for (int i = 0; i < NearestRefinements; i++)
            {
                step *= 0.5f;
                foreach (float t in new float[] { Mathf.Clamp01(best - step), Mathf.Clamp01(best + step) })
                {
                    float distance = (PointAlongBezier(t, ref controls) - position).sqrMagnitude;
                    if (distance < bestDistance)
                    {
                        bestDistance = distance;
                        best = t;
                    }
                }
            }
            return best;
        }
    }
}
