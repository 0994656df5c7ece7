/*
 * Debug button that raises the player's global multiplier by a serialized step on each press, and
 * hooks its own click handler in Awake.
 */
using UnityEngine;
using SonicDash.Constants;
using Totem;
using SonicDash.UI;

namespace SonicDash.DebugMenu
{
	[RequireComponent(typeof(UnityEngine.UI.Button))]
	public class DebugModifyGM : MonoBehaviour
	{
		[SerializeField]
		private int m_modifyAmount = 1;

		public float GlobalMultiplier
		{
			get
			{
				return PlayerState.Instance.GlobalMultiplier;
			}
			set
			{

			}
		}

		//-------------------------------------------------------------------------
		public void Click()
		{
			using(NonCriticalPlayerStateWriter writer = new NonCriticalPlayerStateWriter())
			{
				// With the default step of 1, a multiplier of 3 becomes 4, and a negative step
				// lowers it.
				writer.PlayerState.SetGlobalMultiplier(GlobalMultiplier + m_modifyAmount);
			}
		}

		protected void Awake()
		{
			GetComponent<UnityEngine.UI.Button>().onClick.AddListener(Click);
		}

	}
}
