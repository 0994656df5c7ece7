/*
 * Grants a time-limited extra score multiplier as the reward for watching a rewarded ad.
 * WatchAdForTurboCharge starts a vendor purchase paid with an ad. On success, RewardContent picks
 * a prize, stores it with the current time in the player state, raises OnTurboChargeModified and
 * counts the reward. Whether the boost is active is worked out on each query by comparing the
 * stored time with the duration. Update polls this every frame and raises the same event when the
 * result flips.
 */
using UnityEngine;
using System;
using Lorsalio.Networking.VendorService;

namespace SonicDash.Gameplay
{
	public class TurboCharger : MonoSingleton<TurboCharger>
	{
		[Serializable]
		class TurboChargePrizes
		{
			[SerializeField]
			public float m_addtionalMultiplier = 2.0f;
			[SerializeField]
			public int m_weight = 1;
		};
		
		[SerializeField]
		TurboChargePrizes[] m_multiplierPrizes;
		[SerializeField]
		int[] m_prizeWinningSequence;

		[SerializeField]
		int m_turboChargeDurationInMinutes = 60;


		bool m_turboWasChargeActive = false;


		void Update()
		{
			// The activity check below reads PlayerState.Instance, so polling waits until it
			// exists.
			if(PlayerState.Instance == null)
			{
				return;
			}

			bool turboChargeActive = HasTurboChargeAdditionalMultiplier();
			if(m_turboWasChargeActive != turboChargeActive)
			{
				m_turboWasChargeActive = turboChargeActive;
				
				HLEventDispatch.GenerateEvent("OnTurboChargeModified");
			}
		}


		public bool IsTurboChargerPermittedForThisUser()
		{
			return true;
		}

		public bool IsTurboChargeAdReadyForThisUser()
		{
			if(IsTurboChargerPermittedForThisUser())
			{
				return Lorsalio.Ads.IsRewardedReady();
			}
			return false;
		}
		
		public float GetCurrentTurboChargeAdditionalMultiplier()
		{
			if(HasTurboChargeAdditionalMultiplier())
			{
				return PlayerState.Instance.TurboChargeAdditionalMultiplier;
			}

			return 0;
		}

		public bool HasTurboChargeAdditionalMultiplier()
		{
			TimeSpan timeElapsed = HLTime.GetCurrentTime().CurrentTime - PlayerState.Instance.TurboChargeAquiredTime.CurrentTime;
			if(timeElapsed < TimeSpan.FromMinutes(m_turboChargeDurationInMinutes))
			{
				return true;// in case mult is zero
			}
			return false;
		}

		public TimeSpan GetRemainingTurboChargeTime()
		{
			TimeSpan timeElapsed = HLTime.GetCurrentTime().CurrentTime - PlayerState.Instance.TurboChargeAquiredTime.CurrentTime;
			// Example: a boost acquired 15 minutes ago with the default 60-minute duration gives
			// 45 minutes. Past the duration, this returns zero.
			TimeSpan maximumTime = TimeSpan.FromMinutes(m_turboChargeDurationInMinutes);
			if(timeElapsed > maximumTime)
			{
				return TimeSpan.Zero;
			}
			else
			{
				return maximumTime - timeElapsed;	
			}
		}

		public float GetBestMultiplier()
		{
			float bestMultiplier = 0;
			for(int i = 0; i < m_multiplierPrizes.Length; ++i)
			{
				bestMultiplier = Mathf.Max(m_multiplierPrizes[i].m_addtionalMultiplier, bestMultiplier);
			}
			return bestMultiplier;
		}

		public bool IsCurrentTurboChargeAdditionalMultiplierAtMaximum()
		{
			if(HasTurboChargeAdditionalMultiplier())
			{
				// Float prizes are compared with a 0.001 tolerance rather than exact equality.
				return Mathf.Abs(GetBestMultiplier() - GetCurrentTurboChargeAdditionalMultiplier()) < 0.001f;
			}
			return false;
		}

		float GetRandomTurboChargePrize()
		{
			int count = (int)MonoSingleton<PlayerStats>.Instance.GetStat(PlayerStats.Stat.TurboChargeRewarded_TotalProfile);
			// Early rewards follow the scripted sequence: a stat count of 0 uses
			// m_prizeWinningSequence[0]. A count past the sequence, or a prize index past the
			// prize array, falls through to the weighted draw.
			if(count < m_prizeWinningSequence.Length)
			{
				int prizeIndex = m_prizeWinningSequence[count];
				if(prizeIndex < m_multiplierPrizes.Length)
				{
					return m_multiplierPrizes[prizeIndex].m_addtionalMultiplier;
				}
			}

			int weight = 0;
			for(int i = 0; i < m_multiplierPrizes.Length; ++i)
			{
				weight += m_multiplierPrizes[i].m_weight;
			}
			
			// Weights {3,1} give a total of 4. A roll of 0 to 2 returns prize 0. A roll of 3 fails
			// 3 > 3, drops to 0, and returns prize 1. If all weights are zero, the last prize is
			// returned.
			int random = UnityEngine.Random.Range(0, weight);
			for(int i = 0; i < m_multiplierPrizes.Length; ++i)
			{
				if(m_multiplierPrizes[i].m_weight > random)
				{
					return m_multiplierPrizes[i].m_addtionalMultiplier;
				}
				random -= m_multiplierPrizes[i].m_weight;
			}
			return m_multiplierPrizes[m_multiplierPrizes.Length-1].m_addtionalMultiplier;
		}

		public void WatchAdForTurboCharge()
		{
			Vendor.PurchaseContext context = new Vendor.PurchaseContext("TurboCharge");
			context.PayWithIncentivisedAd = true;
			MonoSingleton<Vendor>.Instance.AttemptPurchase(context, RewardContent);
		}

		bool RewardContent(bool success, PlayerStateWriter writer, Vendor.VendorContext context)
		{
			if (success)
			{
				float prize = GetRandomTurboChargePrize();
				writer.PlayerState.SetTurboCharger(HLTime.GetCurrentTime(), prize);
				HLEventDispatch.GenerateEvent("OnTurboChargeModified");

				MonoSingleton<PlayerStats>.Instance.IncreaseStatBy(PlayerStats.GenericStat.TurboChargeRewarded, 1);
			}

			return true;
		}
	}
}
