/*
 * Hides its object in Awake and records whether the object started active. A later activation
 * shows the object again only if it was active when last hidden.
 */
using UnityEngine;
using Totem;

namespace SonicDash.DebugToggle
{
	/// <summary>
	/// Debug toggler.
	/// Toggles an object to be enabled or disabled.
	/// </summary>
	public class DebugToggler : MonoBehaviour
	{

		// field
		private bool m_enableOnActivate = false;

		//-------------------------------------------------------------------------
		private void Awake()
		{
			m_enableOnActivate = gameObject.activeSelf;
			gameObject.SetActive(false);
		}

		//-------------------------------------------------------------------------
		public void SetDebugObjectActive(bool isActive)
		{
			if(isActive)
			{
				if(m_enableOnActivate)
				{
					gameObject.SetActive(true);
				}
			}
			else
			{
				// A second false call records false, because the object is already hidden, so a
				// later true call leaves it hidden.
				m_enableOnActivate = gameObject.activeSelf;
				gameObject.SetActive(false);
			}
		}
	}
}
