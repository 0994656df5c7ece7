/*
 * A static list of slots, each moving one object along a spline over time. A slot's AnimationCurve
 * maps elapsed seconds to the spline parameter passed to PointOnSpline. A single Pool component,
 * created on first use, advances every occupied slot in its Update. A slot counts as free whenever
 * its object is null. A slot is freed when its traversal ends, after the object is sent the
 * SplinePoolTraversalFinished message, and free slots are reused by later Add calls.
 */
using System.Collections.Generic;
using UnityEngine;
namespace SonicDash.Splines
{
	public class Pool : MonoBehaviour
	{
		private class Pair
		{
			public GameObject m_object;
			public Spline m_spline;
			public AnimationCurve m_curve;
			public float m_time;
			public float m_endTime;
		}
		private static List<Pool.Pair> s_splinePool;
		private static Pool s_poolObject = null;
		/// <summary>
		/// Runs when AddComponent creates the component: it records the instance and fills the list
		/// with 10 empty slots.
		/// </summary>
		private Pool()
		{
			Pool.s_poolObject = this;
			Pool.s_splinePool = new List<Pool.Pair>(10);
			for (int i = 0; i < Pool.s_splinePool.Capacity; i++)
			{
				Pool.s_splinePool.Add(new Pool.Pair());
			}
		}
		/// <summary>
		/// The curve needs at least one key, because the end time is read from its last key.
		/// </summary>
		public static void Add(GameObject poolObject, Spline spline, AnimationCurve curve)
		{
			if (Pool.s_splinePool == null || Pool.s_poolObject == null)
			{
				Pool.InitialisePool();
			}
			Pool.Pair pair = Pool.FindFreePair();
			pair.m_object = poolObject;
			pair.m_spline = spline;
			pair.m_curve = curve;
			pair.m_time = 0f;
			pair.m_endTime = pair.m_curve[pair.m_curve.length - 1].time;
		}
		public static void Remove(GameObject poolObject)
		{
			if (Pool.s_splinePool == null)
			{
				Pool.InitialisePool();
			}
			// Frees only the first slot holding this object.
			Pool.Pair pair = Pool.s_splinePool.Find((Pool.Pair x) => x.m_object == poolObject);
			if (pair != null)
			{
				pair.m_object = null;
			}
		}
		private static void InitialisePool()
		{
			// The new component's constructor fills the static list, so the list exists as soon as
			// AddComponent returns.
			GameObject gameObject = new GameObject("Spline Pool");
			gameObject.AddComponent<Pool>();
		}
		private static void UpdatePair(Pool.Pair pair)
		{
			// The object is placed even on the frame its traversal ends, so it finishes at the
			// curve's final value.
			pair.m_time += Time.deltaTime;
			float t = pair.m_curve.Evaluate(pair.m_time);
			Vector3 position = pair.m_spline.PointOnSpline(t);
			pair.m_object.transform.position = position;
			if (pair.m_time >= pair.m_endTime)
			{
				pair.m_object.SendMessage("SplinePoolTraversalFinished");
				pair.m_object = null;
			}
		}
		private static Pool.Pair FindFreePair()
		{
			for (int i = 0; i < Pool.s_splinePool.Count; i++)
			{
				if (Pool.s_splinePool[i].m_object == null)
				{
					return Pool.s_splinePool[i];
				}
			}
			// When every slot is busy, the list grows by one slot.
			Pool.s_splinePool.Add(new Pool.Pair());
			return Pool.s_splinePool[Pool.s_splinePool.Count - 1];
		}
		private void Update()
		{
			for (int i = 0; i < Pool.s_splinePool.Count; i++)
			{
				if (Pool.s_splinePool[i].m_object != null)
				{
					Pool.UpdatePair(Pool.s_splinePool[i]);
				}
			}
		}
	}
}
