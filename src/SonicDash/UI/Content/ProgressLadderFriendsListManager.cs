/*
 * Places the local player's marker and friends' markers on a progress ladder UI, each at the spot
 * matching its XP, using a leaderboard of friend scores. The leaderboard is restored from saved
 * properties or rebuilt from a friend leaderboard response. A response first builds the player's
 * item, then rebuilds the leaderboard and places the player and friends again. Placing the player
 * removes the player's row from the leaderboard, so the friend pass that follows works on the
 * remaining rows. Friends are capped per ladder level, and the per-level counts and earlier friend
 * objects are reset on each pass.
 */
using System.Collections.Generic;
using SonicDash.Events;
using UnityEngine;

namespace SonicDash.UI.Content
{
	public class ProgressLadderFriendsListManager : MonoSingleton<ProgressLadderFriendsListManager> 
	{
		/// <summary>
		/// Running count of friend markers already placed on one ladder level during the current
		/// pass.
		/// </summary>
		private class FriendsPerLevel
		{
			public int m_levelNumber;
			public int m_friendsCount;
			
			public FriendsPerLevel(int level, int count)
			{
				m_levelNumber = level;
				m_friendsCount = count;
			}
		}
		/// <summary>
		/// One entry per level seen in the current pass; CleanFriendsList empties it.
		/// </summary>
		private List<FriendsPerLevel> m_friendsPerLevel;
		[SerializeField]
		private GameObject m_friendListItemPrefab;
		[SerializeField]
		private GameObject m_playerItemPrefab;
		[SerializeField]
		private ProgressLadder m_progressLadder;
		
		private List<ProgressLadderFriendItem> m_friendsList;
		/// <summary>
		/// Every friend object made in a pass is kept here, even ones that were never positioned,
		/// so the next pass can destroy them all.
		/// </summary>
		private List<GameObject> m_instancedPrefabs;
		private ProgressLadderFriendItem m_myself;
		private int m_myselfIndex;
		
		private static string SaveProperty_LeaderboardsMenu_Leaderboard = "LeaderboardsMenu_Leaderboard";
		
		[SerializeField]private int m_maxFriendsPerLevel = 4;
		
		private EventLeaderboard m_scoreLeaderboard = new EventLeaderboard();
		/// <summary>
		/// Static, and refreshed from ServerDispatch in Awake and in PopulatePlayerItem before
		/// leaderboard rows are compared with it.
		/// </summary>
		private static long m_currentPlayerID = 0;
		
		void Start () 
        {
			m_friendsList = new List<ProgressLadderFriendItem>();
			m_instancedPrefabs = new List<GameObject>();
			m_friendsPerLevel = new List<FriendsPerLevel>();
		}
		
		protected override void Awake()
		{
			base.Awake();
			HLEventDispatch.RegisterInterest("OnPropertyStoreLoad", this);
			HLEventDispatch.RegisterInterest("FriendLeaderboardResponse", this);
			m_currentPlayerID = ServerDispatch.SafeLocalPlayerID;
		}
		
		public static void UpdateFriendsList()
		{
			// Moves the existing player marker to the current animated XP; it does nothing until
			// PopulatePlayerItem has created the marker.
			ProgressLadderFriendsListManager.Instance.UpdatePlayerPositionOnLadder();
		}
		
		public void DevPrintValues()
		{
			int total = m_scoreLeaderboard.GetNumEntriesSafe();
			for(int i = 0; i < total; i++)
			{
			}
		}
		
		public void PopulatePlayerItem()
		{
			m_currentPlayerID = ServerDispatch.SafeLocalPlayerID;
			int total = m_scoreLeaderboard.GetNumEntriesSafe();
			bool updatePlayer = false;
			
			// The search stops at the first row whose ID matches the player, and any earlier
			// marker is destroyed before a new one is made.
			for(int i = 0; i < total && updatePlayer == false; i++)
			{
				if( m_scoreLeaderboard.GetPlayerId ( i ) == m_currentPlayerID)
				{
					updatePlayer = true;
					if (m_myself != null) Destroy(m_myself.gameObject);
					GameObject playerItemToInstance = Instantiate(m_playerItemPrefab);
					m_myself = playerItemToInstance.GetComponent<ProgressLadderFriendItem>();
					
					m_myselfIndex = i;
					m_myself.XP = PlayerState.Instance.ProgressLadderAnimatedXPAmount;
					int levelIndex = 0;
					// The level that holds this XP gives the point on the ladder, but the marker
					// is parented to the container of the level above. The Y offset is one full
					// height of the XP's item.
					ProgressLadderDisplayItem item = m_progressLadder.GetDisplayItemForXP(m_myself.XP, out levelIndex);
					ProgressLadderDisplayItem nextLevelItem = m_progressLadder.GetDisplayItemForLevel(levelIndex + 1);
					Vector3 pos = item.GetPositionOnDisplayItemForXP(m_myself.XP);
					pos.y -= item.m_rectTranform.rect.height;
					GameObject container = nextLevelItem.GetFriendsContainer();
					
					if(container != null)
					{
						m_myself.ChangeParent(container);
						m_myself.SetPositionRelativeToParent(pos);
						m_myself.SetUserLabel(m_scoreLeaderboard.GetUserName(i));
						m_myself.UserImage = m_scoreLeaderboard.GetUserImage(i);
					}
					else
					{
						Destroy(playerItemToInstance);
					}
				}
			}
			
			// The row index saved above is removed after the loop, so later passes do not see the
			// player as a friend.
			if(m_scoreLeaderboard != null && updatePlayer)
				m_scoreLeaderboard.RemoveEntry(m_myselfIndex);
		}
		
		public void PopulateFriendsList()
		{
			// The player item is built before the friend pass because it removes the player's row.
			if(m_scoreLeaderboard != null)
			{
				PopulatePlayerItem();
				ProcessFriendsList();
			}
		}
		
		public void ProcessFriendsList()
		{
			m_friendsList.Clear();
			
			CleanFriendsList();
			
			int total = m_scoreLeaderboard.GetNumEntriesSafe();
			int friendXP = 0;
			
			GameObject friendItemToInstance = null;
			ProgressLadderFriendItem friendItem =null;
			ProgressLadderDisplayItem item = null;
			ProgressLadderDisplayItem nextLevelItem = null;
			GameObject container = null;
			
			for( int i=0;i<total;i++)
			{
				// Rows that still carry the player's ID are skipped here.
				if(m_currentPlayerID != m_scoreLeaderboard.GetPlayerId(i))
				{
					Texture2D friendImage = m_scoreLeaderboard.GetUserImage(i);
					friendXP = m_scoreLeaderboard.GetUserXP(i);
					int levelIndex = 0;
					item = m_progressLadder.GetDisplayItemForXP(friendXP, out levelIndex);
					nextLevelItem = m_progressLadder.GetDisplayItemForLevel(levelIndex + 1);
					// A slot on the level is taken before the container is checked.
					if(CanPlaceFriendOnLevel(levelIndex))
					{
						friendItemToInstance = Instantiate(m_friendListItemPrefab);
						
						container = nextLevelItem.GetFriendsContainer();
						
						if(container != null)
						{
							friendItem = friendItemToInstance.GetComponent<ProgressLadderFriendItem>();
							friendItem.SetUserLabel(m_scoreLeaderboard.GetUserName(i));
							// The object is recorded before the null checks, so it is still
							// cleaned up next pass even if it is never positioned.
							m_instancedPrefabs.Add(friendItemToInstance);
							if(friendItem != null&& item !=null )
							{
								Vector3 pos = item.GetPositionOnDisplayItemForXP(friendXP);
								// Unlike the player item, the offset is half of each of the two
								// item heights. For example, with heights of 100 and 80, the
								// offset is 50 + 40 = 90.
								pos.y -= item.m_rectTranform.rect.height/2 + nextLevelItem.m_rectTranform.rect.height/2;
								friendItem.ChangeParent(container);
								friendItem.SetPositionRelativeToParent(pos);
								friendItem.UserImage = friendImage;
								friendItem.XP = friendXP;
								m_friendsList.Add(friendItem);
							}
						}
						else
						{
							Destroy(friendItemToInstance);
						}
					}
				}
			}
		}

		#region eventResponses

        private void Event_OnPropertyStoreLoad(HLPropertyList propertyList)
        {
            // A null result from the saved data is swapped for an empty leaderboard, so later
            // calls never deal with a null board.
            m_scoreLeaderboard = EventLeaderboard.OnPropertyStoreLoad(propertyList, SaveProperty_LeaderboardsMenu_Leaderboard);
            if (m_scoreLeaderboard == null)
            {
                m_scoreLeaderboard = new EventLeaderboard();
            }
        }
		
		private void Event_FriendLeaderboardResponse(CTNetTypes.GetFriendLeaderboardResponse response)
		{
			if(response != null)
			{
				PopulatePlayerItem();
				m_scoreLeaderboard.CreateFromFriendLeaderboardResponse(response);
				PopulateFriendsList();
			}
		}

		#endregion

		#region helper methods

		private void UpdatePlayerPositionOnLadder()
		{
			if(m_myself != null)
			{
				m_myself.XP = PlayerState.Instance.ProgressLadderAnimatedXPAmount;
				int levelIndex = 0;
				ProgressLadderDisplayItem item = m_progressLadder.GetDisplayItemForXP(m_myself.XP, out levelIndex);
				ProgressLadderDisplayItem nextLevelItem = m_progressLadder.GetDisplayItemForLevel(levelIndex + 1);
				GameObject container = nextLevelItem.GetFriendsContainer();
				Vector3 pos = item.GetPositionOnDisplayItemForXP(m_myself.XP);
				// Uses the half-height offset that friends use, not the full-height offset from
				// PopulatePlayerItem.
				pos.y -= nextLevelItem.m_rectTranform.rect.height/2 + item.m_rectTranform.rect.height/2;
				m_myself.ChangeParent(container);
				m_myself.SetPositionRelativeToParent(pos);
			}
		}

		private void CleanFriendsList()
		{
			m_friendsPerLevel.Clear();
			
			for(int i = 0; i < m_instancedPrefabs.Count; i++)
			{
				Destroy(m_instancedPrefabs[i]);
			}
			m_instancedPrefabs.Clear();
		}
		
		/// <summary>
		/// With m_maxFriendsPerLevel at 4, the first call for level 3 adds that level with a count
		/// of 1. The next three calls raise the count to 4 and return true, and a fifth call
		/// returns false.
		/// </summary>
		private bool CanPlaceFriendOnLevel(int level)
		{
			for(int i = 0; i < m_friendsPerLevel.Count; i++)
			{
				if(m_friendsPerLevel[i].m_levelNumber == level)
				{
					if(m_friendsPerLevel[i].m_friendsCount  < m_maxFriendsPerLevel)
					{
						m_friendsPerLevel[i].m_friendsCount++;
						return true;
					}
					else
					{
						return false;
					}
				}
			}
			
			FriendsPerLevel friendPerLevel = new FriendsPerLevel(level, 1);
			m_friendsPerLevel.Add(friendPerLevel);
			
			return true;
		}

		#endregion

		#region public

		public void StopUpdatingFriends()
		{
			// Stops every coroutine running on this behaviour.
			StopAllCoroutines();
		}

		#endregion
	}
}
