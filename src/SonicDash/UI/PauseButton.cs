/*
 * Makes its Button non-interactable while the game is paused and interactable again on unpause,
 * through HLEventDispatch interests held while enabled. Press requests a pause unless the revive
 * dialog is open.
 */
namespace SonicDash.UI
{
	using SonicDash.Common;
	using UnityEngine;
	using UnityEngine.UI;

	public class PauseButton : MonoBehaviour
	{
		void OnEnable()
		{
			HLEventDispatch.RegisterInterest("OnGamePause", this);
			HLEventDispatch.RegisterInterest("OnGameUnpause", this);
		}

		void OnDisable()
		{
			// Clears every interest of this object at once, covering both registered in OnEnable.
			HLEventDispatch.UnregisterAllInterests(this);
		}

		void Event_OnGamePause()
		{
			Button button = gameObject.GetComponent<Button>();
			if(button != null)
			{
				button.interactable = false;
			}
		}

		void Event_OnGameUnpause()
		{
			Button button = gameObject.GetComponent<Button>();
			if(button != null)
			{
				button.interactable = true;
			}
		}

		public void Press()
		{
			if( !DialogSystem.Instance.IsPageOpen(DialogPageIdentifier.revive) )
				PauseSystem.Instance.RequestPause(true);
		}
	}
}
