/*
 * Debug button that adds a serialized amount of XP on each press and then raises an event so that
 * listeners can refresh.
 */
using UnityEngine;
using SonicDash.Constants;
using Totem;
using SonicDash.UI;

namespace SonicDash.DebugMenu
{
	[RequireComponent(typeof(UnityEngine.UI.Button))]
	public class DebugModifyXP : MonoBehaviour
	{
		[SerializeField]
		private int m_modifyAmount = 100;

		public int XP
		{
			get
			{
				return PlayerState.Instance.XP;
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
				writer.PlayerState.AddXP(m_modifyAmount);
                // Keeps the animated ladder XP no higher than the XP total: XP 50 with an animated
                // value of 120 gives 50, while XP 120 with 50 keeps 50.
                writer.PlayerState.SetProgressLadderAnimatedXPAmount(Mathf.Min(PlayerState.Instance.XP, PlayerState.Instance.ProgressLadderAnimatedXPAmount));
            }
			// Raised after the writer's using block has closed, so it follows the write.
			HLEventDispatch.GenerateEvent("DebugXPValueTweaked");
		}

		protected void Awake()
		{
			GetComponent<UnityEngine.UI.Button>().onClick.AddListener(Click);
		}

	}
}
