/*
 * Debug button that overwrites the player's character slots, leaving Sonic in the middle slot
 * only.
 */
using UnityEngine;
using SonicDash.Constants;
using Totem;
using SonicDash.UI;

namespace SonicDash.DebugMenu
{
	[RequireComponent(typeof(UnityEngine.UI.Button))]
	public class DebugResetToOneChar : MonoBehaviour
	{

		//-------------------------------------------------------------------------
		public void Click()
		{	
			using(PlayerStateWriter writer = new PlayerStateWriter("DebugResetToOneChar"))
			{
				// There is one entry per slot, and only index 1 is set to Sonic while the other
				// two are None.
				writer.PlayerState.SetCharacterSlots( new CharacterDefines.Type[]{ CharacterDefines.Type.None, CharacterDefines.Type.Sonic, CharacterDefines.Type.None } );
			}
		}

		protected void Awake()
		{
			GetComponent<UnityEngine.UI.Button>().onClick.AddListener(Click);
		}

	}
}
