using UnityEngine;
using System.Collections.Generic;
using SonicDash.Objects;

namespace SonicDash.Track
{
	/// <summary>
	/// Collection of segments grouped into sections for easier track generation
	/// </summary>
	public class TrackSection : MonoBehaviour
	{
		private List<TrackSegment>	m_segments;
		private List<TrackObject>	m_objects;
	

		/// <summary>
		/// Gets the segments
		/// </summary>
		public List<TrackSegment>	Segments
		{
			get { return m_segments; }
		}


		/// <summary>
		/// Gets the objects
		/// </summary>
		public List<TrackObject>	Objects
		{
			get { return m_objects; }
		}
	

		/// <summary>
		/// Create segments list
		/// </summary>
		public void OnSpawn()
		{
			if (m_segments == null)
			{
				m_segments = new List<TrackSegment>(20);
			}	
		}


		/// <summary>
		///  Clean the segments list
		/// </summary>
		public void OnDespawn()
		{
			if (m_segments != null)
			{
				m_segments.Clear();
			}

			if (m_objects != null)
			{
				for (int i = 0; i < m_objects.Count; ++i)
				{
					LightWeightRingStreak ringStreak = m_objects[i].GetComponent<LightWeightRingStreak>();

					if (ringStreak)
					{
						// Count the rings the player missed
						MonoSingleton<PlayerStats>.Instance.IncreaseStatBy(PlayerStats.GenericStat.RingsMissedAprox, ringStreak.GetNumOfActiveRings());

						LightWeightRingStreak.Despawn(ringStreak, TrackResourcesManager.ObjectPools);
					}

					// Pool all objects
					TrackResourcesManager.ObjectPools.Despawn(m_objects[i].gameObject);
				}
			
				m_objects.Clear();
			}
		}


		/// <summary>
		/// Callback from the DleyedMovement of segments
		/// </summary>
		public void OnSegmentsMoved()
		{
			// If there is no segments then do nothing
			if (m_segments.Count == 0)
			{
				return;
			}

			// Calculate the ring positions off the track
			LightWeightRingStreak.UpdateRingPositions(this);

		}


		/// <summary>
		/// Adds object to the managed collection
		/// </summary>
		/// <param name="trackObject">Track object to be added</param>
		/// <param name="takeOwnership">Specify whether we should change the transform's parent to that of the track section</param>
		public void AddObject(TrackObject trackObject, bool takeOwnership)
		{
			if (m_objects == null)
			{
				m_objects = new List<TrackObject>(10);
			}

			if (m_objects.Contains(trackObject) == false)
			{
				m_objects.Add(trackObject);
			}

			if (takeOwnership)
			{
				trackObject.transform.parent = transform;
			}
		}
	}

}
