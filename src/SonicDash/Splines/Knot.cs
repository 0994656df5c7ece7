/*
 * Knot is a curve point held as a Unity component: its own transform gives its position, and its
 * two handle points are stored in the knot's local space and turned into world points on demand.
 * Tangents are the world vectors from the knot to each handle. The owning spline is whatever
 * Spline component sits on the knot's parent object. The serialized parameter table is read
 * through GetLUTValue, which clamps out-of-range reads to the ends of the 0..1 range.
 */
using System;
using UnityEngine;
namespace SonicDash.Splines
{
	[Serializable]
	public class Knot : MonoBehaviour
	{
		/// <summary>
		/// The same count of 128 is used in LightWeightSpline as the divisor that turns a table
		/// index into a 0..1 ratio.
		/// </summary>
		public const int numDiv = 128;
		[SerializeField]
		private Vector3 m_controlPointNext;
		[SerializeField]
		private Vector3 m_controlPointPrev;
		[SerializeField]
		private float[] m_tLUT;
		[SerializeField]
		private float m_length;
		[SerializeField]
		private Vector3 m_lengthCalculationPosition;
		[SerializeField]
		private Quaternion m_lengthCalculationRotation;
		[SerializeField]
		private bool m_mirrorControlPointOrientation = true;
		[SerializeField]
		private bool m_mirrorControlPointLength = true;
		[SerializeField]
		private bool m_lengthCalculationDirty = true;
		private Vector3 m_debugTriangleHitA;
		private Vector3 m_debugTriangleHitB;
		private Vector3 m_debugTriangleHitC;
		private bool m_debugTriangleHit;
		/// <summary>
		/// A new knot starts with its handles one unit ahead of and behind it along local forward.
		/// </summary>
		public Knot()
		{
			this.ResetControlPoints();
		}
		public void ResetControlPoints()
		{
			this.m_controlPointNext = Vector3.forward;
			this.m_controlPointPrev = -Vector3.forward;
		}
		public Spline Spline
		{
			get
			{
				// Yields null for a knot with no parent, so callers must handle a detached knot.
				if (base.transform.parent != null)
				{
					return base.transform.parent.GetComponent<Spline>();
				}
				return null;
			}
		}
		public Vector3 ControlPointNext
		{
			get
			{
				return this.m_controlPointNext;
			}
			set
			{
				this.m_controlPointNext = value;
			}
		}
		public Vector3 ControlPointNextWorld
		{
			get
			{
				// TransformPoint applies the knot's position, rotation and scale, so the handle
				// moves with the knot.
				return base.transform.TransformPoint(this.ControlPointNext);
			}
			set
			{
				this.ControlPointNext = base.transform.InverseTransformPoint(value);
			}
		}
		public Vector3 ControlPointPrev
		{
			get
			{
				return this.m_controlPointPrev;
			}
			set
			{
				this.m_controlPointPrev = value;
			}
		}
		public Vector3 ControlPointPrevWorld
		{
			get
			{
				return base.transform.TransformPoint(this.ControlPointPrev);
			}
			set
			{
				this.ControlPointPrev = base.transform.InverseTransformPoint(value);
			}
		}
		public float Length
		{
			get
			{
				return this.m_length;
			}
		}
		public int GetLUTLength()
		{
			return this.m_tLUT.Length;
		}
		/// <summary>
		/// Clamping makes out-of-range reads act as the curve ends: with a 129-entry table, index
		/// 200 gives 1 and index -3 gives 0, and a missing table gives 0.
		/// </summary>
		public float GetLUTValue(int index)
		{
			if (this.m_tLUT == null)
			{
				return 0f;
			}
			if (index >= this.m_tLUT.Length)
			{
				return 1f;
			}
			if (index < 0)
			{
				return 0f;
			}
			return this.m_tLUT[index];
		}
		/// <summary>
		/// World-space vector from the knot to its next handle, used as the Bezier tangent.
		/// </summary>
		public Vector3 GetTangentNext()
		{
			return this.ControlPointNextWorld - base.transform.position;
		}
		public Vector3 GetTangentPrev()
		{
			return this.ControlPointPrevWorld - base.transform.position;
		}
		public void Awake()
		{
			// Sampled once in Awake, so a later rotation of the knot does not change UpVector.
			this.UpVector = base.transform.up;
		}
		public Vector3 UpVector
		{
			get;
			private set;
		}
		public Vector3 GetPosition()
		{
			return base.transform.position;
		}
	}
}
