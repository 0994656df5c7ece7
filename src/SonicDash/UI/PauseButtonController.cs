namespace SonicDash.UI
{
	using UnityEngine;

	public class PauseButtonController : MonoBehaviour
	{
		static PauseButton[]	hiddenPauseButtons	= new PauseButton[0];

		public void HidePauseButtons()
		{
			hiddenPauseButtons = FindObjectsOfType<PauseButton>();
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
