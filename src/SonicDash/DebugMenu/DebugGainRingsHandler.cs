/*
 * Debug button that grants the configured gold and red star ring amounts through the Vendor, and
 * also the VIP first-time content when m_addBoomBoost is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SonicDash.DebugMenu
{
	[RequireComponent(typeof(Button))]
	public class DebugGainRingsHandler : MonoBehaviour
	{
		public bool m_addBoomBoost = false;
		public int m_ringsToGive = 500;
		public int m_redRingsToGive = 10;

		public void Click()
		{
			// All grants in one click share this PlayerStateWriter, which is disposed when the
			// block ends.
			using(PlayerStateWriter writer = new PlayerStateWriter("Debug Add Rings"))
			{
				Vendor.RewardContext rewardContext = new Vendor.RewardContext("GoldRing");
				rewardContext.Quantity = m_ringsToGive;
				MonoSingleton<Vendor>.Instance.RewardContent(rewardContext, writer, null, "ViaDebug");

				Vendor.RewardContext redRewardContext = new Vendor.RewardContext("RedStarRing");
				redRewardContext.Quantity = m_redRingsToGive;
				MonoSingleton<Vendor>.Instance.RewardContent(redRewardContext, writer, null, "ViaDebug");

				if(m_addBoomBoost)
				{
					// No Quantity is set on this context, so its default quantity is used.
					Vendor.RewardContext vipContext = new Vendor.RewardContext("VIPModePaidFirstTime");
					MonoSingleton<Vendor>.Instance.RewardContent(vipContext, writer, null, "ViaDebug");
				}
			}
		}

		protected void Awake()
		{
			GetComponent<Button>().onClick.AddListener(Click);
		}
	}
}
