/*
 * A serializable pair of an event name and an integer priority.
 */
using UnityEngine;

namespace SonicDash.FTUE
{
	[System.Serializable]
	public struct FTUETelemetryEvent
	{
		public string name;
		public int priority;
	}
}
