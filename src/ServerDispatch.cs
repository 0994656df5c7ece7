using UnityEngine;
using NativePlugins;
using System.Collections.Generic;
using System;
using Lorsalio.Localisation;
using SonicDash;
using SonicDash.UI;
using System.Collections;

public class ServerDispatch : MonoSingleton<ServerDispatch>
{
	[SerializeField]
	private string m_getStateOverrideFile;
	public string GetStateOverrideFile
	{
		get{ return m_getStateOverrideFile; }
	}

	public enum SynchState
	{
		Idle,
		Login,
		LoginPendingAccountChange,
		SyncKeepAliveInProgress,
		SyncPlayerStateInProgress,
		SyncFriendsInProgress,
		InConflict,
		InError,
		InErrorLogin,
		Terminated,
	}
	
	public enum ConnectionState
	{
		Connected,
		NoInternet,
		Connecting,
		ServerBusy,
		WrongVersion,
	}

	private class LoginEntry
	{
		public string m_fbID;
		public string m_gcID;
	}

	private const int TimeToKeepAlive = 40;
	private const int TimeToLoginExpire = 55;
	
	private HLLiveStrings m_liveStrings;

	private bool m_serverBusy;
	private bool m_serverConnectedThisSession;

    [SerializeField]
    private int[] m_errorTimeouts = new int[]{5, 30, 60, 120};
    [SerializeField]
    private int  m_errorFreeReset = 120;
    [SerializeField]
    private int m_serverBusyTimeout = 300;
    [SerializeField]
    private int m_maxTransactionsToSendWIFI = 50;
    [SerializeField]
	private int m_maxTransactionsToSendNonWIFI = 10;
	
	private long m_lastPostPlayerStateHash = -1;
	private int m_lastPostPlayerStateTranactionCount;

	private const float ServerSyncWaitTime = 5.0f;
	private float m_serverSyncTimer = 0;

	private const string SaveProperty_SessionsSinceLastLogin = "ServerDispatch_SessionsSinceLastLogin";
	private const string SaveProperty_LastPlayerID = "ServerDispatch_LastUsedPlayerID";
	private const string SaveProperty_LastUsedDeviceID = "ServerDispatch_LastUsedDeviceID";
	private const string SaveProperty_LastUsedFBID = "ServerDispatch_LastUsedFBID";
	private const string SaveProperty_LastUsedGCID = "ServerDispatch_LastUsedGCID";
	private const string SaveProperty_CohortData = "ServerDispatch_CohortData";
	private const string SaveProperty_LastPostPlayerStateHash = "ServerDispatch_LastPostPlayerStateHash";
	private const string SaveProperty_LastPostPlayerStateTranactionCount = "ServerDispatch_LastPostPlayerStateTranactionCount";
	private const string SaveProperty_FriendCode = "ServerDispatch_FriendCode";
	private const string SaveProperty_CustomName = "ServerDispatch_CustomName";
	private const string SaveProperty_PhoneAdUnit = "ServerDispatch_PhoneAdUnit";
	private const string SaveProperty_TabletAdUnit = "ServerDispatch_TabletAdUnit";
	private const string SaveProperty_LiveStrings = "ServerDispatch_LiveStrings";

	private long m_lastUsedPlayerID = -1;
	private string m_lastUsedDeviceID = string.Empty;
	private string m_lastUsedFbID = string.Empty;
	private string m_lastUsedGcID = string.Empty;
	private string m_cohortData = string.Empty;

	private ServerDispatchFriends m_friendsDispatch;
	private string m_phoneAdUnit;
    private string m_tabletAdUnit;

	public static ServerDispatchFriends FriendsDispatch { get { return MonoSingleton<ServerDispatch>.Instance.m_friendsDispatch; } }


	public static bool IsOnline { get; private set; }

	static public bool ShouldPromptFacebook { get; set; }

	private long m_localPlayerID = -1;
    private bool m_forceKeepAlive;
    private string m_cachedAuthToken;
    
    private string m_friendCode;
    private string m_localCustomName;
    private string m_previousCustomName;
    private bool m_triggerRestorePurchases;
    
    private DateTime m_lastErrorTime = new DateTime(0);
    private DateTime m_lastTokenStamp;
    private int m_errorIndex;

	private ServerDispatch.SynchState m_synchState;
	private ServerDispatch.LoginEntry m_pendingLoginRequest;
	private ServerDispatch.LoginEntry m_processingLoginRequest;
	private ServerDispatch.LoginEntry m_loggedInAs;
	private bool m_PushTokenSent = false;

	private SynchState m_asynchRequestError = SynchState.Idle;

	private bool m_playerStateFetchRequired;
	private bool m_primePromptForFoundAccount;
	private bool m_promptForFoundAccount;

    private bool m_friendsUpdated;
    private bool m_pendingAddFriend;
    private bool m_friendLimitReached;
    private bool m_pendingChangeName;
    
    private string m_pendingAddFriendCode = string.Empty;

	static public string CohortID { get { return MonoSingleton<ServerDispatch>.Instance.m_cohortData; } }

	static public long LocalPlayerID { get { return MonoSingleton<ServerDispatch>.Instance.m_localPlayerID; } }

	static public long SafeLocalPlayerID
	{
		get
		{
			if(MonoSingleton<ServerDispatch>.Instance == null)
			{
				return -1;
			}
			if(MonoSingleton<ServerDispatch>.Instance.m_localPlayerID >= 0)
			{
				return MonoSingleton<ServerDispatch>.Instance.m_localPlayerID;
			}
			return MonoSingleton<ServerDispatch>.Instance.m_lastUsedPlayerID;
		}
	}

	static public string FriendCode { get { return MonoSingleton<ServerDispatch>.Instance.m_friendCode; } }

	static public string CustomName { get { return MonoSingleton<ServerDispatch>.Instance.m_localCustomName; } }

	static public int GameTimeBeforeThisSession { get { return MonoSingleton<ServerDispatch>.Instance.m_gameTimeBeforeThisSession; } }
	
    private CTNetTypes.UpdateFriendsRequest m_updateFriendsRequest = null;

    private int m_sessionsSinceLastLogin = 0;
	private int m_gameTimeBeforeThisSession;

    /// <summary>
    /// Awake this instance.
    /// </summary>
	protected override void Awake()
	{
		CTNet.InitLogJSON();

		HLEventDispatch.RegisterInterest("InitialGameLoadComplete", this);
		HLEventDispatch.RegisterInterest("OnSocialLoginComplete", this);
		HLEventDispatch.RegisterInterest("OnSocialLogoutSuccess", this);
		HLEventDispatch.RegisterInterest("OnSocialGetFriends", this);
		HLEventDispatch.RegisterInterest("OnPropertyStoreSave", this);
		HLEventDispatch.RegisterInterest("OnPropertyStoreLoad", this);

		m_friendsDispatch = new ServerDispatchFriends();

		m_pendingLoginRequest = null;
		m_processingLoginRequest = null;
		IsOnline = false;
		m_errorIndex = 0;
		m_sessionsSinceLastLogin = 1;

        m_friendsUpdated = false;
		
		m_serverSyncTimer = 0.0f;

		// Set this as ghetto default values
		m_tabletAdUnit = "YOUR_TABLET_AD_UNIT_ID";
		m_phoneAdUnit = "YOUR_PHONE_AD_UNIT_ID";

		base.Awake();
	}

	public void DebugAutoSelectDeviceInConflict()
	{
		m_debugAutoAcceptClient = true;
	}

	public static void SesstionTimeStart()
	{
	}

	public static void RegisterSession()
	{
		if(MonoSingleton<ServerDispatch>.Instance != null)
		{
			SesstionTimeStart();
			MonoSingleton<ServerDispatch>.Instance.m_sessionsSinceLastLogin++;
		}
	}

	private bool CheckDuplicateLoginRequest(ServerDispatch.LoginEntry entry)
	{
		if(m_processingLoginRequest != null)
		{
			if(entry.m_fbID != m_processingLoginRequest.m_fbID)
			{
				return false;
			}
			if(entry.m_gcID != m_processingLoginRequest.m_gcID)
			{
				return false;
			}
			return true;
		}
		else if(m_loggedInAs != null)
		{
			if(entry.m_fbID != m_loggedInAs.m_fbID)
			{
				return false;
			}
			if(entry.m_gcID != m_loggedInAs.m_gcID)
			{
				return false;
			}
			return true;
		}
		return false;
	}

	private int GetErrorTimeout()
	{
		if(m_serverBusy)
		{
			return m_serverBusyTimeout;
		}

		int index = Math.Min(m_errorIndex, m_errorTimeouts.Length - 1);
		return m_errorTimeouts[index];
	}
	
    private bool m_debugAutoAcceptClient;
    
	private void HandleServerErrorState(int status)
	{
		TimeSpan errorSpan = DateTime.Now - m_lastErrorTime;
		int lastErrorTimeSpan = (int)errorSpan.TotalSeconds;

		//if this last error was over the error free threshold, then we'll start our error cycle again
		m_errorIndex = (lastErrorTimeSpan > m_errorFreeReset) ? 0 : m_errorIndex+1;
		m_lastErrorTime = DateTime.Now;

		CTNet.LogJSON("Error: ", status.ToString());
		
        if(m_synchState == SynchState.Login)
        {
            OnSBLoggedIn(null, false);

			if(status == 3)
			{
				SetSynchState(SynchState.Terminated);
				DialogSystem.Instance.ShowPage(DialogPageIdentifier.update_game, null);
			}
			else
			{
	            SetSynchState(SynchState.InErrorLogin);
			}
        }
		else if(m_synchState == SynchState.LoginPendingAccountChange)
		{
			SetSynchState(SynchState.InErrorLogin);
		}
		else
		{
			switch(status)
			{
				case 536871313:
					SetSynchState(SynchState.InErrorLogin);
					break;

				default:
					if(m_synchState == SynchState.Login)
					{
						SetSynchState(SynchState.InErrorLogin);
					}
					else
					{
						SetSynchState(SynchState.InError);
					}
					break;
			}
        }
	}
	
	private void RequestSocialFriends()
	{
        if(SLPluginSocial.LocalLoggedIn(SLSocialNetworkType.Facebook))
        {
        	SLPluginSocial.RequestFriendsList(SLSocialNetworkType.Facebook);
        }
        
        if(SLPluginSocial.LocalLoggedIn(SLSocialNetworkType.GameCenter))
        {
        	SLPluginSocial.RequestFriendsList(SLSocialNetworkType.GameCenter);
        }
	}
	
	public void RequestLogin()
	{
		string fbid = SLPluginSocial.LocalUser(SLSocialNetworkType.Facebook).id;
		string gcid = SLPluginSocial.LocalUser(SLSocialNetworkType.GameCenter).id;
		
		LoginEntry entry = new ServerDispatch.LoginEntry();
		
        entry.m_fbID = string.IsNullOrEmpty(fbid) ? m_lastUsedFbID : fbid;
        entry.m_gcID = string.IsNullOrEmpty(gcid) ? m_lastUsedGcID : gcid;

		if(!CheckDuplicateLoginRequest(entry))
		{
			m_pendingLoginRequest = entry;
		}
	}
	
	public static string GetPlatform()
	{
#if UNITY_EDITOR
		return "ios";
#elif UNITY_IPHONE
		return "ios";
#elif UNITY_ANDROID
        return "android";
#else
		return "unknown";
#endif
	}
	
	private void DoLoginProcess()
	{
		HLEventDispatch.GenerateEvent("CTNETLoginStarted");

		CTNetTypes.LoginRequest request = new CTNetTypes.LoginRequest();
		request.Hshake = 0;
		
        request.DeviceId = AlleLor.Utils.GetDeviceId();
        request.DeviceIdBackup = AlleLor.Utils.GetDeviceIdBackup();
        
		request.FacebookId = m_processingLoginRequest.m_fbID;
        request.GamecenterId = m_processingLoginRequest.m_gcID;
        request.OldDeviceId = string.IsNullOrEmpty(m_lastUsedDeviceID) ? request.DeviceId : m_lastUsedDeviceID;
        request.OldFacebookId = m_lastUsedFbID;
        request.OldGamecenterId = m_lastUsedGcID;
        request.OldPlayerId = m_lastUsedPlayerID;
        request.Version = 23;
        request.SessionsSince = m_sessionsSinceLastLogin;
		request.Platform = GetPlatform();
		request.Locale = AlleLor.Utils.GetDeviceLocale();
		request.DeviceOS = AlleLor.Utils.GetDeviceOS();
		request.ClientVersion = "1.7.7";
		request.ClientBuild = "1710131500";
        request.ClientCode = AlleLor.Utils.GetClientCode();
		
		//Log login start
		string loginLog = string.Format("Log in request sent with current device ID : {0}, current fb: {1}, current gc: {2}. It also sent the last logged in device: {3}, fb: {4}, and gc: {5}", request.DeviceId, request.FacebookId, request.GamecenterId, request.OldDeviceId, request.OldFacebookId, request.OldGamecenterId);
		
		StartCoroutine(CTNetLogin.send(request, LoginCallback));
	}

	private bool SetLoginPlayerData(long playerID,
									string authenticationToken,
									string friendCode,
									string customName)
	{
		bool setTransaction = false;

		// check if cached auth token exists in which case we're not really loggin in and this is just a keepalive
		if(m_cachedAuthToken != null)
		{
			// different from last logged in player ID
			if(m_localPlayerID != playerID)
			{
				m_localPlayerID = playerID;
				m_cachedAuthToken = authenticationToken;
				m_friendCode = friendCode;
				m_localCustomName = customName;
                m_previousCustomName = customName;
				setTransaction = true;

                m_friendsUpdated = false;
			}
		}
		else
		{
			m_localPlayerID = playerID;
			m_cachedAuthToken = authenticationToken;
			m_friendCode = friendCode;
			m_localCustomName = customName;
            m_previousCustomName  = customName;
			
			if(m_lastUsedPlayerID != m_localPlayerID)
			{
				setTransaction = true;
			}
		}

		return setTransaction;
	}
	
	private void LoginCallback(int status, object value)
	{
		bool setNewID = false;
		
		if(status == 0)
		{
			UpdateTokenStamp();

			m_serverConnectedThisSession = true;
			m_serverBusy = false;
			m_sessionsSinceLastLogin = 0;

			m_loggedInAs = m_processingLoginRequest;
			m_processingLoginRequest = null;
			CTNetTypes.LoginResponse responseData = value as CTNetTypes.LoginResponse;
			
			CTNet.UseClientCompression = responseData.UseClientCompression;

			MonoSingleton<ServerDispatchMessages>.Instance.OnLogin(responseData);
			MonoSingleton<ServerDispatchEvents>.Instance.OnLogin(responseData);

			ServerURLs.ABTestServer = responseData.UrlAB;
			ServerURLs.BundleAddress = responseData.UrlBundle;
			
			ShouldPromptFacebook = responseData.AccountOptionsCount > 1;

			setNewID = SetLoginPlayerData(responseData.PlayerId,
											responseData.AuthenticationToken,
											responseData.FriendCode,
											responseData.PlayerName);

			if(SLPluginSocial.LocalLoggedIn(SLSocialNetworkType.Facebook))
			{
				SLPluginSocial.RequestFriendsList(SLSocialNetworkType.Facebook);
			}
			if(SLPluginSocial.LocalLoggedIn(SLSocialNetworkType.GameCenter))
			{
				SLPluginSocial.RequestFriendsList(SLSocialNetworkType.GameCenter);
			}

			if(setNewID)
			{
				bool newProfile = responseData.PlayerStateVersion == 0;

				if(m_lastUsedPlayerID == -1)
				{
					m_playerStateFetchRequired = !newProfile;
					m_primePromptForFoundAccount = !newProfile;

					OnSBLoggedIn(responseData, true);
				}
				else
				{
					StartCoroutine(HandlePendingAccountChange(newProfile));
				}
			}
			else
			{
                if(responseData.PlayerStateVersion != MonoSingleton<PlayerStateManager>.Instance.GetInitialStateVersion())
				{
					// do we have transactions pending?
                    if(MonoSingleton<PlayerStateManager>.Instance.HasTransactionsPending)
					{
						// did we in fact successfully post but the ack from the server timed out
						if(responseData.PlayerStateMarker == m_lastPostPlayerStateHash && m_lastPostPlayerStateTranactionCount > 0)
						{
                            MonoSingleton<PlayerStateManager>.Instance.OnSeverTransactionUploadComplete(m_lastPostPlayerStateTranactionCount, responseData.PlayerStateVersion);
						}
					}
					else
					{
						//request the most recent player state
						m_playerStateFetchRequired = true;
					}
				}

				OnSBLoggedIn(responseData, true);
			}

			// synch server time epoch with local time utc.
			// input in epoch seconds
			HLTime.UpdateTimeFromTrustedSource(responseData.ServerTime, true);

			// AB testing
			m_cohortData = responseData.CohortData;
			StartCoroutine(ABFileUpdater.RequestFileFromServer(responseData.UrlAB, m_cohortData));

			// Update add unit information
			if(responseData.Mopub != null)
			{
				if(m_phoneAdUnit != responseData.Mopub.Phone ||
					m_tabletAdUnit != responseData.Mopub.Tablet)
				{
					m_phoneAdUnit = responseData.Mopub.Phone;
    	            m_tabletAdUnit = responseData.Mopub.Tablet;
                
	                Lorsalio.Ads.ChangeAddUnits(m_phoneAdUnit, m_tabletAdUnit);
				}
			}

			// If hash is changed, fetch new data
			string currentHash = string.Empty;
			if(m_liveStrings != null)
			{
				currentHash = m_liveStrings.Hash;
			}
			if(responseData.LiveStringsHash != currentHash)
			{
				if(responseData.LiveStringsHash == string.Empty)
				{
					// Reset to default
					m_liveStrings = null;
					HLLanguage.Strings.SetLiveStrings(null);
				}
				else
				{
					FetchLiveStrings();
				}
			}
		}
		else
		{
			if(status == 9)
			{
				m_serverBusy = true;
			}
			else
			{
				m_serverBusy = false;
			}

			HLTime.UpdateTimeFromTrustedSource(0, false);

			ShouldPromptFacebook = false;
			HandleServerErrorState(status);
        }

		string eventToken = "af_login";

        Dictionary<string, string> eventData = new Dictionary<string, string>();

		eventData.Add("deviceID", AlleLor.Utils.GetDeviceId().ToLowerInvariant());
		eventData.Add("deviceOS", AlleLor.Utils.GetDeviceOS().ToLowerInvariant());
		eventData.Add("countryID", AlleLor.Utils.GetDeviceLocale().ToLowerInvariant());
		eventData.Add("gameVersion", "1.7.7");

		eventData.Add("playerID", SafeLocalPlayerID.ToString());
		eventData.Add("playerAge", SonicDash.PlayerState.Instance.PlayersAge.ToString());

		AlleLor.TrackingEvent.Send(eventToken, eventData);
	}

	private IEnumerator HandlePendingAccountChange(bool newAccount)
	{
		SetSynchState(SynchState.LoginPendingAccountChange);

		CTNetTypes.GetPlayerStateResponse response = null;
		if(!newAccount)
		{
			//request the player state for this player
			yield return StartCoroutine(
				SBNetGetPlayerState.send(null, (int status, CTNetTypes.GetPlayerStateResponse value) =>
			{
				if(status == CTNet.Error_Success)
				{
					response = value;
				}
			}));
			
			//we must wait until we're on the landing page before we show a prompt
			while(!CanShowDialog())
			{
				if(MonoSingleton<GameFlow>.Instance.RunInProgress)
				{
					MonoSingleton<GameFlow>.Instance.ForceQuitRun();
				}
				yield return null;
			}
			
			DialogSystem.Instance.ShowPage(DialogPageIdentifier.account_changed, null);

			OnSBLoggedIn(null, true);
			
			var downloadedDictionary = PlayerStateDictionary.FromPlayerStateDataDictionary(response.CurrentPlayerState);
            MonoSingleton<PlayerStateManager>.Instance.OnDownloadedNewState(downloadedDictionary, (int)response.StateVersion);
		}
		else
		{
            while (!CanShowDialog())
            {
                if (MonoSingleton<GameFlow>.Instance.RunInProgress)
                {
                    MonoSingleton<GameFlow>.Instance.ForceQuitRun();
                }

                yield return null;
            }

			DialogSystem.Instance.ShowPage(DialogPageIdentifier.account_changed, null);

			OnSBLoggedIn(null, true);
            MonoSingleton<PlayerStateManager>.Instance.ResetPlayerState();
		}
	}

	private void OnSBLoggedIn(CTNetTypes.LoginResponse loginResponse, bool success)
	{
		IsOnline = success;
        
        HLEventDispatch.GenerateEvent("CTNETLoginComplete", IsOnline);
		if(success)
		{
			if(loginResponse != null)
			{
				m_cohortData = loginResponse.CohortData;
			}
			
			m_lastUsedPlayerID = m_localPlayerID;

			SetSynchState(SynchState.Idle);

			m_PushTokenSent = false;
			SendPushToken();

			LoginEntry entry = m_loggedInAs;

			m_lastUsedDeviceID = AlleLor.Utils.GetDeviceId();
			m_lastUsedFbID = (entry == null) ? m_lastUsedFbID : entry.m_fbID;
			m_lastUsedGcID = (entry == null) ? m_lastUsedGcID : entry.m_gcID;
			
			m_serverSyncTimer = ServerSyncWaitTime;
            m_triggerRestorePurchases = false;
		}
	}

	private long GenerateUniqueID()
	{
		var rawString = string.Format("{0}{1}",
                                      CTNet.AuthenticationToken.ToString(),
		                              DateTime.UtcNow.ToBinary().ToString());

		return rawString.GetHashCode();
	}
    
    private bool DoPostPlayerState()
    {
        if (MonoSingleton<PlayerStateManager>.Instance.HasTransactionsPending)
        {
            SetSynchState(SynchState.SyncPlayerStateInProgress);
            
            var maxTransactions = ((Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork))
                ? m_maxTransactionsToSendWIFI : m_maxTransactionsToSendNonWIFI;
            
            var postPlayerStateRequest = new CTNetTypes.PostPlayerStateRequest();
            postPlayerStateRequest.RequestMarker = GenerateUniqueID();
			postPlayerStateRequest.LastFetchedMessageId = ServerDispatchMessages.LastFetchedMessageId;
            postPlayerStateRequest.TransactionList = MonoSingleton<PlayerStateManager>.Instance.GetPlayerStateDataTransactions(maxTransactions);
            postPlayerStateRequest.BaseStateVersion = MonoSingleton<PlayerStateManager>.Instance.GetInitialStateVersion();
            
			m_lastPostPlayerStateHash = postPlayerStateRequest.RequestMarker;
			m_lastPostPlayerStateTranactionCount = postPlayerStateRequest.TransactionList.Length;
			HLPropertyStore.Save();
            
            StartCoroutine(SBNetPostPlayerState.send(postPlayerStateRequest, PostPlayerStateCallback));
            
            return true;
        }
        
        return false;
    }
	
	private void PostPlayerStateCallback(int status, CTNetTypes.PostPlayerStateResponse response, CTNetTypes.PostPlayerStateRequest originalRequest)
	{
		if (status == 4)
		{
			m_lastPostPlayerStateHash = -1;
			m_lastPostPlayerStateTranactionCount = 0;
			SetSynchState(SynchState.InConflict);

			var downloadedDictionary = PlayerStateDictionary.FromPlayerStateDataDictionary(response.CurrentPlayerState);
            MonoSingleton<PlayerStateManager>.Instance.OnConflict(downloadedDictionary, (int)response.StateVersion);
		}
		else if (status == CTNet.Error_Success)
		{
			m_lastPostPlayerStateHash = -1;
			m_lastPostPlayerStateTranactionCount = 0;

            MonoSingleton<PlayerStateManager>.Instance.OnSeverTransactionUploadComplete(
				originalRequest.TransactionList.Length,
				response.StateVersion);
            
            SetSynchState(SynchState.Idle);

			if(response.NewMessage)
			{
				ServerDispatchMessages.RefreshMessageInbox();
			}

			if(response.Events != null)
			{
				MonoSingleton<ServerDispatchEvents>.Instance.EventsDataFetch(response.Events);
			}
		}
		else
		{
			HandleServerErrorState(status);
		}
		
		m_serverSyncTimer = 0;
	}
	
	private bool DoGetPlayerState()
	{
		SetSynchState(SynchState.SyncPlayerStateInProgress);
        
        StartCoroutine(SBNetGetPlayerState.send(null, GetPlayerStateCallback));
		
		return true;
	}
	
	private void GetPlayerStateCallback(int status, CTNetTypes.GetPlayerStateResponse response)
	{
		m_playerStateFetchRequired = false;

		if (status == CTNet.Error_Success)
		{
            if (MonoSingleton<PlayerStateManager>.Instance.GetInitialStateVersion() !=
										(int)response.StateVersion)
			{
                if(MonoSingleton<PlayerStateManager>.Instance.HasTransactionsPending)
				{
					SetSynchState(SynchState.InConflict);

					var downloadedDictionary = PlayerStateDictionary.FromPlayerStateDataDictionary(response.CurrentPlayerState);
                    MonoSingleton<PlayerStateManager>.Instance.OnConflict(downloadedDictionary, (int)response.StateVersion);
				}
				else
				{
					SetSynchState(SynchState.Idle);

					var downloadedDictionary = PlayerStateDictionary.FromPlayerStateDataDictionary(response.CurrentPlayerState);
					MonoSingleton<PlayerStateManager>.Instance.OnDownloadedNewState(downloadedDictionary, (int)response.StateVersion);

					m_promptForFoundAccount = m_primePromptForFoundAccount;
				}
            }
			else
			{
				SetSynchState(SynchState.Idle);
			}
		}
		else
		{
			HandleServerErrorState(status);
		}
		
		m_primePromptForFoundAccount = false;
		m_serverSyncTimer = 0;
	}

	private void SendPushToken()
	{
		if(IsServerOnline())
		{
			if(!m_PushTokenSent)
			{
				if(NotificationManager.IsDevicePushNotificationTokenAvailable())
				{
					string token = NotificationManager.GetDevicePushNotificationToken();
					
					DoPostPNSToken(token);
					
					m_PushTokenSent = true;
				}
			}
		}
	}
	
	public void RequestResendPushToken()
	{
		m_PushTokenSent = false;
	}
	
	private void Logout()
	{
		CTNet.AuthenticationToken = null;
	}
	
	private void DoKeepAlive()
	{
	    m_forceKeepAlive = false;
	
		SetSynchState(SynchState.SyncKeepAliveInProgress);

        var request = new CTNetTypes.KeepAliveRequest();
        request.SessionsSince = m_sessionsSinceLastLogin;
        request.CheckForEventRewards = false;

        StartCoroutine(CTNetKeepAlive.send(request, KeepAliveCallback));
    }
	
	public void KeepAliveCallback(int status, object value)
	{
		if (status == CTNet.Error_Success)
		{
			CTNetTypes.KeepAliveResponse response = value as CTNetTypes.KeepAliveResponse;
			m_sessionsSinceLastLogin = 0;

			// synch server time epoch with local time utc.
			// input in epoch seconds
			HLTime.UpdateTimeFromTrustedSource(response.ServerTime, true);
			
			m_cachedAuthToken = response.AuthenticationToken;

			MonoSingleton<ServerDispatchMessages>.Instance.OnKeepAlive(response);

			MonoSingleton<ServerDispatchEvents>.Instance.OnKeepAlive(response);

			UpdateTokenStamp();

			SetSynchState(SynchState.Idle);
		}
		else
		{
			HandleServerErrorState(status);
		}
	}

	private void UpdateFriends(List<SLSocialUser> friends)
	{
        if (m_friendsUpdated)
        {
            return;
        }
        
        m_friendsUpdated = true;
        
        //friend responses will register active/inactive inside this call, overriding the following line:
        m_friendsDispatch.UpdateFriends(friends);

        var updateFriendsRequest = new CTNetTypes.UpdateFriendsRequest();

        updateFriendsRequest.SocialFriends = new CTNetTypes.FriendEntry[friends.Count];
        for (var i = 0; i < friends.Count; i++)
        {
            var friendEntry = new CTNetTypes.FriendEntry();
            friendEntry.Type = (friends[i].network == SLSocialNetworkType.Facebook) ? 0 : 1;
            friendEntry.FriendId = friends[i].id;

            updateFriendsRequest.SocialFriends[i] = friendEntry;
        }

        m_updateFriendsRequest = updateFriendsRequest;
    }

	private void DoUpdateFriends()
	{
		SetSynchState(SynchState.SyncFriendsInProgress);
        
        StartCoroutine(CTNetUpdateFriends.send(m_updateFriendsRequest, UpdateFriendsCallback));
		
		m_updateFriendsRequest = null;
	}
	
	private void UpdateFriendsCallback(int status, object value)
	{
		if (status == CTNet.Error_Success)
		{
			CTNetTypes.UpdateFriendsResponse response = value as CTNetTypes.UpdateFriendsResponse;

			m_friendsDispatch.PopulateActiveInactiveFriendsList(response.ActiveFriends);

			SetSynchState(SynchState.Idle);
		}
		else
		{
			HandleServerErrorState(status);
		}
	}
	
	public static bool IsServerBusy()
	{
		if(MonoSingleton<ServerDispatch>.Instance == null)
		{
			return false;
		}
		
		return MonoSingleton<ServerDispatch>.Instance.m_serverBusy;
	}
	
	public static bool IsServerOnline()
	{
		if(MonoSingleton<ServerDispatch>.Instance == null)
		{
			return false;
		}

		if(!IsOnline)
		{
			return false;
		}
		
		if(MonoSingleton<ServerDispatch>.Instance.m_synchState == SynchState.InError ||
			MonoSingleton<ServerDispatch>.Instance.m_synchState == SynchState.InErrorLogin)
		{
			return false;
		}

		return true;
	}
	
	public void TriggerRestorePurchases()
	{
		m_triggerRestorePurchases = true;
    }
    
    public static ConnectionState GetConnectionState()
    {
    	if(Application.internetReachability == NetworkReachability.NotReachable)
    	{
    		return ConnectionState.NoInternet;
    	}
    	
		if(MonoSingleton<ServerDispatch>.Instance != null)
		{
	    	if(MonoSingleton<ServerDispatch>.Instance.m_synchState == SynchState.InError ||
	    		MonoSingleton<ServerDispatch>.Instance.m_synchState == SynchState.InErrorLogin)
	    	{
	    		if(MonoSingleton<ServerDispatch>.Instance.m_serverBusy)
	    		{
		    		return ConnectionState.ServerBusy;
		    	}
		    	return ConnectionState.Connecting;
	    	}
	    	else
	    	{
	    		if(!MonoSingleton<ServerDispatch>.Instance.m_serverConnectedThisSession)
	    		{
	    			return ConnectionState.Connecting;
	    		}
	    		
	    		if(MonoSingleton<ServerDispatch>.Instance.m_synchState == SynchState.Terminated)
	    		{
	    			return ConnectionState.WrongVersion;
	    		}
	    	}
    	}
    	
		return ConnectionState.Connected;
    }
    
    public static bool EnsureConnectionNotifyUser(DialogGeneralInformation.DialogOperation confirmationCallback)
    {
    	ConnectionState state = GetConnectionState();
    	if(state == ConnectionState.Connected)
    	{
    		return true;
    	}
    	
    	//This needs to be only if we are on a screen we can popup a dialog, otherwise bomb out silently
    	if(MonoSingleton<GameFlow>.Instance != null && !MonoSingleton<GameFlow>.Instance.RunInProgress)
    	{
    		DialogGeneralInformation.DisplayProperties data = 
    			new DialogGeneralInformation.DisplayProperties();
    		
    		if(confirmationCallback != null)
    		{
    			data.m_confirmationCallback = confirmationCallback;
    		}
    		data.m_titleID = LanguageStringIdentifier.NO_INTERNET_TITLE;
    		data.m_informationLabelID = LanguageStringIdentifier.NO_INTERNET_BODY;
    		data.m_confirmationLabelID = LanguageStringIdentifier.None;
    		data.m_negativeButtonLabelID = LanguageStringIdentifier.ACTION_OK;
    		data.m_positiveButtonLabelID = LanguageStringIdentifier.ACTION_OK;
    		data.m_negativeButtonEnabled = false;						 
    		data.m_closeButtonEnabled = false;
    		
    		switch(state)
    		{
	    		case ConnectionState.NoInternet:
	    			data.m_titleID = LanguageStringIdentifier.NO_INTERNET_TITLE;
	    			break;
	    			
	    		case ConnectionState.Connecting:
	    			data.m_titleID = LanguageStringIdentifier.NO_SERVER_TITLE;
	    			break;
	    			
	    		case ConnectionState.ServerBusy:
	    			data.m_titleID = LanguageStringIdentifier.SERVER_BUSY_TITLE;
	    			break;
    		}

    		DialogGeneralInformationHelper.OpenDialogGeneralInformation(data, true);
    	}
    	return false;
    }
    
    public static bool IsServerContactable()
    {
    	if(Application.internetReachability == NetworkReachability.NotReachable)
    	{
    		return false;
    	}
    	
		if(MonoSingleton<ServerDispatch>.Instance != null)
		{
	    	if(MonoSingleton<ServerDispatch>.Instance.m_synchState == SynchState.InError ||
	    		MonoSingleton<ServerDispatch>.Instance.m_synchState == SynchState.InErrorLogin)
	    	{
	    		return false;
	    	}
	    }
    	
		return true;
    }

	public SynchState GetSynchState()
	{
		return m_synchState;
	}
	
	public static string GetDebugStatusString()
	{
		if(MonoSingleton<ServerDispatch>.Instance != null)
		{
			string s = MonoSingleton<ServerDispatch>.Instance.GetSynchState().ToString();
			
			if(MonoSingleton<ServerDispatch>.Instance.GetSynchState() == SynchState.InError ||
				MonoSingleton<ServerDispatch>.Instance.GetSynchState() == SynchState.InErrorLogin)
			{
				int timeout = MonoSingleton<ServerDispatch>.Instance.GetErrorTimeout();
				int spanSinceLastError = (int)(DateTime.Now - MonoSingleton<ServerDispatch>.Instance.m_lastErrorTime).TotalSeconds;
				
				s += (timeout - spanSinceLastError).ToString();
			}
			
			return string.Format("{0} - pid:{1} T:{2}", s,
				MonoSingleton<ServerDispatch>.Instance.m_localPlayerID.ToString(),
                MonoSingleton<PlayerStateManager>.Instance.PlayerStateDataTransactions.Length.ToString());
		}
		
		return "Server Dispatch Not Loaded";
	}
    
    private void UpdateTokenStamp()
    {
        m_lastTokenStamp = DateTime.UtcNow;
    }
    
    private bool NeedsNewToken()
    {
		return ((DateTime.UtcNow-m_lastTokenStamp).TotalMinutes > TimeToKeepAlive || m_forceKeepAlive);
	}
	
	public static void ForceKeepAlive()
	{
        if (MonoSingleton<ServerDispatch>.Instance != null)
        {
            MonoSingleton<ServerDispatch>.Instance.m_forceKeepAlive = true;
        }
    }
	
	#region FSM generic update
	
	public void Update()
	{

		switch(m_synchState)
		{
		case SynchState.Idle:
			UpdateIdle();
			break;

		case SynchState.InError:
		case SynchState.InErrorLogin:
			UpdateInError();
			break;

		case SynchState.InConflict:
			UpdateInConflict();
			break;
		}
	}

	private void UpdateIdle()
	{
		// don't do anything while a run is in progress
		if(MonoSingleton<GameFlow>.Instance != null && MonoSingleton<GameFlow>.Instance.RunInProgress)
		{
			return;
		}
		
		if(m_pendingLoginRequest != null)
		{
			m_processingLoginRequest = m_pendingLoginRequest;
			m_pendingLoginRequest = null;
			
			SetSynchState(SynchState.Login);
			
			DoLoginProcess();
		}
		else if(IsServerOnline())
		{
            if (m_promptForFoundAccount && CanShowDialog())
            {
				DialogSystem.Instance.ShowPage(DialogPageIdentifier.account_found, null);
                m_promptForFoundAccount = false;
            }

			if(m_asynchRequestError != SynchState.Idle)
			{
				SetSynchState(m_asynchRequestError);
				m_asynchRequestError = SynchState.Idle;
				return;
			}

			if(NeedsNewToken())
			{
				if((DateTime.UtcNow-m_lastTokenStamp).TotalMinutes > TimeToLoginExpire)
				{
					m_loggedInAs = null;
					m_processingLoginRequest = null;
				
					RequestLogin();
				}
				else
				{
					DoKeepAlive();
				}
			}
			
			// Wait a bit before we update everything, we dont want to spam the server
			else if(m_serverSyncTimer >= ServerSyncWaitTime)
			{
				// is push notification token required
				SendPushToken();
                
                // handle pending friend requests
                if ((MonoSingleton<FriendRequestManager>.Instance != null)
					&& MonoSingleton<FriendRequestManager>.Instance.NumPendingRequests > 0
					&& IsAddFriendAvailable())
                {
                	RequestAddCustomFriend(MonoSingleton<FriendRequestManager>.Instance.GetFirstPendingRequestCode());
                }

				// update the player state
				if(!UpdateSyncPlayerState())
				{
					if(m_updateFriendsRequest != null)
			        {
						DoUpdateFriends();
					}

					// Restore purchases as soon as one successful login
					if(!m_triggerRestorePurchases)
		            {
		                m_triggerRestorePurchases = true;
		                //Delay IAP restore to not accidentally kill events.
		                MonoSingleton<Vendor>.Instance.RestorePurchases();
		            }
				}
            }
		}

		m_serverSyncTimer += TimeDelta.Independent;
	}

	private bool UpdateSyncPlayerState()
	{
		if(m_playerStateFetchRequired)
		{
			return DoGetPlayerState();
		}
		return DoPostPlayerState();
	}

	private void UpdateInError()
	{
		int errorTimeout = GetErrorTimeout();
		
		int timeSpanSinceLastError = (int)(DateTime.Now - m_lastErrorTime).TotalSeconds;
		
		if(timeSpanSinceLastError >= errorTimeout)
		{
			m_loggedInAs = null;
			m_processingLoginRequest = null;
			RequestLogin();
			
			SetSynchState(SynchState.Idle);
		}
	}

	private void UpdateInConflict()
	{
		if(m_debugAutoAcceptClient)
		{
			MonoSingleton<PlayerStateManager>.Instance.ResolveConflictAcceptLocalVersion();
			m_debugAutoAcceptClient = false;

			// We want to be able to step through the stuff
			m_serverSyncTimer = ServerSyncWaitTime;
		}
		else if(CanShowDialog() && !MonoSingleton<PlayerStateManager>.Instance.AutoResolveConflict())
		{
			DialogSystem.Instance.ShowPage(DialogPageIdentifier.cloud_conflict, null);
		}

		if(!MonoSingleton<PlayerStateManager>.Instance.IsInConflict)
		{
			SetSynchState(SynchState.Idle);
		}
	}
	
	// Debug output
	private void SetSynchState(SynchState state)
	{
		m_synchState = state;
		
		CTNet.LogJSON("Synch State:", state.ToString());
	}

	private bool CanShowDialog()
	{
		if(MonoSingleton<GameFlow>.Instance == null ||
			MonoSingleton<GameFlow>.Instance.RunInProgress)
		{
			return false;
		}

		// Something already active just ignore!
		if(DialogSystem.Instance.CurrentPage != null)
		{
			return false;
		}
		
		if(MenuSystem.Instance.CurrentPage == null)
		{
			return false;
		}

		// Only trigger dialog window if we're on landing page
		if(MenuSystem.Instance.CurrentPage.Identifier != "landing" &&
			MenuSystem.Instance.CurrentPage.Identifier != "splash")
		{
			return false;
		}

		if(MenuSystem.Instance.CurrentState != PageStackSystem<MenuPage>.State.Open)
		{
			return false;
		}
		return true;
	}
	
	#endregion

	//Events
	private void Event_InitialGameLoadComplete()
	{
		RequestLogin();
		
		SLPluginSocial.InitialAutoLogin();
	}
	
	private void Event_OnSocialLogoutSuccess(SLSocialUser user)
	{
		m_friendsDispatch.OnSocialLogout();
	}

	private void Event_OnSocialLoginComplete()
	{
		m_friendsUpdated = false;

		if(SLPluginSocial.LocalLoggedIn(SLSocialNetworkType.Facebook))
		{
			SLPluginSocial.RequestFriendsList(SLSocialNetworkType.Facebook);
		}
		if(SLPluginSocial.LocalLoggedIn(SLSocialNetworkType.GameCenter))
		{
			SLPluginSocial.RequestFriendsList(SLSocialNetworkType.GameCenter);
		}
		if(SLPluginSocial.IsFriendsComplete())
		{
			UpdateFriends(SLPluginSocial.Friends());
		}
		
		RequestLogin();
	}
	
	private void Event_OnSocialGetFriends(List<SLSocialUser> friends)
	{
		if(SLPluginSocial.IsFriendsComplete())
		{
			UpdateFriends(friends);
		}
	}

	private void Event_OnPropertyStoreSave(HLPropertyList propertyList)
	{
		propertyList.AddProperty<long>(SaveProperty_LastPlayerID, m_lastUsedPlayerID);
		propertyList.AddProperty<string>(SaveProperty_LastUsedDeviceID, m_lastUsedDeviceID);
		propertyList.AddProperty<string>(SaveProperty_LastUsedFBID, m_lastUsedFbID);
		propertyList.AddProperty<string>(SaveProperty_LastUsedGCID, m_lastUsedGcID);
		propertyList.AddProperty<string>(SaveProperty_CohortData, m_cohortData);
		propertyList.AddProperty<int>(SaveProperty_SessionsSinceLastLogin, m_sessionsSinceLastLogin);
		propertyList.AddProperty<long>(SaveProperty_LastPostPlayerStateHash, m_lastPostPlayerStateHash);
		propertyList.AddProperty<int>(SaveProperty_LastPostPlayerStateTranactionCount, m_lastPostPlayerStateTranactionCount);

		if(!string.IsNullOrEmpty(m_friendCode))
		{
			propertyList.AddProperty<string>(SaveProperty_FriendCode, m_friendCode);
		}
		if(!string.IsNullOrEmpty(m_localCustomName))
		{
			propertyList.AddProperty<string>(SaveProperty_CustomName, m_localCustomName);
		}
		propertyList.AddProperty<string>(SaveProperty_PhoneAdUnit, m_phoneAdUnit);
		propertyList.AddProperty<string>(SaveProperty_TabletAdUnit, m_tabletAdUnit);

		if(m_liveStrings != null)
		{
			propertyList.AddProperty<string>(SaveProperty_LiveStrings, m_liveStrings.SaveToSaveData());
		}
	}

	private void Event_OnPropertyStoreLoad(HLPropertyList propertyList)
	{
		if(GetSynchState() == SynchState.LoginPendingAccountChange)
		{
			return;
		}
			
		// client sessions count
		if(propertyList.PropertyValid(SaveProperty_SessionsSinceLastLogin))
		{
            m_sessionsSinceLastLogin = propertyList.AsInt(SaveProperty_SessionsSinceLastLogin);
			m_sessionsSinceLastLogin++;
		}
		
		if(propertyList.PropertyValid(SaveProperty_LastPlayerID))
		{
			m_lastUsedPlayerID = propertyList.AsLong(SaveProperty_LastPlayerID);
		}
        if(propertyList.PropertyValid(SaveProperty_LastUsedDeviceID))
        {
            m_lastUsedDeviceID = propertyList.AsString(SaveProperty_LastUsedDeviceID);
        }
        if(propertyList.PropertyValid(SaveProperty_LastUsedFBID))
        {
            m_lastUsedFbID = propertyList.AsString(SaveProperty_LastUsedFBID);
        }
        if(propertyList.PropertyValid(SaveProperty_LastUsedGCID))
        {
            m_lastUsedGcID = propertyList.AsString(SaveProperty_LastUsedGCID);
        }
		if(propertyList.PropertyValid(SaveProperty_CohortData))
		{
            m_cohortData = propertyList.AsString(SaveProperty_CohortData);
		}
		if(propertyList.PropertyValid(SaveProperty_LastPostPlayerStateHash))
		{
			m_lastPostPlayerStateHash = propertyList.AsInt(SaveProperty_LastPostPlayerStateHash);
        }
		if(propertyList.PropertyValid(SaveProperty_LastPostPlayerStateTranactionCount))
		{
			m_lastPostPlayerStateTranactionCount = propertyList.AsInt(SaveProperty_LastPostPlayerStateTranactionCount);
        }
		if(propertyList.PropertyValid(SaveProperty_FriendCode))
		{
			m_friendCode = propertyList.AsString(SaveProperty_FriendCode);
        }
		if(propertyList.PropertyValid(SaveProperty_CustomName))
		{
			m_localCustomName = propertyList.AsString(SaveProperty_CustomName);
            m_previousCustomName = m_localCustomName;
        }

		// Add units are cached for initial load time improvements
		if(propertyList.PropertyValid(SaveProperty_PhoneAdUnit))
		{
			m_phoneAdUnit = propertyList.AsString(SaveProperty_PhoneAdUnit);
        }
		if(propertyList.PropertyValid(SaveProperty_TabletAdUnit))
		{
			m_tabletAdUnit = propertyList.AsString(SaveProperty_TabletAdUnit);
        }
        Lorsalio.Ads.ChangeAddUnits(m_phoneAdUnit, m_tabletAdUnit);

		// Load up the cached live strings
		m_liveStrings = null;
		if(propertyList.PropertyValid(SaveProperty_LiveStrings))
		{
			string liveStringsText = propertyList.AsString(SaveProperty_LiveStrings);
			m_liveStrings = new HLLiveStrings();
			m_liveStrings.LoadFromSaveData(liveStringsText);
			if(!m_liveStrings.IsValid())
			{
				m_liveStrings = null;
			}
		}
		HLLanguage.Strings.SetLiveStrings(m_liveStrings);
	}

    public bool RequestAddCustomFriend(string friendCode)
    {
        if(IsOnline)
        {
            var request = new CTNetTypes.CustomFriendRequest();
            request.FriendCode = friendCode;
            request.Action = 1;

            m_pendingAddFriend = true;
            m_pendingAddFriendCode = friendCode;

            MonoSingleton<ServerDispatch>.Instance.StartCoroutine(
                CTNetPostCustomFriend.send(request,
                MonoSingleton<ServerDispatch>.Instance.AddCustomFriendCallback));

            MonoSingleton<FriendRequestManager>.Instance.ChangeRequestStatus(friendCode, FriendRequestManager.RequestStatus.Sent);

            return true;
        }
        
        return false;
    }

    private void AddCustomFriendCallback(int status, object value)
    {
        m_pendingAddFriend = false;

        if (status == CTNet.Error_Success)
        {
            CTNetTypes.CustomFriendResponse customResponse = value as CTNetTypes.CustomFriendResponse;

            HLEventDispatch.GenerateEvent("AddCustomFriendResponse", customResponse, m_pendingAddFriendCode);

            if(customResponse.Result == 3)
            {
                m_friendLimitReached = true;
            }

            if(customResponse.ActiveFriends != null)
    		{
    			m_friendsDispatch.PopulateActiveInactiveFriendsList(customResponse.ActiveFriends);
    		}
        }
        else
        {
            HLEventDispatch.GenerateEvent("AddCustomFriendResponse", null, null);
        }
    }
    
    public bool RequestRemoveCustomFriend(long friendId)
    {
        if(IsOnline)
        {
            m_friendLimitReached = false;
            var request = new CTNetTypes.CustomFriendRequest();
            request.FriendId = friendId;
            request.FriendCode = String.Empty;
            request.Action = 2;

            MonoSingleton<ServerDispatch>.Instance.StartCoroutine(
                CTNetPostCustomFriend.send(request,
                MonoSingleton<ServerDispatch>.Instance.RemoveCustomFriendCallback));

            return true;
        }
        
        return false;
    }

    private void RemoveCustomFriendCallback(int status, object value)
    {
        if (status == CTNet.Error_Success)
        {
            CTNetTypes.CustomFriendResponse customResponse = value as CTNetTypes.CustomFriendResponse;

            HLEventDispatch.GenerateEvent("RemoveCustomFriendResponse", customResponse);

            if(customResponse.ActiveFriends != null)
    		{
    			m_friendsDispatch.PopulateActiveInactiveFriendsList(customResponse.ActiveFriends);
    		}
        }
        else
        {
            CTNetTypes.CustomFriendResponse customResponse = new CTNetTypes.CustomFriendResponse();
            HLEventDispatch.GenerateEvent("RemoveCustomFriendResponse", customResponse);
        }
    }
    
    public static bool IsAddFriendAvailable()
    {
        if(!IsServerOnline())
        {
            return false;
        }
    
        if(MonoSingleton<ServerDispatch>.Instance.m_pendingAddFriend ||
            MonoSingleton<ServerDispatch>.Instance.m_friendLimitReached)
        {
            return false;
        }
    
        return true;
    }

    public static bool RequestChangeName(string name)
    {
        if(IsOnline)
        {
            MonoSingleton<ServerDispatch>.Instance.m_pendingChangeName = true;
            
            CTNetTypes.CheckNameRequest request = new CTNetTypes.CheckNameRequest();
            request.Name = name;
            
            MonoSingleton<ServerDispatch>.Instance.StartCoroutine(CTNetCheckName.send(request, MonoSingleton<ServerDispatch>.Instance.CheckNameCallback));
            
            MonoSingleton<ServerDispatch>.Instance.m_previousCustomName = MonoSingleton<ServerDispatch>.Instance.m_localCustomName;
            MonoSingleton<ServerDispatch>.Instance.m_localCustomName = name;

            return true;
        }
        
        return false;
    }

    public void CheckNameCallback(int status, object value)
    {
        m_pendingChangeName = false;
        
        if (status == CTNet.Error_Success)
        {
            var response = value as CTNetTypes.CheckNameResponse;
            
            if(response.Result != 0)
            {
                //revert
                m_localCustomName = m_previousCustomName;
            }

            HLEventDispatch.GenerateEvent("ChangeNameResponse", response);
        }
        else
        {
            m_localCustomName = m_previousCustomName;
            HLEventDispatch.GenerateEvent("ChangeNameResponse", null);
        }
    }

    public static bool IsChangeNameAvailable()
    {
        if(!IsServerOnline())
        {
            return false;
        }
    
        if(MonoSingleton<ServerDispatch>.Instance.m_pendingChangeName)
        {
            return false;
        }
    
        return true;
    }

	public void FetchFriendsLeaderboard()
	{
		HLEventDispatch.GenerateEvent("LeaderboardRequest");

		MonoSingleton<ServerDispatch>.Instance.StartCoroutine(
			CTNetGetFriendLeaderboard.send(MonoSingleton<ServerDispatch>.Instance.GetFriendLeaderboardCallback)
		);
   	}

   	public void GetFriendLeaderboardCallback(int status, object value)
   	{
		CTNetTypes.GetFriendLeaderboardResponse response = value as CTNetTypes.GetFriendLeaderboardResponse;

		HLEventDispatch.GenerateEvent("FriendLeaderboardResponse", response);
    }

    //
    // Support notifications
    //

    private void DoPostPNSToken(string token)
    {
        var postPNSTokenRequest = new CTNetTypes.PostPnsTokenRequest();
        postPNSTokenRequest.AppId = "1.7.7";
        postPNSTokenRequest.DeviceId = AlleLor.Utils.GetDeviceId();
		postPNSTokenRequest.DeviceToken = token;
        postPNSTokenRequest.Os = 2;
        postPNSTokenRequest.OsVersion = AlleLor.Utils.GetDeviceOS();
        postPNSTokenRequest.Language = AlleLor.Utils.GetDeviceLanguageCode();

        StartCoroutine(CTNetPostPNSToken.send(postPNSTokenRequest, PostPNSTokenCallback));
    }

    private void PostPNSTokenCallback(int status, object value)
    {
        if (status == CTNet.Error_Success)
        {
            var response = value as CTNetTypes.PostPnsTokenResponse;
        }
    }

	public void DoPostNotification(CTNetTypes.PostNotificationMessage[] messages, string launch)
	{
		var postNotificationRequest = new CTNetTypes.PostNotificationRequest();
		postNotificationRequest.Messages = messages;
		postNotificationRequest.Launch = launch;

		StartCoroutine(CTNetPostNotification.send(postNotificationRequest, PostNotificaitonCallback));
	}

	private void PostNotificaitonCallback(int status, object value)
	{
		if (status == CTNet.Error_Success)
		{
			var response = value as CTNetTypes.PostNotificationResponse;
		}
	}

	// Manage live strings large text data fetching from server
	public void FetchLiveStrings()
	{
		MonoSingleton<ServerDispatch>.Instance.StartCoroutine(
			CTNetGetLiveStrings.send(MonoSingleton<ServerDispatch>.Instance.GetLiveStringsCallback)
		);
	}
	public void GetLiveStringsCallback(int status, object value)
	{
        if (status == CTNet.Error_Success)
        {
			CTNetTypes.GetLiveStringsResponse liveStributeResponse = value as CTNetTypes.GetLiveStringsResponse;
			m_liveStrings = new HLLiveStrings();
			m_liveStrings.LoadFromServerData(liveStributeResponse);
			if(!m_liveStrings.IsValid())
			{
				m_liveStrings = null;
			}
			HLLanguage.Strings.SetLiveStrings(m_liveStrings);
		}
	}
}
