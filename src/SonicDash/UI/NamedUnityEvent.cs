/*
 * Serializable pair of a string name and a UnityEvent.
 */
namespace SonicDash.UI
{
	using UnityEngine;
	using UnityEngine.Events;

	[System.Serializable]
	public class NamedUnityEvent
	{
		public	string		m_eventName;
		public	UnityEvent	m_event;
	}
}
