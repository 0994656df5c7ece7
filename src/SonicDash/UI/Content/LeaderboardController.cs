/*
 * Keeps the friends score leaderboard as a singleton: it asks the server for friend scores, merges
 * in the local player's best score, rank and snapshot data, and saves and loads the board through
 * property-store events. Fetches are throttled by the time of the last request. When a friend
 * response arrives, friends who were above the local player before the refresh and are below after
 * it get an overtake notification, grouped per social network.
 */
using System;
using UnityEngine;
using SonicDash.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using CTNetTypes;
using Lorsalio.Localisation;

namespace SonicDash.UI.Content
{
	public class LeaderboardController : MonoSingleton<LeaderboardController>
	{
		private EventLeaderboard m_scoreLeaderboard = new EventLeaderboard();
		
		public  EventLeaderboard ScoreLeaderboard
		{
			get { return m_scoreLeaderboard; }
		}

		

				
		/// <summary>
		/// Stays at DateTime.MinValue until the first fetch; afterwards it holds the time the last
		/// request was sent.
		/// </summary>
		private DateTime m_lastFetch;

		
		public void RequestFetchFriendsLeaderboard(Single waitTime)
		{
			TryToFetchFriendsLeaderboard(waitTime);
		}

		public void LocalRefresh()
		{
			m_scoreLeaderboard.LocalRefresh();
		}

		/// <summary>
		/// A negative leagueRank means the local player's rank is used; a rank past the icon table
		/// clamps to the last icon, so rank 12 with 10 icons shows index 9. If that rank is also
		/// negative, the sprite is left unchanged.
		/// </summary>
		public static void LoadRankIcon(Image theIcon, int leagueRank)
		{
			if (leagueRank < 0 )
			{
				leagueRank = MonoSingleton<ServerDispatchEvents>.Instance.PlayerRank;
			}
			if (leagueRank >= 0)
			{
				if (leagueRank >= EventsController.MaxRankIcons)
				{
					leagueRank = EventsController.MaxRankIcons - 1;	// Max icon if too high
				}
				
				theIcon.sprite = MonoSingleton<EventsController>.Instance.m_rankDisplayData[leagueRank].m_sprite;
			}
		}

		public void AddLocalScore()
		{
			// add/update local score
			m_scoreLeaderboard.UpdateScore(ServerDispatch.SafeLocalPlayerID, PlayerState.Instance.BestScore, ServerDispatch.CustomName);
			m_scoreLeaderboard.UpdateRank(ServerDispatch.SafeLocalPlayerID, MonoSingleton<ServerDispatchEvents>.Instance.PlayerRank);

			m_scoreLeaderboard.UpdatePlayerData(ServerDispatch.SafeLocalPlayerID, PlayerState.Instance.BestScoreSnapShotPlayerData1, PlayerState.Instance.BestScoreSnapShotPlayerData2);
			m_scoreLeaderboard.UpdateEntryTypeAndStatus(ServerDispatch.SafeLocalPlayerID, EventLeaderboardScore.LeaderboardEntryType.Player, FriendRequestManager.RequestStatus.Pending);
			// Re-sorting here means the above and below queries in the response handler see the
			// order with the local row included.
			m_scoreLeaderboard.Sort(false);
		}
		
		/// <summary>
		/// Property-store key under which the leaderboard is saved and loaded.
		/// </summary>
		static private String SaveProperty_LeaderboardsMenu_Leaderboard = "LeaderboardsMenu_Leaderboard";
		
		protected override void Awake()
		{
			// Make sure this class is initialized in Awake.
			base.Awake();
			
			// Listen for game events.
			HLEventDispatch.RegisterInterest( "StartRunning", this );
			HLEventDispatch.RegisterInterest( "FriendLeaderboardResponse", this );
			HLEventDispatch.RegisterInterest("OnPropertyStoreSave", this);
			HLEventDispatch.RegisterInterest("OnPropertyStoreLoad", this);
		}
		
		private void Event_StartRunning()
		{
			// A zero minimum gap lets each run start refetch once any time has passed since the
			// last fetch.
			TryToFetchFriendsLeaderboard(0.0f);
		}

		private void Event_OnPropertyStoreSave( HLPropertyList propertyList )
		{
			EventLeaderboard.OnPropertyStoreSave(m_scoreLeaderboard, propertyList, SaveProperty_LeaderboardsMenu_Leaderboard);
		}

		private void Event_OnPropertyStoreLoad( HLPropertyList propertyList )
		{
			m_scoreLeaderboard = EventLeaderboard.OnPropertyStoreLoad(propertyList, SaveProperty_LeaderboardsMenu_Leaderboard);
			// A load that yields null falls back to an empty leaderboard.
			if (m_scoreLeaderboard == null)
			{
				m_scoreLeaderboard = new EventLeaderboard();
			}
		}

		
	
		private void TryToFetchFriendsLeaderboard(Single minTime)
		{
			Boolean doIt = false;
			
			if (m_lastFetch.CompareTo(DateTime.MinValue) == 0)
			{
				doIt = true;				
			}
			else
			{
				TimeSpan diff = DateTime.Now.Subtract(m_lastFetch);
				Single fTimeDiff = (Single)diff.TotalSeconds;
				// The comparison is strict: with minTime 30, a call exactly 30 s after the last
				// fetch is skipped and one at 31 s goes through.
				if (fTimeDiff > minTime)
				{
					doIt = true;
				}
			}
			
			if( doIt )
			{
				// The timestamp is set before the request, so the throttle counts from when the
				// request was sent, not from the response.
				m_lastFetch = DateTime.Now;
				ServerDispatch.Instance.FetchFriendsLeaderboard();
			}
		}

		// Friends Leaderboard Response
		private void Event_FriendLeaderboardResponse( GetFriendLeaderboardResponse response )
		{
			// record scores before refresh
			EventLeaderboardScore[] scoresAbove = m_scoreLeaderboard.GetLeaderboardScoresAboveId(ServerDispatch.SafeLocalPlayerID);

			m_scoreLeaderboard.CreateFromFriendLeaderboardResponse(response);
			AddLocalScore();
			
			EventLeaderboardScore[] scoresBelow = m_scoreLeaderboard.GetLeaderboardScoresBelowId(ServerDispatch.SafeLocalPlayerID);
			
			// If either list is null, no notifications are sent.
			if(scoresAbove != null && scoresBelow != null)
			{
				//check previous leaderboard for scores above local player and count how many have been overtaken
				long[] notifyIds = new long[scoresAbove.Length];
				// notifyIds is sized for the case where every old above-score was overtaken; count
				// tracks how many slots are filled.
				Int32 count = 0;
				for(Int32 i = 0; i < scoresAbove.Length; i++)
				{
					long oldScorePlayerId = scoresAbove[i].PlayerId;
					// Friends are matched by player id, so one who was above the local player and
					// is now below counts as overtaken.
					bool opponentScoreIsBelowLocalScore = Array.Exists(scoresBelow, delegate(EventLeaderboardScore newScore) { return newScore.PlayerId == oldScorePlayerId; });
					if(opponentScoreIsBelowLocalScore)
					{
						notifyIds[count] = oldScorePlayerId;
						count++;
					}
				}

				if(count > 0)
				{					
					//create a notification for each social group
					List<PostNotificationMessage> notificationList = new List<PostNotificationMessage>();
					ServerDispatch.FriendsDispatch.SplitFriendsIntoSocialGroups(notifyIds, delegate(SLSocialNetworkType type, long[] ids)
					{
						PostNotificationMessage notification = new PostNotificationMessage();

						// The message names the local player's account on that network, or falls
						// back to the custom name when there is no local user for it.
						SLSocialUser localUser = SLPluginSocial.LocalUser(type);
						if(localUser != null)
						{
							notification.Message = string.Format(HLLanguage.Strings.GetString( LanguageStringIdentifier.NOTIFICATION_FRIEND_LEADERBOARD_OVERTAKE ), localUser.name );
						}
						else
						{
							notification.Message = string.Format(HLLanguage.Strings.GetString( LanguageStringIdentifier.NOTIFICATION_FRIEND_LEADERBOARD_OVERTAKE ), ServerDispatch.CustomName );
						}
						notification.RecipientIds = ids;
						notificationList.Add(notification);
					});

					PostNotificationMessage[] notifications = notificationList.ToArray();
					ServerDispatch.Instance.DoPostNotification(notifications, null);
				}
			}
		}
	}
}
