/*
 * Defines the abstract spline that track code can use without knowing the concrete spline type;
 * subclasses supply knot data, lengths, nearest and adjacent point searches, and Bezier controls
 * per segment. GetTransform turns a SplinePosition into a world position and facing by evaluating
 * the Bezier segment from a knot to the next one, blending the two knots' up vectors, and adding
 * the offset rotated by the spline's transform.
 */
#define CROSSPLATFORM_DEBUG

using System;
using UnityEngine;
using SonicDash.Splines;
using SonicDash.SplineTransformations;

namespace SonicDash.Splines
{
    // Non-generic interface for splines to make writing single-track code easier.
    public abstract class BaseSpline : MonoBehaviour
    {
        public abstract int KnotCount
        {
            get;
        }

        public abstract float TotalLength
        {
            get;
        }

        /// <summary>
        /// Result of a spline lookup: m_knotIndex and m_knotIndex + 1 bound the segment, m_t is the
        /// Bezier parameter, and m_segmentRatio drives the up-vector blend in GetTransform.
        /// </summary>
        public struct SplinePosition
        {
            public bool m_valid;
            public Vector3 m_position;
            public Vector3 m_offset;
            public BaseSpline m_spline;
            public int m_knotIndex;
            public float m_t;
            public float m_segmentRatio;
            public float m_splineDistance;
            public float m_splineRatio;
        }

        public static void GetTransform(ref Vector3 position, ref Quaternion rotation, SplinePosition splinePosition, Boolean reverse)
        {
            BaseSpline spline = splinePosition.m_spline;
            // Both this call and the up blend below read knot m_knotIndex + 1, so the position
            // must lie on a segment that has a following knot.
            Type.Bezier.BezierControls theControls = spline.GetBezierControlsForKnots(splinePosition.m_knotIndex, splinePosition.m_knotIndex + 1);

            Vector3 tanVct = Vector3.zero;
            Type.Bezier.PointAndTangentAlongBezier(ref position, ref tanVct, splinePosition.m_t, theControls);

            // Up is a linear blend of the segment's two knot ups; at m_segmentRatio 0.5 it is
            // their plain average.
            Vector3 up = Vector3.Lerp(spline.GetKnotTransform(splinePosition.m_knotIndex).Up, spline.GetKnotTransform(splinePosition.m_knotIndex + 1).Up, splinePosition.m_segmentRatio);

            // The offset is rotated by the spline's rotation and added after the curve is
            // evaluated, so it moves the position without changing the tangent.
            position += spline.transform.rotation * splinePosition.m_offset;

            // Reversing flips only the forward direction and keeps the same up, so travel the
            // other way keeps the same roll.
            if(reverse)
            {
                rotation = Quaternion.LookRotation(-tanVct, up);
            }
            else
            {
                rotation = Quaternion.LookRotation(tanVct, up);
            }
        }

        public abstract LightweightTransform GetTailKnot();

        public abstract LightweightTransform GetKnotTransform(int index);

        public abstract KnotTrackType.Type GetKnotType(int index);

        public abstract SplinePosition FindNearestPointOnSpline(Vector3 position);

        public abstract float PointAndTangentAlongSpline(ref Vector3 point, ref Vector3 tangent, int knot, float t);

        public abstract SplinePosition FindAdjacentPointOnSpline(Vector3 position, Vector3 forward);

        public abstract float FindRatio(int knot, float t);

        public abstract Type.Bezier.BezierControls GetBezierControlsForKnots(int knot0Index, int knot1Index);

        public abstract float GetKnotLUTValue(int knotIndex, int lutIndex);

        public abstract float GetKnotLength(int knotIndex);

        public abstract void RecalulatePositions();
    }
}
