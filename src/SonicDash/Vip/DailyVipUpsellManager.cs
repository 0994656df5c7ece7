/*
 * Decides whether to enqueue the VIP offer dialog for a non-VIP player who has finished the events
 * tutorial phase and has enough runs. It keeps a daily counter in saved player state and shows the
 * dialog only when that counter equals a configured value.
 */
using System;
using SonicDash.UI;
using UnityEngine;
using SonicDash.UI.Content;
using SonicDash.Missions.Perks;
using SonicDash.SeasonTicket.Tracks;
using SonicDash.FTUE;

namespace SonicDash.Vip
{
	public class DailyVipUpsellManager : MonoSingleton<DailyVipUpsellManager>
	{
		[SerializeField]
		private int m_firstVipUpsellCount;

		[SerializeField]
		private int m_numberRunsBeforeVIPUpsell = 7;

		public bool TryShowVipUpsell()
		{
			if (XPProgressManager.LevelUpShownSinceLastRun)
			{
				return false;
			}
			if (!MonoSingleton<VipManager>.Instance.IsVip && MonoSingleton<FTUEManager>.Instance.IsPhaseComplete(FTUEManager.Phase.FTUE_Events) && MonoSingleton<PlayerStats>.Instance.GetStat(PlayerStats.Stat.NumberOfRuns_TotalProfile) >= m_numberRunsBeforeVIPUpsell)
			{
				using (NonCriticalPlayerStateWriter nonCriticalPlayerStateWriter = new NonCriticalPlayerStateWriter())
				{
					// The first eligible call on a new day resets the stored date; later calls on
					// the same day increment the counter.
					if (PlayerState.Instance.CurrentVipUpsellDailyDate != DateTime.Today)
					{
						nonCriticalPlayerStateWriter.PlayerState.ResetVipUpsellDailyDate(DateTime.Today);
					}
					else
					{
						nonCriticalPlayerStateWriter.PlayerState.IncrementVipUpsellDailyCounter();
					}
				}
				// The test is equality, not >=, so only the call that reaches this exact count
				// shows the dialog.
				if (PlayerState.Instance.CurrentVipUpsellDailyCounter == m_firstVipUpsellCount)
				{
					DialogSystem.Instance.EnqueuePage(DialogPageIdentifier.vip_main, null, null);
					return true;
				}
			}
			return false;
		}
	}
}
