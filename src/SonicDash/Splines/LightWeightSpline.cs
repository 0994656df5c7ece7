/*
 * A baked spline that keeps, per knot, a stored local matrix, track type, length, handle points
 * and a parameter table, without needing Knot components at run time. RecalulatePositions combines
 * those matrices with this object's transform into world transforms and tangents, which every
 * query then reads. Each pair of consecutive knots forms one cubic Bezier segment. The
 * nearest-point and plane-crossing queries walk the segments in order, and FindRatio maps a
 * segment's Bezier parameter back to a 0..1 ratio through the table.
 */
using SonicDash.Splines.Type;
using SonicDash.Utils;
using System;
using UnityEngine;
namespace SonicDash.Splines
{
	[ExecuteInEditMode]
	public class LightWeightSpline : BaseSpline
	{
		/// <summary>
		/// Only the SerializeField members are saved. Transform and the two tangents are
		/// auto-properties that Unity does not serialize, so they stay unset until
		/// RecalulatePositions fills them.
		/// </summary>
		[Serializable]
		public class LightWeightKnot
		{
			public LightweightTransform Transform
			{
				get;
				set;
			}
			public Vector3 TangentNext
			{
				get;
				set;
			}
			public Vector3 TangentPrev
			{
				get;
				set;
			}
			[SerializeField]
			private Matrix4x4 m_localtransform;
			[SerializeField]
			private KnotTrackType.Type m_type;
			[SerializeField]
			private float m_length;
			[SerializeField]
			private Vector3 m_controlPointNext;
			[SerializeField]
			private Vector3 m_controlPointPrev;
			[SerializeField]
			private float[] m_tLut;
			public Matrix4x4 LocalTransform
			{
				get
				{
					return this.m_localtransform;
				}
			}
			public KnotTrackType.Type Type
			{
				get
				{
					return this.m_type;
				}
			}
			public float Length
			{
				get
				{
					return this.m_length;
				}
			}
			public Vector3 ControlPointPrev
			{
				get
				{
					return this.m_controlPointPrev;
				}
			}
			public Vector3 ControlPointNext
			{
				get
				{
					return this.m_controlPointNext;
				}
			}
			public float[] TLUT
			{
				get
				{
					return this.m_tLut;
				}
			}
			/// <summary>
			/// The lut array is kept by reference, not copied.
			/// </summary>
			public void Initialise(Matrix4x4 localTransform, KnotTrackType.Type knotType, float length, Vector3 controlPointPrev, Vector3 controlPointNext, float[] lut)
			{
				this.m_localtransform = localTransform;
				this.m_type = knotType;
				this.m_length = length;
				this.m_tLut = lut;
				this.m_controlPointNext = controlPointNext;
				this.m_controlPointPrev = controlPointPrev;
			}
			/// <summary>
			/// Clamps like Knot.GetLUTValue: a missing table or a negative index gives 0, and an
			/// index past the end gives 1.
			/// </summary>
			public float GetLUTValue(int index)
			{
				if (this.m_tLut == null)
				{
					return 0f;
				}
				if (index >= this.m_tLut.Length)
				{
					return 1f;
				}
				if (index < 0)
				{
					return 0f;
				}
				return this.m_tLut[index];
			}
		}
		[SerializeField]
		private LightWeightSpline.LightWeightKnot[] m_knots;
		[SerializeField]
		private float m_totalLength;
		public override int KnotCount
		{
			get
			{
				return this.m_knots.Length;
			}
		}
		public LightWeightSpline.LightWeightKnot[] Knots
		{
			get
			{
				return this.m_knots;
			}
		}
		public override float TotalLength
		{
			get
			{
				return this.m_totalLength;
			}
		}
		public override LightweightTransform GetKnotTransform(int index)
		{
			return this.m_knots[index].Transform;
		}
		public override KnotTrackType.Type GetKnotType(int index)
		{
			return this.m_knots[index].Type;
		}
		/// <summary>
		/// Indexes TLUT directly with no clamping, so the table must exist and lutIndex must be in
		/// range. LightWeightKnot.GetLUTValue is the clamping form.
		/// </summary>
		public override float GetKnotLUTValue(int knotIndex, int lutIndex)
		{
			return this.m_knots[knotIndex].TLUT[lutIndex];
		}
		public override float GetKnotLength(int knotIndex)
		{
			return this.m_knots[knotIndex].Length;
		}
		/// <summary>
		/// Entry n of the table is the Bezier parameter at ratio n/128 of the segment. This runs a
		/// binary search for the entry interval holding t and returns its ratio, in steps of 1/128
		/// with no interpolation. Example: if t lies between entries 96 and 97, the first pass
		/// checks 64, finds it below t and moves to 96, and the second pass returns 0.75. If no
		/// interval matches, it returns 1.
		/// </summary>
		public override float FindRatio(int knot, float t)
		{
			if (this.Knots[knot].GetLUTValue(0) <= t && this.Knots[knot].GetLUTValue(1) > t)
			{
				return 0f;
			}
			int lutIndex = 64;
			int step = lutIndex;
			while (step > 0)
			{
				step /= 2;
				if (this.Knots[knot].GetLUTValue(lutIndex) <= t && this.Knots[knot].GetLUTValue(lutIndex + 1) > t)
				{
					return lutIndex / 128f;
				}
				if (this.Knots[knot].GetLUTValue(lutIndex) < t)
				{
					lutIndex += step;
				}
				else
				{
					lutIndex -= step;
				}
			}
			return 1f;
		}
		public override LightweightTransform GetTailKnot()
		{
			return this.m_knots[this.m_knots.Length - 1].Transform;
		}
		/// <summary>
		/// Finds where the plane through position, with normal forward, crosses the spline. A knot
		/// within 0.01 of the plane is returned as it stands. A segment whose end knots lie on
		/// opposite sides is refined by bisection. With no crossing, a default result with m_valid
		/// false is returned.
		/// </summary>
		public override BaseSpline.SplinePosition FindAdjacentPointOnSpline(Vector3 position, Vector3 forward)
		{
			for (int i = 0; i < this.KnotCount - 1; i++)
			{
				Vector3 startToPlane = position - this.m_knots[i].Transform.Location;
				Vector3 endToPlane = position - this.m_knots[i + 1].Transform.Location;
				float startDistance = Vector3.Dot(startToPlane, forward);
				if (Mathf.Abs(startDistance) <= 0.01f)
				{
					return new BaseSpline.SplinePosition
					{
						m_valid = true,
						m_position = this.m_knots[i].Transform.Location,
						m_spline = this,
						m_knotIndex = i,
						m_t = 0f
					};
				}
				float endDistance = Vector3.Dot(endToPlane, forward);
				if (Mathf.Abs(endDistance) <= 0.01f)
				{
					return new BaseSpline.SplinePosition
					{
						m_valid = true,
						m_position = this.m_knots[i + 1].Transform.Location,
						m_spline = this,
						m_knotIndex = i + 1,
						m_t = 0f
					};
				}
				// True only when exactly one of the two signed distances is negative, meaning the
				// plane passes between the two knots.
				if ((startDistance < 0f || endDistance < 0f) && (startDistance >= 0f || endDistance >= 0f))
				{
					Bezier.BezierControls bezierControlsForKnots = this.GetBezierControlsForKnots(i, i + 1);
					float t = this.FindAdjacentPointOnSegment(forward, position, bezierControlsForKnots);
					Vector3 crossingPoint = Bezier.PointAlongBezier(t, ref bezierControlsForKnots);
					return new BaseSpline.SplinePosition
					{
						m_valid = true,
						m_position = crossingPoint,
						m_spline = this,
						m_knotIndex = i,
						m_t = t,
						m_splineDistance = (position - this.m_knots[i + 1].Transform.Location).magnitude
					};
				}
			}
			return default(BaseSpline.SplinePosition);
		}
		/// <summary>
		/// Bisection on the segment parameter. The step starts at 0.5, so the first pass tests t =
		/// 0, 0.5 and 1. A positive dot means the plane lies further along the curve, so t moves
		/// forward by half the step. Example: 0.5 goes to 0.75, then 0.75 plus or minus 0.125. The
		/// step halves each pass until it falls below 1e-7. The search assumes the signed distance
		/// to the plane changes in one direction across the segment.
		/// </summary>
		private float FindAdjacentPointOnSegment(Vector3 forward, Vector3 pointOnPlane, Bezier.BezierControls curveControls)
		{
			float t = 0.5f;
			float step = 0.5f;
			while (step > 1E-07f)
			{
				Vector3 point = Bezier.PointAlongBezier(t, ref curveControls);
				Vector3 pointBefore = Bezier.PointAlongBezier(t - step, ref curveControls);
				Vector3 pointAfter = Bezier.PointAlongBezier(t + step, ref curveControls);
				Vector3 toPlane = pointOnPlane - point;
				Vector3 toPlaneBefore = pointOnPlane - pointBefore;
				Vector3 toPlaneAfter = pointOnPlane - pointAfter;
				float distance = Vector3.Dot(toPlane, forward);
				if (Mathf.Abs(distance) <= 0.01f)
				{
					return t;
				}
				float distanceBefore = Vector3.Dot(toPlaneBefore, forward);
				if (Mathf.Abs(distanceBefore) <= 0.01f)
				{
					return t - step;
				}
				float distanceAfter = Vector3.Dot(toPlaneAfter, forward);
				if (Mathf.Abs(distanceAfter) <= 0.01f)
				{
					return t + step;
				}
				if (distance > 0f)
				{
					t += step * 0.5f;
				}
				else
				{
					t -= step * 0.5f;
				}
				step *= 0.5f;
			}
			return t;
		}
		/// <summary>
		/// Takes the best parameter on each segment from Bezier.FindNearestPointOnSpline and keeps
		/// the point with the smallest squared distance. With fewer than two knots the loop never
		/// runs, and the result is still marked valid, at the origin with knot index -1.
		/// </summary>
		public override BaseSpline.SplinePosition FindNearestPointOnSpline(Vector3 position)
		{
			float bestSqrDistance = 3.40282347E+38f;
			Vector3 nearestPoint = Vector3.zero;
			int knotIndex = -1;
			float t = 0f;
			for (int i = 0; i < this.KnotCount - 1; i++)
			{
				Bezier.BezierControls bezierControlsForKnots = this.GetBezierControlsForKnots(i, i + 1);
				float candidateT = Bezier.FindNearestPointOnSpline(position, bezierControlsForKnots);
				Vector3 candidatePoint = Bezier.PointAlongBezier(candidateT, ref bezierControlsForKnots);
				if ((candidatePoint - position).sqrMagnitude < bestSqrDistance)
				{
					nearestPoint = candidatePoint;
					bestSqrDistance = (candidatePoint - position).sqrMagnitude;
					knotIndex = i;
					t = candidateT;
				}
			}
			return new BaseSpline.SplinePosition
			{
				m_valid = true,
				m_position = nearestPoint,
				m_offset = Vector3.zero,
				m_spline = this,
				m_knotIndex = knotIndex,
				m_t = t
			};
		}
		/// <summary>
		/// Cubic Bezier controls: start knot, start plus its next tangent, end plus its previous
		/// tangent, end knot. These come from the runtime transforms, so RecalulatePositions must
		/// run first.
		/// </summary>
		public override Bezier.BezierControls GetBezierControlsForKnots(int knot0, int knot1)
		{
			return new Bezier.BezierControls
			{
				controlPt0 = this.m_knots[knot0].Transform.Location,
				controlPt1 = this.m_knots[knot0].Transform.Location + this.m_knots[knot0].TangentNext,
				controlPt2 = this.m_knots[knot1].Transform.Location + this.m_knots[knot1].TangentPrev,
				controlPt3 = this.m_knots[knot1].Transform.Location
			};
		}
		public override float PointAndTangentAlongSpline(ref Vector3 point, ref Vector3 tangent, int knot, float t)
		{
			Bezier.BezierControls curveControls = this.GetBezierControlsForKnots(knot, knot + 1);
			return Bezier.PointAndTangentAlongBezier(ref point, ref tangent, t, curveControls);
		}
		/// <summary>
		/// Scales t by 128 into a table index and a fraction, then lerps between the two
		/// neighbouring entries to get the Bezier parameter. Example: t = 0.3 gives 38.4, so
		/// entries 38 and 39 are blended at 0.4. Reads past the end clamp to 1.
		/// </summary>
		private Vector3 PointOnSegmentUsingLinearTime(LightWeightSpline.LightWeightKnot segmentStartKnot, Bezier.BezierControls curveControls, float t)
		{
			float lutPosition = t * 128f;
			int lutIndex = (int)lutPosition;
			float bezierT = 0f;
			float blend = lutPosition - lutIndex;
			bezierT = Mathf.Lerp(segmentStartKnot.GetLUTValue(lutIndex), segmentStartKnot.GetLUTValue(lutIndex + 1), blend);
			return Bezier.PointAlongBezier(bezierT, ref curveControls);
		}
		/// <summary>
		/// The results are cached, so this must run again after this object's transform changes for
		/// queries to follow it.
		/// </summary>
		public override void RecalulatePositions()
		{
			for (int i = 0; i < this.m_knots.Length; i++)
			{
				Matrix4x4 localToWorldMatrix = this.m_knots[i].LocalTransform;
				Matrix4x4 matrix = base.transform.localToWorldMatrix * localToWorldMatrix;
				Vector3 location = Vector3Extensions.ExtractTranslationFromMatrix(ref matrix);
				Quaternion rotation = QuaternionExtensions.ExtractRotationFromMatrix(ref matrix);
				this.m_knots[i].Transform = new LightweightTransform(location, rotation);
				// The handle is taken through the full matrix, scale included, and then made
				// relative to the knot, which gives a world-space tangent vector.
				this.m_knots[i].TangentNext = matrix.MultiplyPoint3x4(this.m_knots[i].ControlPointNext) - location;
				this.m_knots[i].TangentPrev = matrix.MultiplyPoint3x4(this.m_knots[i].ControlPointPrev) - location;
			}
		}
	}
}
