/*
 * Debug button that unlocks every character type except None by walking the enum's integer values.
 */
using UnityEngine;
using SonicDash.Constants;
using Totem;
using SonicDash.Utils;
using SonicDash.Inventory;

namespace SonicDash.DebugMenu
{
	[RequireComponent(typeof(UnityEngine.UI.Button))]
	public class DebugUnlockCharsHandler : MonoBehaviour
	{

		//-------------------------------------------------------------------------
		public void Click()
		{	
            // Casting the index relies on the enum values running from 0 to count minus 1 with no
            // gaps.
            for (int i = 0; i < EnumUtilities.GetCount<CharacterDefines.Type>(); ++i)
			{
				CharacterDefines.Type character = (CharacterDefines.Type)i;
				if (character != CharacterDefines.Type.None)
				{
					CharacterUnLocks.Instance.UnLock(character, null);
				}			
			}
		}

		protected void Awake()
		{
			GetComponent<UnityEngine.UI.Button>().onClick.AddListener(Click);
		}

	}
}
