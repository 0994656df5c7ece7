/*
 * Treats VIP as a time window that starts at the stored subscription date and lasts the stored
 * duration hours, checked against HLTime's current time. The perk getters return configured
 * amounts only inside that window, and purchases extend or restart the window and refill tickets.
 */
using System;
using Lorsalio;
using Lorsalio.Notifications;
using SonicDash.UI.Animations;
using SonicDash.UI.InputSchemes;
using UnityEngine;

namespace SonicDash.Vip
{
	public class VipManager : MonoSingleton<VipManager>
	{
		[SerializeField]
		private int m_vipSubscriptionDays = 30;

		[SerializeField]
		private int m_vipTicketCapIncrease = 4;

		[SerializeField]
		private int m_vipFreeRevives = 1;

		public int CurrentVipTicketCapIncrease {
			get {
				if (IsVip) {
					return m_vipTicketCapIncrease;
				}
				return 0;
			}
		}

		public int VipTicketCapIncreaseValue => m_vipTicketCapIncrease;

		public int CurrentVipFreeRevives {
			get {
				if (IsVip) {
					return m_vipFreeRevives;
				}
				return 0;
			}
		}

		public bool IsVip {
			get {
				if (PlayerState.Instance == null) {
					return false;
				}
				DateTime expriy = PlayerState.Instance.VipSubscriptionDate.AddHours(PlayerState.Instance.VipDurationHours);
				// Both bounds are inclusive: a 10:00 start with 24 hours is VIP through 10:00 the
				// next day, and a start later than now is not VIP.
				return HLTime.GetCurrentTime().CurrentTime >= PlayerState.Instance.VipSubscriptionDate && HLTime.GetCurrentTime().CurrentTime <= expriy;
			}
		}

		public int SubscriptionDays => m_vipSubscriptionDays;

		public int GetRemainingVIPTimeInSeconds()
		{
			DateTime expriy = PlayerState.Instance.VipSubscriptionDate.AddHours(PlayerState.Instance.VipDurationHours);
			bool flag = HLTime.GetCurrentTime().CurrentTime >= PlayerState.Instance.VipSubscriptionDate && HLTime.GetCurrentTime().CurrentTime <= expriy;
			if (!flag)
			{
				return 0;
			}
			TimeSpan timespan = expriy - HLTime.GetCurrentTime().CurrentTime;
			return (int)timespan.TotalSeconds;
		}

		public DateTime GetExpiryTime()
		{
			DateTime dateTime = PlayerState.Instance.VipSubscriptionDate.AddHours(PlayerState.Instance.VipDurationHours);
			bool flag = HLTime.GetCurrentTime().CurrentTime >= PlayerState.Instance.VipSubscriptionDate && HLTime.GetCurrentTime().CurrentTime <= dateTime;
			if (!flag)
			{
				// Outside the window this returns a zero-tick DateTime rather than a past expiry.
				return new DateTime(0L);
			}
			return dateTime;
		}

		public void PurchaseVipModeSubscription(PlayerStateWriter writer)
		{
			PurchaseVipMode(m_vipSubscriptionDays * 24, writer);
		}

		public void PurchaseVipMode(int hours, PlayerStateWriter writer)
		{
			// An expired window restarts at the current time with zero hours, so lapsed time is
			// not counted; an active window keeps its start, so the added hours extend its expiry.
			if (!IsVip)
			{
				writer.PlayerState.SetVipSubscriptionDate(HLTime.GetCurrentTime().CurrentTime);
				writer.PlayerState.SetVipDurationHours(0);
			}
			int value = PlayerState.Instance.VipDurationHours + hours;
			writer.PlayerState.SetVipDurationHours(value);
			// Adds the gap between the cap and the current tickets, e.g. a cap of 10 with 3 held
			// adds 7.
			int value2 = MonoSingleton<TicketManager>.Instance.MaxPlayerTickets - PlayerState.Instance.Tickets;
			writer.PlayerState.AddTickets(value2);
			MonoSingleton<NotificationScheduler>.Instance.OnBoomBoostTimeAltered();
		}
	}
}
