/*
 * Builds the friends or event leaderboard list from pooled entry objects, handles pull-down
 * refresh, and focuses the list on the most relevant row. SetupLeaderboard returns the previous
 * rows to per-type pools and chooses which leaderboard to show, and SetupSpecificLeaderboard then
 * fills it. A refresh runs in steps: RefreshLeaderbaord widens the top padding and requests a
 * fetch, RefreshAnimationGoingUp narrows it again, and RefreshAnimationFinihed rebuilds the list.
 * Handlers registered while enabled trigger fetches, local refreshes and rebuilds when friends,
 * requests or social login change; m_refreshing and m_forceNoFocusNext carry state between these
 * calls.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

namespace SonicDash.UI.Content
{
    public class LeaderboardUIController : MonoBehaviour
    {
		#region UI Object references
        [SerializeField]
        private 	bool 										m_isAlwaysFriendsLeaderboard;
        
        [SerializeField]	
        private 	GameObject 									m_playerLeaderboardEntry;
        [SerializeField]
        private 	GameObject 									m_friendLeaderboardEntry;
        [SerializeField]
        private 	GameObject 									m_fakeFriendLeaderboardEntry;
        [SerializeField]
        private 	GameObject 									m_friendRequestLeaderboardEntry;
		
		/// <summary>
		/// Interval in seconds passed to the fetch request on every frame.
		/// </summary>
		[SerializeField]
		private     float                                       m_leaderboardFetchFrequencyInSeconds = 512.0f;
			
        [SerializeField]
        private 	GameObject 									m_leaderboardObject;
        
        [SerializeField]
        private 	ScrollRectRendererOptimiser 				m_optimiser;
        
        [SerializeField]
        private 	UIScrollRectFocus 							m_rectFocus;

		[SerializeField]
		private		PullDownRefresh 							m_pullDownRefresh;
		/// <summary>
		/// Extra pixels added to the layout's top padding while a pull refresh is in progress.
		/// </summary>
		[SerializeField]
		private 	int 										m_upperMarginIncrease;	
		
		[SerializeField]
		private     float                                       m_marginLerpTime=0.3f;

		[SerializeField]
		private		Image 										m_leagueRankIcon;

        #endregion

        #region Events
        [SerializeField]
        private     UnityEngine.Events.UnityEvent               m_onReloadingLeaderboard = new UnityEngine.Events.UnityEvent (); 
        [SerializeField]
        private     UnityEngine.Events.UnityEvent               m_onFinishedReloadingLeaderboard = new UnityEngine.Events.UnityEvent ();        
        #endregion

        #region Private variables
        /// <summary>
        /// Rows currently in the list; on rebuild each one moves to the pool for its type. Player
        /// rows are not pooled, because the single m_playerLeaderboardEntry is reused.
        /// </summary>
        private List<LeaderboardUIEntry> m_usedEntries = new List<LeaderboardUIEntry> ();
        private List<LeaderboardUIEntry> m_unusedFriendEntries = new List<LeaderboardUIEntry> ();
        private List<LeaderboardUIEntry> m_unusedRequestEntries = new List<LeaderboardUIEntry> ();
        private List<LeaderboardUIEntry> m_unusedFakeFriendEntries = new List<LeaderboardUIEntry> ();
        /// <summary>
        /// Player IDs of the friend rows shown before the current rebuild, used to spot newly added
        /// friends.
        /// </summary>
        private List<long> m_existingFriendIds = new List<long> ();
        
        private SonicDash.Events.Event m_eventToUse;
        private	VerticalLayoutGroup											m_layout;
		private int 														m_originalPadding;
		/// <summary>
		/// Name from the most recent friend request, used to focus its row. It is cleared 3 seconds
		/// after being set, or once its friend row has been focused.
		/// </summary>
		private string 														m_lastRequestedFriendCode;
		private float 														m_friendRequestTimer;
		
		/// <summary>
		/// Suppresses focusing for the next rebuild only; it is cleared at the end of
		/// SetupSpecificLeaderboard.
		/// </summary>
		private bool 														m_forceNoFocusNext;
		
		/// <summary>
		/// Set while a pull refresh is under way; it blocks repeat refreshes and makes the
		/// pull-state properties report nothing.
		/// </summary>
		private bool														m_refreshing;
        #endregion
		
		#region Public properties
		[DefaultPropertyValue("CODE01")]
		public string FriendCode
		{
			get
			{
				return ( ServerDispatch.FriendCode );
			}
			
			private set {}
		}
		
		/// <summary>
		/// While refreshing, the pull-state properties return false or 0, so the pull indicator
		/// stays idle.
		/// </summary>
		[DefaultPropertyValue(false)]
		public bool StartedRefreshScroll
		{
			get
			{
				return( m_refreshing ? false : m_pullDownRefresh.StartedScrolledForRefresh );
			}
			
			private set {}
		}
		
		
		[DefaultPropertyValue(0)]
		public float RefreshScrollProgress
		{
			get
			{
				return( m_refreshing ? 0.0f : m_pullDownRefresh.ProgressScrolledForRefresh );
			}
			
			private set {}
		}
		
		[DefaultPropertyValue(false)]
		public bool RefreshReady
		{
			get
			{
				return( m_refreshing ? false : m_pullDownRefresh.EnoughScrolledForRefresh );
			}
			
			private set {}
		}


		
		#endregion
		
		#region Public interface
		/// <summary>
		/// Ignored while a refresh is already running. Otherwise the padding starts growing, the
		/// next rebuild is kept from refocusing, and a fetch is requested with interval 0.
		/// </summary>
		public void RefreshLeaderbaord()
		{			
			if( m_refreshing )
			{
				return;
			}
			
			m_refreshing = true;
			m_forceNoFocusNext = true;
			StartCoroutine( ChangeTopPadding(false) );
			MonoSingleton< LeaderboardController >.Instance.RequestFetchFriendsLeaderboard( 0f );
		}
		
		public void RefreshAnimationGoingUp()
		{
			StartCoroutine( ChangeTopPadding(true) );
		}
		
		public void RefreshAnimationFinihed()
		{
			SetupLeaderboard( false, m_eventToUse, false );
		}
		
        /// <summary>
        /// When refresh is true, the current rows and stored event are left as they are and the
        /// list is not rebuilt, though the rank icon can still update. notFocus stops the list from
        /// scrolling to a row.
        /// </summary>
        public void SetupLeaderboard( bool refresh, SonicDash.Events.Event useEvent = null, bool notFocus = false )
        {
			if( m_leaderboardObject != null && !refresh )
			{
                m_eventToUse = useEvent;
                m_playerLeaderboardEntry.gameObject.SetActive( false );
                // Moved under the list's parent so it leaves the layout; it is reattached if the
                // new data contains a player row.
                m_playerLeaderboardEntry.transform.SetParent( m_leaderboardObject.transform.parent );
                
                m_existingFriendIds.Clear();
                
				for( int i = 0; i < m_usedEntries.Count; ++i )
				{
					switch( m_usedEntries[ i ].EntryType )
					{
						case SonicDash.Events.EventLeaderboardScore.LeaderboardEntryType.Friend:
							m_unusedFriendEntries.Add( m_usedEntries[ i ] );
                            m_existingFriendIds.Add( m_usedEntries[ i ].PlayerID );
							break;
						
                        case SonicDash.Events.EventLeaderboardScore.LeaderboardEntryType.FakeFriend:
                            m_unusedFakeFriendEntries.Add( m_usedEntries[ i ] );
                            break;

						case SonicDash.Events.EventLeaderboardScore.LeaderboardEntryType.Request:
							m_unusedRequestEntries.Add( m_usedEntries[ i ] );
							break;
					}
					m_usedEntries[ i ].gameObject.SetActive( false );
					m_usedEntries[ i ].gameObject.transform.SetParent( m_leaderboardObject.transform.parent );
				}
				
				m_usedEntries.Clear();
			}
			
			SonicDash.Events.EventLeaderboard currentLeaderboard = MonoSingleton< LeaderboardController >.Instance.ScoreLeaderboard;
			
			// An event leaderboard is used when this is not a friends-only view and a run-ended
			// event exists, or when an event is already stored. The run-ended event takes
			// precedence over the last active one.
			if( ( !m_isAlwaysFriendsLeaderboard
			    && MonoSingleton< SonicDash.Events.EventsController >.Instance.EventRunEnded != null )
			        || m_eventToUse != null )
            {
                if( m_eventToUse == null )
                {
                    if( MonoSingleton< SonicDash.Events.EventsController >.Instance.EventRunEnded != null )
                    {
                        m_eventToUse = MonoSingleton< SonicDash.Events.EventsController >.Instance.EventRunEnded;
                    }
                    else
                    {
                        m_eventToUse = MonoSingleton< SonicDash.Events.EventsController >.Instance.LastActiveEvent;
                    }
                }

				currentLeaderboard = m_eventToUse.GetLeaderboard();
				
				Sprite leagueRankIcon = m_eventToUse.RankIcon;
				if( leagueRankIcon != null && m_leagueRankIcon != null )
				{
					m_leagueRankIcon.sprite = leagueRankIcon;
					m_leagueRankIcon.gameObject.SetActive( true );
				}
				else if( m_leagueRankIcon != null )
				{
					m_leagueRankIcon.gameObject.SetActive( false );
				}
            }
			
			SetupSpecificLeaderboard( refresh, currentLeaderboard, notFocus, m_eventToUse );
        }
		
		#endregion
	
		#region MonoBehaviour methods
		private void Awake()
		{
			// The original top padding is the base that ChangeTopPadding animates away from and
			// back to.
			m_layout = m_leaderboardObject.GetComponent<VerticalLayoutGroup>();
			m_originalPadding = m_layout.padding.top;
		}

        private void OnEnable()
        {
			// All interests are dropped in OnDisable, so these events only arrive while the
			// component is enabled.
			HLEventDispatch.RegisterInterest( "FriendLeaderboardResponse", this, HLEventDispatch.Priority.Lowest );            
			HLEventDispatch.RegisterInterest( "LeaderboardRequest", this );
			HLEventDispatch.RegisterInterest( "AddCustomFriendResponse", this, HLEventDispatch.Priority.Lowest );
			HLEventDispatch.RegisterInterest( "LeaderboardFriendRequestChanged", this );
			HLEventDispatch.RegisterInterest( "OnSocialLogoutSuccess", this, HLEventDispatch.Priority.Low );
			HLEventDispatch.RegisterInterest( "OnSocialLoginSuccess", this, HLEventDispatch.Priority.Low );
        }
        
		private void OnDisable()
		{            
            HLEventDispatch.UnregisterAllInterests( this );
		}	
		

		
		private void Update()
		{			
			// Called every frame with the configured interval; other paths pass 0 instead.
			MonoSingleton< LeaderboardController >.Instance.RequestFetchFriendsLeaderboard( m_leaderboardFetchFrequencyInSeconds );
			
			// Counts down the 3 s window after a friend request. When it expires, the remembered
			// code is cleared and the next rebuild does not refocus.
			if( m_friendRequestTimer > 0.0f )
			{
				m_friendRequestTimer -= Time.deltaTime;
				
				if( m_friendRequestTimer <= 0.0f )
				{
					m_lastRequestedFriendCode = string.Empty;
					m_forceNoFocusNext = true;
				}
			}
				
		}
		#endregion
		
		#region Event handling
		private void Event_OnSocialLoginSuccess( SLSocialUser user )
		{
			MonoSingleton< LeaderboardController >.Instance.RequestFetchFriendsLeaderboard( 0.0f );
		}
		
		private void Event_OnSocialLogoutSuccess( SLSocialUser user )
		{
			MonoSingleton< LeaderboardController >.Instance.RequestFetchFriendsLeaderboard( 0.0f );			
		}
		
		private void Event_FriendLeaderboardResponse( CTNetTypes.GetFriendLeaderboardResponse response )
		{
            m_onFinishedReloadingLeaderboard.Invoke();
		}
        
		private void Event_LeaderboardRequest()
        {
            m_onReloadingLeaderboard.Invoke();
        }

		private void Event_AddCustomFriendResponse( CTNetTypes.CustomFriendResponse response, string friendCode )
		{
			if( response == null )
			{
				return;
			}
			
			// A response for a different code cancels focusing on the pending request.
			if( m_lastRequestedFriendCode != friendCode )
			{
				m_lastRequestedFriendCode = string.Empty;
			}
			
			// A result of 1 triggers a new server fetch; any other result refreshes locally and
			// rebuilds the list from local data.
			if( response.Result == 1 )
			{				
				MonoSingleton< LeaderboardController >.Instance.RequestFetchFriendsLeaderboard( 0f );
			}
			else
			{
				MonoSingleton< LeaderboardController >.Instance.LocalRefresh();
				SetupLeaderboard( false, m_eventToUse );
			}
		}
		
		private void Event_LeaderboardFriendRequestChanged( string friendCode, bool notFocus )
		{			
			MonoSingleton< LeaderboardController >.Instance.LocalRefresh();
			m_lastRequestedFriendCode = friendCode;
			// Keeps the code for 3 seconds so the rebuild can focus that request row.
			m_friendRequestTimer = 3f;
			SetupLeaderboard( false, m_eventToUse, notFocus );
		}
		
		#endregion
		
		#region Implementation
					
		/// <summary>
		/// With decrease false, the padding grows from the original value to the original plus the
		/// increase; with true, it shrinks back. For example, 10 and 50 over 0.3 s goes from 10 to
		/// 60 in about 0.3 s. Mathf.Lerp clamps t, so the last pass, with t above 1, sets the exact
		/// end value.
		/// </summary>
		private IEnumerator ChangeTopPadding( bool decrease )
		{
			float lerpValue = 0;
			float marginTimeCount = 0;
			int startValue;
			int endValue;
			if( decrease )
			{
				startValue = m_originalPadding + m_upperMarginIncrease;				
				endValue = m_originalPadding;
			}
			else
			{				
				startValue = m_originalPadding;				
				endValue = m_originalPadding + m_upperMarginIncrease;
			}
			
			while( lerpValue <= 1 )
			{					
				yield return null;
				marginTimeCount += Time.deltaTime;
				lerpValue = marginTimeCount / m_marginLerpTime;
				m_layout.padding.top = (int) Mathf.Lerp( startValue, endValue, lerpValue );
				m_layout.SetLayoutVertical();
			}
		}
		
        private void SetupSpecificLeaderboard( bool refresh, SonicDash.Events.EventLeaderboard currentLeaderboard, bool notFocus, SonicDash.Events.Event eventToUse )
        {
			if( m_leaderboardObject != null && !refresh && currentLeaderboard != null )
			{
				LeaderboardUIEntry playerEntry = null;
				LeaderboardUIEntry requestEntry = null;
				LeaderboardUIEntry friendEntry = null;
				
				int numEntries = currentLeaderboard.GetNumEntries();
				for( int i = 0; i < numEntries; ++i )
				{
					SonicDash.Events.EventLeaderboardScore.LeaderboardEntryType type = currentLeaderboard.GetEntryType( i );

					LeaderboardUIEntry entry = null;
					switch( type )
					{
						// The single player row object is reused on every rebuild.
						case SonicDash.Events.EventLeaderboardScore.LeaderboardEntryType.Player:
							entry = m_playerLeaderboardEntry.GetComponent< LeaderboardUIEntry >();
							playerEntry = entry;
							break;
						
                        case SonicDash.Events.EventLeaderboardScore.LeaderboardEntryType.Friend:
							// Pools are used last-in, first-out, and a new instance is created
							// only when the pool is empty.
							if( m_unusedFriendEntries.Count > 0 )
                            {
                                entry = m_unusedFriendEntries[ m_unusedFriendEntries.Count - 1 ];
                                m_unusedFriendEntries.RemoveAt( m_unusedFriendEntries.Count - 1 );
                            }
                            else
                            {
                                entry = GameObject.Instantiate( m_friendLeaderboardEntry ).GetComponent< LeaderboardUIEntry >();
                            }
                                   
                            // A friend missing from the previous list counts as newly added; if
                            // there are several, the last one is kept.
                            if( !m_existingFriendIds.Contains( currentLeaderboard.GetPlayerId( i ) ) )
                            {
							    friendEntry = entry;
                            }
                            break;
						
                        case SonicDash.Events.EventLeaderboardScore.LeaderboardEntryType.FakeFriend:
                            if( m_unusedFakeFriendEntries.Count > 0 )
                            {
                                entry = m_unusedFakeFriendEntries[ m_unusedFakeFriendEntries.Count - 1 ];
                                m_unusedFakeFriendEntries.RemoveAt( m_unusedFakeFriendEntries.Count - 1 );
                            }
                            else
                            {
                                entry = GameObject.Instantiate( m_fakeFriendLeaderboardEntry ).GetComponent< LeaderboardUIEntry >();
                            }
                            break;
                        
                        case SonicDash.Events.EventLeaderboardScore.LeaderboardEntryType.Request:
							FriendRequestManager.RequestStatus? reqStatus = currentLeaderboard.GetEntryRequestStatus( i );
							// Request rows are skipped only when their status is known to be
							// Deleted; a missing status still produces a row.
							if( reqStatus.GetValueOrDefault() != FriendRequestManager.RequestStatus.Deleted || !reqStatus.HasValue )
							{
								if( m_unusedRequestEntries.Count > 0 )
								{
									entry = m_unusedRequestEntries[ m_unusedRequestEntries.Count - 1 ];
									m_unusedRequestEntries.RemoveAt( m_unusedRequestEntries.Count - 1 );
								}
								else
								{
									entry = GameObject.Instantiate( m_friendRequestLeaderboardEntry ).GetComponent< LeaderboardUIEntry >();
								}
								// Marks the row for the most recent request so it can be focused.
								if( currentLeaderboard.GetUserName( i ) == m_lastRequestedFriendCode )
								{
									requestEntry = entry;
								}
							}
							break;
					}
					
					if( entry != null )
					{
						m_usedEntries.Add( entry );
						entry.SetupEntry( currentLeaderboard, i, eventToUse );		
						entry.gameObject.SetActive( true );
						// SetParent appends each row as the last child, so the layout follows the
						// leaderboard's entry order.
						entry.gameObject.transform.SetParent( m_leaderboardObject.transform );
					}
					

				}
				
				if( m_optimiser != null )
				{
					m_optimiser.SetDirtySkipAFrame();
				}
				
				// Focus priority is the just-requested friend's request row first, then a newly
				// added friend while a request code is still remembered, then the player's own
				// row.
				if( m_rectFocus != null && !notFocus && !m_forceNoFocusNext )
				{
					if( requestEntry != null )
					{
						StartCoroutine( FocusOnRightEntryAfterFrame( requestEntry ) );
						requestEntry = null;
					}
					else if( friendEntry != null && !string.IsNullOrEmpty( m_lastRequestedFriendCode ) )
					{
						StartCoroutine( FocusOnRightEntryAfterFrame( friendEntry ) );
						friendEntry = null;
						m_lastRequestedFriendCode = string.Empty;
					}
					else if( m_playerLeaderboardEntry != null && playerEntry != null )
					{
						StartCoroutine( FocusOnRightEntryAfterFrame( playerEntry ) );
					}
				}
			}
			// Reset even when nothing was rebuilt, so a suppressed focus and the refreshing flag
			// last for one call only.
			m_forceNoFocusNext = false;
			m_refreshing = false;
        }
		
		private IEnumerator FocusOnRightEntryAfterFrame( LeaderboardUIEntry entry )
		{
			// Waits for the end of the frame so the rows are laid out before scrolling to the
			// entry.
			yield return new WaitForEndOfFrame();
			m_rectFocus.SetSelectedItem( entry.gameObject, false );
		}
		
        #endregion
        
    }
	
}
