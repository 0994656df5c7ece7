/*
 * Tracks friend requests made by friend code, storing them in the persisted player state and
 * counting those still pending. AddRequest reuses an existing entry by setting it back to Pending,
 * or creates a new one with a locally generated negative id, and raises
 * LeaderboardFriendRequestChanged either way. Responses to the add-friend call arrive through the
 * event dispatcher and move the matching request to Accepted or an error state. The pending count
 * is recomputed from player state after each status change and when player state finishes loading,
 * so those paths need PlayerState.Instance to exist.
 */
using UnityEngine;
using SonicDash.Events;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SonicDash
{
    public class FriendRequestManager : MonoSingleton<FriendRequestManager>
    {
        [StructLayout(LayoutKind.Sequential)]
        [PlayerStateStruct]
        public struct PendingFriendRequest
        {
            public long RequestId { get; set; }
            public string FriendCode { get; set; }
            public FriendRequestManager.RequestStatus RequestCurrentStatus { get; set; }
        }

        public enum RequestStatus
        {
            Pending = 0,
            Sent = 1,
            Accepted = 2,
            Error_Limit = 3,
            Error_NotFound = 4,
            Deleted = 5
        }
        /// <summary>
        /// Recomputed from player state by UpdateNumberPendingRequests, except that AddRequest
        /// increments it directly for a brand-new entry.
        /// </summary>
        public int NumPendingRequests { get; private set; }
        public CTNetTypes.ActiveFriend LastAddedFriend{ get; private set; }

        /// <summary>
        /// Reused and cleared on every GetRequestsScoresForLeaderboard call, so a list returned
        /// earlier changes contents on the next call.
        /// </summary>
        List<EventLeaderboardScore> m_requestsScoresList = new List<EventLeaderboardScore>();
        
        //the request id will be a negative id, this way they're different from network generated ones.
        long idCounter = -10000;

        public void AddRequest(string friendCode)
        {
            // True means a request with this code already exists; it is reset to Pending and no
            // second entry is created.
            if(!ChangeRequestStatus(friendCode, RequestStatus.Pending))
            {
                PendingFriendRequest newRequest = new PendingFriendRequest();
                newRequest.RequestId = idCounter--;
                newRequest.FriendCode = friendCode;
                newRequest.RequestCurrentStatus = RequestStatus.Pending;
                NumPendingRequests++;

                using (var writer = new NonCriticalPlayerStateWriter())
                {
                    writer.PlayerState.AddFriendRequest(newRequest);
                }
            }
            
            // Raised for both new and re-pended requests.
            HLEventDispatch.GenerateEvent("LeaderboardFriendRequestChanged", friendCode, false);
        }

        public string GetFirstPendingRequestCode()
        {
            // Returns the code of the first Pending request in stored order, or null when the
            // cached count is zero or none is found.
            if(NumPendingRequests > 0)
            {
                for(int i = 0; i < PlayerState.Instance.FriendsRequests.Count; i++)
                {
                    if(PlayerState.Instance.FriendsRequests[i].RequestCurrentStatus == RequestStatus.Pending)
                    {
                        return PlayerState.Instance.FriendsRequests[i].FriendCode;
                    }
                }
            }
            return null;
        }

        public bool ChangeRequestStatus(string friendCode, RequestStatus newStatus)
        {
            for (int i = 0; i < PlayerState.Instance.FriendsRequests.Count; i++)
            {
                // Stops at the first entry with a matching code; returns false and writes nothing
                // if no entry matches.
                if (PlayerState.Instance.FriendsRequests[i].FriendCode.Equals(friendCode))
                {
                    using (var writer = new NonCriticalPlayerStateWriter())
                    {
                        writer.PlayerState.ChangeFriendRequestStatus(friendCode, newStatus);
                    }                                    
                    UpdateNumberPendingRequests();
                    return true;
                }
            }
            return false;
        }

        public List<EventLeaderboardScore> GetRequestsScoresForLeaderboard()
        {
            m_requestsScoresList.Clear();
            for (int i = 0; i < PlayerState.Instance.FriendsRequests.Count; i++)
            {
                // Accepted and Deleted requests are hidden; Pending, Sent and both error states
                // are listed.
                if (PlayerState.Instance.FriendsRequests[i].RequestCurrentStatus != RequestStatus.Accepted &&
                    PlayerState.Instance.FriendsRequests[i].RequestCurrentStatus != RequestStatus.Deleted)
                {
                    m_requestsScoresList.Add(new EventLeaderboardScore(PlayerState.Instance.FriendsRequests[i]));
                }
            }
            return m_requestsScoresList;
        }










        #region monobhaviour methods 

        protected override void Awake()
        {
            base.Awake();
            HLEventDispatch.RegisterInterest("AddCustomFriendResponse", this);
            HLEventDispatch.RegisterInterest("PlayerStateLoadComplete", this);
            
            // Player state may not be loaded yet at Awake; the PlayerStateLoadComplete handler
            // recomputes the count once it is.
            if (PlayerState.Instance != null)
            {
                UpdateNumberPendingRequests();
            }
        }

        void UpdateNumberPendingRequests()
        {
            NumPendingRequests = 0;
            for(int i = 0; i <  PlayerState.Instance.FriendsRequests.Count; i++)
            {
                if (PlayerState.Instance.FriendsRequests[i].RequestCurrentStatus == RequestStatus.Pending)
                {
                    NumPendingRequests++;
                }
            }
        }
        
        #endregion

        #region event handlers

        /// <summary>
        /// Handles the AddCustomFriendResponse event registered in Awake: results 1 and 4 map to
        /// Accepted, 3 to Error_Limit and any other value to Error_NotFound, while a null response
        /// changes nothing. A code with no stored request is ignored by ChangeRequestStatus.
        /// </summary>
        void Event_AddCustomFriendResponse(CTNetTypes.CustomFriendResponse response, string friendCode)
        {
            if(response != null)
            {
                if(response.Result == 1 || response.Result == 4)
                {
                    ChangeRequestStatus(friendCode, RequestStatus.Accepted);
                }else if(response.Result == 3)
                {
                    ChangeRequestStatus(friendCode, RequestStatus.Error_Limit);
                }else
                {
                    ChangeRequestStatus(friendCode, RequestStatus.Error_NotFound);
                }
            }
        }

        void Event_PlayerStateLoadComplete(PlayerState state)
        {
            UpdateNumberPendingRequests();
        }

        #endregion

    }
}
