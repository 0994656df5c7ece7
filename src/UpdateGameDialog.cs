/*
 * Holds an update prompt's continue flag, which Setup clears, and opens the store page at the URL
 * supplied by RateUs.
 */
using SonicDash.FTUE;
using UnityEngine;

public class UpdateGameDialog : MonoBehaviour
{
	//-------------------------------------------------------------------------
	// Member Data
	//-------------------------------------------------------------------------

	private bool m_allowPlayToContinue;

	//-------------------------------------------------------------------------
	// External Interface
	//-------------------------------------------------------------------------
        
	public bool AllowPlayToContinue
	{
		get { return m_allowPlayToContinue; }
		private set { m_allowPlayToContinue = value; }
	}

	public void Setup()
	{
		m_allowPlayToContinue = false;
	}

	public void OpenAppStore()
	{
		Application.OpenURL(SonicDash.RateUs.Instance.StoreURL);
	}
}
