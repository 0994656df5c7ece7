using Lorsalio;
using System;
using UnityEngine;

// behaviour used to cycle between two or more tutorial message canvases for A/B testing
namespace SonicDash.FTUE
{
	public class FTUETutorialMessageCycler : MonoBehaviour
	{
		public const string rewind_tutorial_message = "RewindTutorialMessage";

        public static FTUETutorialMessageCycler LastActive = null;

        [SerializeField]
		private GameObject[]		m_mesageElements;		// elements to toggle between to cycle

		private Int32				m_index;				// which is the next index to activate 

		protected void Awake()
		{
			HLEventDispatch.RegisterInterest(rewind_tutorial_message, this);
		}

		protected void OnDestroy()
		{
			HLEventDispatch.UnregisterAllInterests(this);
		}

		protected void OnDisable()
		{
			// Disactivate the current message and advance index
			if (m_mesageElements != null && m_mesageElements.Length > 0)
			{
				m_mesageElements[m_index].SetActive(false);
				m_index++;

				if (m_index >= m_mesageElements.Length)
					m_index = 0;
				
				// Activate the new index
				m_mesageElements[m_index].SetActive(true);

				LastActive = this;
			}
		}

		private void Event_RewindTutorialMessage()
		{
			// If this was the last one disabled, rewind the index
			if (LastActive != null && LastActive.Equals(this))
			{
				if (m_mesageElements != null && m_mesageElements.Length > 0)
				{
					m_mesageElements[m_index].SetActive(false);
					m_index--;

					if (m_index < 0)
						m_index = m_mesageElements.Length - 1;

					// Activate the new index
					m_mesageElements[m_index].SetActive(true);

					LastActive = null;
				}
			}
		}

	}
}
