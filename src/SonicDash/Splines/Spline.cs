/*
 * A spline made of the Knot components on this object's children, in order. Each pair of
 * neighbouring knots forms one cubic Bezier segment, using the knots' world tangents.
 */
using SonicDash.Splines.Type;
using UnityEngine;

namespace SonicDash.Splines
{
    public class Spline : MonoBehaviour
    {
        /// <summary>
        /// t runs from 0 at the first knot to 1 at the last, each segment taking an equal share.
        /// </summary>
        public Vector3 PointOnSpline(float t)
        {
            Knot[] knots = GetComponentsInChildren<Knot>();
            if (knots.Length < 2)
            {
                return knots.Length == 1 ? knots[0].GetPosition() : transform.position;
            }
            float scaled = Mathf.Clamp01(t) * (knots.Length - 1);
            int segment = Mathf.Min((int)scaled, knots.Length - 2);
            Bezier.BezierControls controls = new Bezier.BezierControls
            {
                controlPt0 = knots[segment].GetPosition(),
                controlPt1 = knots[segment].GetPosition() + knots[segment].GetTangentNext(),
                controlPt2 = knots[segment + 1].GetPosition() + knots[segment + 1].GetTangentPrev(),
                controlPt3 = knots[segment + 1].GetPosition()
            };
            return Bezier.PointAlongBezier(scaled - segment, ref controls);
        }
    }
}
