/*
 * Manages the player's tickets: it regenerates them on a timer up to a cap raised by VIP level,
 * prices refills, spends tickets and limits ticket adverts per time window. Update polls
 * PlayerState each frame outside of runs. It moves LastTicketRefresh forward by whole intervals
 * only, so partial time carries over, and resets the advert count once the window has passed.
 * Ticket balance changes raise OnTicketsRefreshed. Start registers interest in PlayerStateCreated,
 * and Event_PlayerStateCreated seeds a new state with starting tickets and timestamps.
 */
using UnityEngine;
using System;
using SonicDash.Vip;
using SonicDash.Events;

namespace SonicDash 
{
	public class TicketManager : MonoSingleton<TicketManager>
	{
		[SerializeField]
		int m_startingTickets = 1;
		[SerializeField]
		int m_maxPlayerTickets = 8;
		[SerializeField]
		float m_ticketRefreshTime = 420f;
		[SerializeField]
		int m_maxNumAdvertsWithinTimeLimit = 1;
		[SerializeField]
		float m_advertTimeLimitInHours = 24f;
		[SerializeField]
		int m_advertTicketReward = 1;

		public int StartingTickets
		{
			get { return m_startingTickets; }
		}

		public int BuyTicketCost
		{
			// This is the cost of one Ticket product as the Vendor computes it with argument 0.
			// The cost type is discarded.
			get { int actualCost; VendorProduct.ProductCost.Type actualCostType; MonoSingleton<Vendor>.Instance.GetProduct("Ticket").CalculateCost(0, out actualCost, out actualCostType); return actualCost;  }
		}

		public int MaxPlayerTickets
		{
			// The VIP increase is added only when a VipManager exists. For example, a base of 8
			// plus an increase of 2 gives 10.
			get { return MonoSingleton<VipManager>.Instance != null ? m_maxPlayerTickets + MonoSingleton<VipManager>.Instance.CurrentVipTicketCapIncrease : m_maxPlayerTickets; }
		}

		public int AdvertTicketReward
		{
			get { return m_advertTicketReward; }
		}

		public float TicketRefreshTime
		{
			get { return m_ticketRefreshTime; }
		}

		public bool CanRunEvent(SonicDash.Events.Event theEvent)
		{
			return PlayerState.Instance.Tickets >= theEvent.Cost;
		}

		public bool TicketsFull()
		{
			return PlayerState.Instance.Tickets >= MaxPlayerTickets;
		}

		public TimeSpan GetTimeUntilNextTicket()
		{
			TimeSpan totalTimeSinceTicketRefresh = new TimeSpan(0);
			
			DateTime dtLastTicketRefresh = PlayerState.Instance.LastTicketRefresh;
			
			// DateTime.MinValue means no refresh is recorded, so a zero span is returned.
			// Otherwise the result is last refresh plus the interval minus now, which turns
			// negative once the interval has passed.
			if(dtLastTicketRefresh.CompareTo(DateTime.MinValue) != 0)
			{
				totalTimeSinceTicketRefresh = dtLastTicketRefresh.AddSeconds(m_ticketRefreshTime).Subtract(DateTime.Now);
			}

			return totalTimeSinceTicketRefresh;
		}

		/// <summary>
		/// Calculates the cost of buying all tickets
		/// </summary>
		/// <returns>The cost that should be used when displaying a Buy Ticket panel</returns>
		public int CalcRefillCost()
		{
			int currTickets = PlayerState.Instance.Tickets;

			//if Maxed out then quit out there's no need to do anything.
			if(currTickets < MaxPlayerTickets)
			{
				// Example: cap 8, 5 tickets held, cost 10 each gives 10 * 3 = 30.
				return BuyTicketCost * (MaxPlayerTickets - currTickets);
			}
			return 0;
		}

		/// <summary>
		/// Calculates the amount of tickets necessary to max out tickets
		/// </summary>
		/// <returns>The number of tickets.</returns>
		public int CalcRefillTicketsNumber()
		{
			int currTickets = PlayerState.Instance.Tickets;
			
			//if Maxed out then quit out there's no need to do anything.
			if(currTickets < MaxPlayerTickets)
			{
				return MaxPlayerTickets - currTickets;
			}
			return 0;
		}


		void Start()
		{
			HLEventDispatch.RegisterInterest("PlayerStateCreated", this);
		}

		protected void Update()
		{
			// Nothing happens until both PlayerState and VipManager exist, and nothing happens
			// while a run is in progress.
			if(PlayerState.Instance == null || (MonoSingleton<VipManager>.Instance==null))
				return;

			if((MonoSingleton<GameFlow>.Instance != null) && MonoSingleton<GameFlow>.Instance.RunInProgress)
				return;

			//deal with time based ticket generation
			DateTime dtLastTicketRefresh = PlayerState.Instance.LastTicketRefresh;
			
			if(dtLastTicketRefresh.CompareTo(DateTime.MinValue) != 0)
			{
				TimeSpan dTimeSinceTicketRefresh = DateTime.Now.Subtract(dtLastTicketRefresh);
				float totalSecondsSinceTicketRefresh = (float)dTimeSinceTicketRefresh.TotalSeconds;

				if(totalSecondsSinceTicketRefresh > m_ticketRefreshTime)
				{

					// Example with a 420 s interval: 1000 s elapsed gives 2 tickets. The refresh
					// time moves forward by 840 s, leaving 160 s toward the next ticket instead of
					// restarting from now.
					int numTicketsForRefresh = (int)(totalSecondsSinceTicketRefresh / m_ticketRefreshTime);

					float numSecondsRefreshCovers = (float)numTicketsForRefresh * m_ticketRefreshTime;

					dtLastTicketRefresh = dtLastTicketRefresh.AddSeconds(numSecondsRefreshCovers);

					AddRefreshedTickets(dtLastTicketRefresh, numTicketsForRefresh);

				}
			}
			else
			{
				// With no refresh recorded, this stamps the current time and adds no tickets,
				// which starts the timer. The balance is still clamped to the cap.
				AddRefreshedTickets(DateTime.Now, 0);
			}

			//deal with the adverts being used through out the day....
			if(PlayerState.Instance.NumTicketAdsUsed > 0)
			{
				DateTime dtWatchedLastTicketAd = PlayerState.Instance.LastWatchedTicketAd;
				bool forceResetOfCount = false;

				// A missing watch time forces the reset. So does one older than
				// m_advertTimeLimitInHours, for example 25 hours against the default 24.
				if(dtWatchedLastTicketAd.CompareTo(DateTime.MinValue) == 0)
				{
					forceResetOfCount = true;
				}
				else
				{
					TimeSpan dTimeSinceTicketAdWatched = DateTime.Now.Subtract(dtWatchedLastTicketAd);
					float totalHoursSinceTicketAdRefresh = (float)dTimeSinceTicketAdWatched.TotalHours;
	
					if(totalHoursSinceTicketAdRefresh > m_advertTimeLimitInHours)
					{
						forceResetOfCount = true;
					}
				}

				if(forceResetOfCount == true)
				{
					using(PlayerStateWriter writer = new PlayerStateWriter("ResetEventTicketsAdCount"))
					{
						writer.PlayerState.ResetWatchedLastTicketRefresh(DateTime.Now);
					}
				}
			}

		}
		
		//Call this when player has watched an advert for tickets
		public void WatchedAdvert(PlayerStateWriter writer)
		{
			//deal with ad numbers & time
			writer.PlayerState.SetWatchedLastTicketRefresh(DateTime.Now);
		}
		
		public bool IsAllowedToWatchAdvert()
		{
			// Once NumTicketAdsUsed reaches the limit, no more adverts are allowed. With the
			// default limit of 1, that means one advert per window.
			if(PlayerState.Instance.NumTicketAdsUsed >= m_maxNumAdvertsWithinTimeLimit)
			{
				return false;
			}
			return true;
		}

		public void SpendTickets(PlayerStateWriter writer, int ticketCost)
		{
			// Tickets are removed by adding the negated cost through the caller's writer.
			writer.PlayerState.AddTickets(-ticketCost);
			HLEventDispatch.GenerateEvent("OnTicketsRefreshed");
		}

		void AddRefreshedTickets(DateTime lastUpdate, int newTickets)
		{
			int currTickets = PlayerState.Instance.Tickets + newTickets;

			// The clamp also lowers a balance that is above the cap. For example, 12 with a cap of
			// 10 becomes 10.
			currTickets = Mathf.Clamp(currTickets, 0, MaxPlayerTickets); 

			// Refresh results go through NonCriticalPlayerStateWriter, while spending and advert
			// resets use PlayerStateWriter.
			using(NonCriticalPlayerStateWriter writer = new NonCriticalPlayerStateWriter())
			{
				writer.PlayerState.SetTickets(currTickets);
				writer.PlayerState.SetLastTicketRefresh(lastUpdate);
			}
			HLEventDispatch.GenerateEvent("OnTicketsRefreshed");
		}

		void Event_PlayerStateCreated(PlayerStateWriter writer)
		{
			// Both timestamps start at now, so the first regenerated ticket arrives one full
			// interval later.
			writer.PlayerState.SetTickets(TicketManager.Instance.StartingTickets);
			writer.PlayerState.SetLastTicketRefresh(DateTime.Now);
			writer.PlayerState.ResetWatchedLastTicketRefresh(DateTime.Now);
		}
	}
}
