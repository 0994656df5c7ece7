/*
 * A placeable that records the object and TrackSection it was spawned from. It also holds a
 * FixedUp flag stored as one bit in a flags field.
 */
using System;

using UnityEngine;

namespace SonicDash.Track
{
	public class TrackObject : TrackPlaceable
	{
		public GameObject Source { get; private set; }
		public TrackSection Section { get; private set; }

		/// <summary>
		/// Clears FixedUp on each spawn, so the flag from an earlier spawn does not carry over.
		/// </summary>
		public void OnSpawned(GameObject source, TrackSection section)
		{
			Source = source;
			FixedUp = false;
			Section = section;
		}

		[Flags]
		private enum Flags
		{
			FixedUp = 1 << 0,
		}

		private Flags m_flags = 0;

		public bool FixedUp
		{
			get { return (m_flags & Flags.FixedUp) != 0; }
			set
			{
				if (value)
					m_flags |= Flags.FixedUp;
				else
					m_flags &= ~Flags.FixedUp;
			}
		}
	}
}
