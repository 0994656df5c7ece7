/*
 * Keeps the player's social-network friends and the server's list of active friends, and answers
 * lookups that cross between server player ids and social ids. UpdateFriends stores the social
 * friends. PopulateActiveInactiveFriendsList then stores the active friends, derives inactive
 * friends as social friends whose id matches no active friend's Facebook or Game Center id, and
 * raises OnUpdatedFriendsLists, so it must follow UpdateFriends to use current social data. Most
 * lookups go from player id to ActiveFriend through FindUser, then to an SLSocialUser by id,
 * trying Facebook before Game Center. OnSocialLogout clears all three lists, after which lookups
 * give null, empty or 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using CTNetTypes;
using SocialNetworkEngine;
using SonicDash;

public class ServerDispatchFriends
{
	// Temp list used until server data is is better
	static string[] m_fakeNameList = new string[]{"John", "Patricia", "Robert", "Jennifer", "Michael", "Elizabeth", "William", "Linda", "David", "Barbara",
												"Richard", "Susan", "Joseph", "Margaret", "Charles", "Jessica", "Thomas", "Sarah", "Christopher", "Dorothy",
												"Daniel", "Karen", "Matthew", "Nancy", "Donald", "Betty", "Anthony", "Lisa", "Mark", "Sandra",
												"Paul", "Ashley", "Steven", "Kimberly", "George", "Donna", "Kenneth", "Helen", "Andrew", "Carol",
												"Edward", "Michelle", "Joshua", "Emily", "Brian", "Amanda", "Kevin", "Melissa", "Ronald", "Deborah",
												"Timothy", "Laura", "Jason", "Stephanie", "Jeffrey", "Rebecca", "Ryan", "Sharon", "Gary", "Cynthia",
												"Nicholas", "Kathleen", "Eric", "Anna", "Jacob", "Shirley", "Stephen", "Ruth", "Jonathan", "Amy",
												"Larry", "Angela", "Frank", "Brenda", "Scott", "Virginia", "Justin", "Pamela", "Brandon", "Catherine",
												"Raymond", "Katherine", "Gregory", "Nicole", "Samuel", "Christine", "Benjamin", "Samantha", "Patrick", "Janet",
												"Jack", "Debra", "Dennis", "Carolyn", "Alexander", "Rachel", "Jerry", "Heather", "Tyler", "Maria",
												"Henry", "Diane", "Douglas", "Julie", "Aaron", "Joyce", "Peter", "Emma", "Jose", "Frances",
												"Walter", "Evelyn", "Adam", "Joan", "Zachary", "Martha", "Nathan", "Christina", "Harold", "Kelly",
												"Kyle", "Lauren", "Carl", "Victoria", "Arthur", "Judith", "Gerald", "Alice", "Roger", "Ann",
												"Keith", "Cheryl", "Lawrence", "Jean", "Jeremy", "Doris", "Terry", "Megan", "Albert", "Marie",
												"Joe", "Andrea", "Sean", "Kathryn", "Nick", "Jacqueline", "Christian", "Gloria", "Jesse", "Teresa",
												"Austin", "Sara", "Billy", "Janice", "Bruce", "Hannah", "Ralph", "Julia", "Bryan", "Rose",
												"Ethan", "Theresa", "Roy", "Grace", "Eugene", "Judy", "Jordan", "Beverly", "Louis", "Olivia",
												"Wayne", "Denise", "Alan", "Marilyn", "Harry", "Amber", "Russell", "Danielle", "Juan", "Brittany",
												"Dylan", "Diana", "Randy", "Mildred", "Philip", "Jane", "Vincent", "Madison", "Noah", "Lori",
												"Bobby", "Tiffany", "Howard", "Kathy", "Gabriel", "Tammy", "Johnny", "Kayla",
												
												// LEAVE For certification
												"Arlo", "Mina", "Bram", "Tessa", "Orin", "Lyra", "Cade", "Nell", "Rowan", "Ivy", "Quinn",
												"Mara", "Teo", "Wren", "Dax", "Cora", "Ezra", "Juno", "Milo", "Faye"};
	
	/// <summary>
	/// Server-supplied friends, each with a player id and an optional FacebookId and GamecenterId.
	/// </summary>
	CTNetTypes.ActiveFriend[] m_activeFriends;
	/// <summary>
	/// Social friends with no active match; rebuilt on every PopulateActiveInactiveFriendsList
	/// call.
	/// </summary>
	List<SLSocialUser> m_inactiveFriends;
	/// <summary>
	/// Set by UpdateFriends; every social-user lookup searches this array.
	/// </summary>
	SLSocialUser[]			m_socialFriends;

        /// <summary>
        /// Event name raised once the active and inactive lists have been rebuilt.
        /// </summary>
        public class EventNames
        {
                public static string OnUpdatedFriendsLists = "OnUpdatedFriendsLists";
        }


	public ServerDispatchFriends()
	{
	}

	public List<SLSocialUser> InactiveFriends
	{
		get{ return m_inactiveFriends;}
	}
	
	public CTNetTypes.ActiveFriend[] ActiveFriends
	{
		get{ return m_activeFriends;}
	}

	/// <summary>
	/// The integer Random.Range excludes its upper bound, so with 5 friends the index is 0 to 4.
	/// </summary>
	public CTNetTypes.ActiveFriend PickRandomFriend()
	{
		if(m_activeFriends == null || m_activeFriends.Length == 0)
		{
			return null;
		}
		else
		{
			int index = UnityEngine.Random.Range(0, m_activeFriends.Length);
			return m_activeFriends[index];
		}
	}

	public void OnSocialLogout()
	{
		m_socialFriends = null;
		m_activeFriends = null;
		m_inactiveFriends = null;
	}

	/// <summary>
	/// Facebook selects friends who have a FacebookId, and every other network value selects
	/// friends who have a GamecenterId; a friend with both appears under either network.
	/// </summary>
	public List<long> GetActiveFriendPlayerIds(SLSocialNetworkType network)
	{
		List<long> playerIds = new List<long>();
		
		if(m_activeFriends != null)
		{
			long id;
			for(int i = 0; i < m_activeFriends.Length; i++)
			{
				if(network == SLSocialNetworkType.Facebook)
				{
					if(!string.IsNullOrEmpty(m_activeFriends[i].FacebookId))
					{
						id = m_activeFriends[i].PlayerId;
						playerIds.Add(id);
					}
				}
				else
				{
					if(!string.IsNullOrEmpty(m_activeFriends[i].GamecenterId))
					{
						id = m_activeFriends[i].PlayerId;
						playerIds.Add(id);
					}
				}
				
			}
		}
		return playerIds;
	}

	/// <summary>
	/// Negative ids are handed to FakeFriendsInfo, and the local player gets their own avatar. When
	/// a FacebookId is set, Game Center is not tried even if the Facebook lookup returns null,
	/// unlike GetPrimarySocialUser.
	/// </summary>
	public Texture2D GetActiveFriendsPicture(long playerID)
	{
		if(playerID < 0)
		{
			return FakeFriendsInfo.Instance.GetFakeFriendsPicture(playerID);
		}
		
		if(playerID == CTNet.LocalPlayerId)
		{
			if(SLPluginSocial.Me != null)
				return SLPluginSocial.Me.avatarImage;
			else
				return null;
		}

		CTNetTypes.ActiveFriend user = FindUser(playerID);
		if (user != null)
		{
			if(!string.IsNullOrEmpty(user.FacebookId))
			{
				return GetFacebookFriendPicture(user.FacebookId);
			}
			else if(!string.IsNullOrEmpty(user.GamecenterId))
			{
				return GetGamecenterFriendPicture(user.GamecenterId);
			}
		}
		
		return null;
	}

	public Texture2D GetFacebookFriendPicture(string facebookID)
	{
		SLSocialUser friend = FindFacebookFriend(facebookID);
		if (friend != null)
		{
			return friend.avatarImage;
		}
		
		return null;
	}

	public Texture2D GetGamecenterFriendPicture(string gamecenterID)
	{
		SLSocialUser friend = FindGameCenterFriend(gamecenterID);
		if (friend != null)
		{
			return friend.avatarImage;
		}
		
		return null;
	}

	/// <summary>
	/// Any empty Facebook id falls through to Game Center, so an unknown player yields an empty
	/// string with network set to GameCenter.
	/// </summary>
	public string GetPrimarySocialIDWithNetwork(long playerID, out SLSocialNetworkType network)
	{
		string id = GetFacebookID(playerID);
		if(!String.IsNullOrEmpty(id))
		{
			network = SLSocialNetworkType.Facebook;
		}
		else
		{
			id = GetGamecenterID(playerID);
			network = SLSocialNetworkType.GameCenter;
		}
		return id;
	}

	/// <summary>
	/// A network is used only if its id is set and found in m_socialFriends; a Facebook miss falls
	/// through to Game Center.
	/// </summary>
	public SLSocialUser GetPrimarySocialUser(long userId)
	{
		CTNetTypes.ActiveFriend user = FindUser(userId);
		if (user != null)
		{
			if(!string.IsNullOrEmpty(user.FacebookId))
			{
				SLSocialUser friend = FindFacebookFriend(user.FacebookId);
				if(friend != null)
				{
					return friend;
				}
			}
			
			if(!string.IsNullOrEmpty(user.GamecenterId))
			{
				SLSocialUser friend = FindGameCenterFriend(user.GamecenterId);
				if(friend != null)
				{
					return friend;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Empty string, not null, when no social user matches.
	/// </summary>
	public string GetFriendName(long userId)
	{
		SLSocialUser friend = GetPrimarySocialUser(userId);
		if(friend != null)
		{
			return friend.name;
		}
		else
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Linear search that returns the first match; null when the list is unset or the id is absent.
	/// </summary>
	public CTNetTypes.ActiveFriend FindUser(long userId)
	{
		if(m_activeFriends == null)
		{
			return null;
		}
		
		for (int j = 0; j < m_activeFriends.Length; j++)
		{
			if (m_activeFriends[j].PlayerId == userId)
			{
				return m_activeFriends[j];
			}
		}
		return null;
	}

	/// <summary>
	/// Searches the social friends first and only then compares against the signed-in user.
	/// </summary>
	public SLSocialUser FindSocialUser(string socialID)
	{
		SLSocialUser user = FindFacebookFriend(socialID);
		if( user != null )
		{
			return user;
		}
		
		user = FindGameCenterFriend(socialID);
		if( user != null)
		{
			return user;
		}
		
		if(SLPluginSocial.Me != null && socialID == SLPluginSocial.Me.id)
		{
			return SLPluginSocial.Me;
		}
		
		return null;
	}

	/// <summary>
	/// Compares only SLSocialUser.id over every social friend without checking the network;
	/// FindGameCenterFriend does the same comparison.
	/// </summary>
	public SLSocialUser FindFacebookFriend(string facebookId)
	{
		if(m_socialFriends != null)
		{
			for (int i = 0; i < m_socialFriends.Length; i++)
			{
				if (m_socialFriends[i].id == facebookId)
				{
					return m_socialFriends[i];
				}
			}
		}
		return null;
	}

	public SLSocialUser FindGameCenterFriend(string gcID)
	{
		if(m_socialFriends != null)
		{
			for (int i = 0; i < m_socialFriends.Length; i++)
			{
				if (m_socialFriends[i].id == gcID)
				{
					return m_socialFriends[i];
				}
			}
		}
		return null;
	}


	/// <summary>
	/// Copies the list into an array and does not rebuild the inactive list; call
	/// PopulateActiveInactiveFriendsList afterwards.
	/// </summary>
	public void UpdateFriends(List<SLSocialUser> friends)
	{
        m_socialFriends = friends.ToArray();
	}

	/// <summary>
	/// Each social friend is checked against every active friend; for example, social ids {a, b}
	/// with one active friend whose GamecenterId is b give an inactive list of just a. With no
	/// social friends set, the inactive list is empty.
	/// </summary>
	public void PopulateActiveInactiveFriendsList(CTNetTypes.ActiveFriend[] activeFriends)
	{
		int i, j;
		bool match = false;
		m_activeFriends = activeFriends;
		m_inactiveFriends = new List<SLSocialUser>();
		for(i = 0; m_socialFriends != null && i < m_socialFriends.Length; i++)
		{
			match = false;
			for (j = 0; j < m_activeFriends.Length; j++)
			{
				if (m_socialFriends[i].id == m_activeFriends[j].FacebookId || m_socialFriends[i].id == m_activeFriends[j].GamecenterId)
				{
					match = true;
					break;
				}
			}
			
			if(!match)
			{
				m_inactiveFriends.Add(m_socialFriends[i]);
			}
		}

		HLEventDispatch.GenerateEvent(EventNames.OnUpdatedFriendsLists);
	}

	/// <summary>
	/// Returns 0 when nothing matches, and also when m_activeFriends is null even for the local
	/// user, because that check runs first; each entry is compared by FacebookId and then by
	/// GamecenterId.
	/// </summary>
	public long FindUserId(SLSocialUser toUser)
	{
		long userId = 0;
		if (m_activeFriends == null || toUser == null)
		{
			return 0;
		}
		
		if(toUser == SLPluginSocial.Me)
		{
			userId = CTNet.LocalPlayerId;
		}
		else
		{
			for (int j = 0; j < m_activeFriends.Length; j++)
			{
				if (m_activeFriends[j].FacebookId == toUser.id)
				{
					userId = m_activeFriends[j].PlayerId;
					break;
				}
				else if(m_activeFriends[j].GamecenterId == toUser.id)
				{
					userId = m_activeFriends[j].PlayerId;
					break;
				}
			}
		}
		return userId;
	}

	private string GetFacebookID(long playerID)
	{
		CTNetTypes.ActiveFriend user = FindUser(playerID);
		if(user != null)
		{
			return FindUser(playerID).FacebookId;
		}
		else
		{
			return string.Empty;
		}
	}
	
	private string GetGamecenterID(long playerID)
	{
		CTNetTypes.ActiveFriend user = FindUser(playerID);
		if(user != null)
		{
			return FindUser(playerID).GamecenterId;
		}
		else
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Uses the same Facebook-then-Game-Center order as GetPrimarySocialUser, and returns Max when
	/// neither network finds the friend.
	/// </summary>
	public SLSocialNetworkType GetSocialRelationship(long friendId)
	{
		CTNetTypes.ActiveFriend user = FindUser(friendId);
		if (user != null)
		{
			if(!string.IsNullOrEmpty(user.FacebookId))
			{
				SLSocialUser friend = FindFacebookFriend(user.FacebookId);
				if(friend != null)
				{
					return SLSocialNetworkType.Facebook;
				}
			}
			
			if(!string.IsNullOrEmpty(user.GamecenterId))
			{
				SLSocialUser friend = FindGameCenterFriend(user.GamecenterId);
				if(friend != null)
				{
					return SLSocialNetworkType.GameCenter;
				}
			}
		}
		return SLSocialNetworkType.Max;
	}

	// This function iterates over the friendIds to split up the friends into what social network they are a friend of.
	// The friends can be friends of both an then each social network callback will be sent for them.
	public delegate void SplitGroupCallback(SLSocialNetworkType networkType, long[] ids);
	/// <summary>
	/// Each id lands in at most one group, because GetSocialRelationship returns a single network
	/// with Facebook first; unknown ids and ids resolving to Max are skipped. For ids {5, 9}, where
	/// 5 resolves to Facebook and 9 is unknown, only one call is made: Facebook with [5]. Callbacks
	/// run in enum order and only for groups that have ids.
	/// </summary>
	public void SplitFriendsIntoSocialGroups(long[] friendIds, SplitGroupCallback callbackFunc)
	{
		List<long>[] sortedFriendsArray = new List<long>[(int)SLSocialNetworkType.Max];
		for(int i = 0; i < friendIds.Length; i++)
		{
			long id = friendIds[i];
			CTNetTypes.ActiveFriend networkUser = FindUser(id);
			if(networkUser != null)
			{
				int networkSystemIndex = (int)GetSocialRelationship(id);
				if(networkSystemIndex >= (int)SLSocialNetworkType.Max)
				{
					continue;
				}
				if(sortedFriendsArray[networkSystemIndex] == null)
				{
					sortedFriendsArray[networkSystemIndex] = new List<long>();
				}
				sortedFriendsArray[networkSystemIndex].Add(id);
			}
		}

		for(int i = 0; i < (int)SLSocialNetworkType.Max; i++)
		{
			if(sortedFriendsArray[i] != null)
			{
				long[] ids = sortedFriendsArray[i].ToArray();
				callbackFunc((SLSocialNetworkType)i, ids);
			}
		}
	}
	
	
	/// <summary>
	/// The C# remainder keeps the sign of playerId, so a negative remainder is shifted up by the
	/// list length: playerId -1 maps to the last name, and a playerId of length + 2 maps to index
	/// 2.
	/// </summary>
	public string GetFakeNameFor(long playerId)
	{
		long index = playerId % m_fakeNameList.Length;
		if(index < 0)
		{
			index += m_fakeNameList.Length;
		}
		return m_fakeNameList[index];	
	}

}
