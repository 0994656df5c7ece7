/*
 * Hides all active PauseButtons and keeps them in a static array so ShowPauseButtons reactivates
 * the same objects.
 */
namespace SonicDash.UI
{
	using UnityEngine;

	public class PauseButtonController : MonoBehaviour
	{
		static PauseButton[]	hiddenPauseButtons	= new PauseButton[0];

		public void HidePauseButtons()
		{
			PauseButton[] foundPauseButtons = FindObjectsOfType<PauseButton>();
			// FindObjectsOfType skips inactive objects, so an empty result keeps the earlier
			// hidden set instead of forgetting it.
			if(foundPauseButtons.Length > 0)
			{
				hiddenPauseButtons = foundPauseButtons;
			}
			for(int i = 0; i < hiddenPauseButtons.Length; ++i)
			{
				hiddenPauseButtons[i].gameObject.SetActive(false);
			}
		}

		public void ShowPauseButtons()
		{
			for(int i = 0; i < hiddenPauseButtons.Length; ++i)
			{
				hiddenPauseButtons[i].gameObject.SetActive(true);
			}
		}
	}
}
