/*
 * Debug button that zeroes the player's XP and both progress ladder XP markers inside one named
 * writer. It then raises the load-complete event with the current player state, so that listeners
 * rebuild as they would after a load.
 */
using UnityEngine;
using SonicDash.Constants;
using Totem;
using SonicDash.UI;

namespace SonicDash.DebugMenu
{
    [RequireComponent(typeof(UnityEngine.UI.Button))]
	public class DebugResetAllXP : MonoBehaviour
	{

		//-------------------------------------------------------------------------
		public void Click()
		{	
			using(PlayerStateWriter writer = new PlayerStateWriter("DebugResetAllXP"))
			{
				writer.PlayerState.SetXP(0);
				writer.PlayerState.SetProgressLadderFirstXPAmount(0);
				writer.PlayerState.SetProgressLadderAnimatedXPAmount(0);
			}
			HLEventDispatch.GenerateEvent("PlayerStateLoadComplete", PlayerState.Instance);
		}

		protected void Awake()
		{
			GetComponent<UnityEngine.UI.Button>().onClick.AddListener(Click);
		}

	}
}
