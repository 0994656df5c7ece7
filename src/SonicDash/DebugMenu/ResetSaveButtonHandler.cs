/*
 * Debug button that clears the entire player state through the player state manager, with its
 * click wired in a virtual Awake.
 */
using UnityEngine;

namespace SonicDash.DebugMenu
{
	[RequireComponent(typeof(UnityEngine.UI.Button))]
	public class ResetSaveButtonHandler : MonoBehaviour
	{

		//-------------------------------------------------------------------------
		public void Click()
		{	
			PlayerStateManager.Instance.DebugClearEntirePlayerState();
		}

		protected virtual void Awake()
		{
			GetComponent<UnityEngine.UI.Button>().onClick.AddListener(Click);
		}
	}
}
