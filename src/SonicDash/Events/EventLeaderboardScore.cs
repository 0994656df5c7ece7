/*
 * Holds one leaderboard row: player id, score, name, rank, two player data values, a team snapshot
 * derived from those values, an entry type and a friend request status. Three constructors build
 * rows from a server entry, a fake friend or a pending friend request. Each sets the type that
 * EventLeaderboard later uses to keep, drop or name the row. Changing the player data rebuilds the
 * team snapshot, which backs the VIP, character, sprite and XP queries; rows without a snapshot
 * answer with false, None or -1.
 */
using UnityEngine;
using SonicDash.Constants;

namespace SonicDash.Events
{
    public class EventLeaderboardScore
    {
        private long m_playerId;
        private long m_score;
        private string m_name;
        private int m_rank;
        private long m_playerData1;
        private long m_playerData2;

        private TeamSnapshot m_teamSnapShot;

        /// <summary>
        /// Rank comes from the entry's PlayerRating. Without a snapshot both data values stay 0,
        /// and a team snapshot is still built from them. The type is Player only when the id equals
        /// the local player's id.
        /// </summary>
        public EventLeaderboardScore(CTNetTypes.EventLeaderboardEntry serverData)
        {
            m_score = serverData.Score;
            m_name = serverData.Name;
            m_playerId = serverData.PlayerId;
            m_rank = serverData.PlayerRating;
            if (serverData.Snapshot != null)
            {
                m_playerData1 = serverData.Snapshot.PlayerData1;
                m_playerData2 = serverData.Snapshot.PlayerData2;
            }
            RefreshTeamSnapShot();

            if (m_playerId == ServerDispatch.LocalPlayerID)
            {
                EntryType = LeaderboardEntryType.Player;
            }
            else
            {
                EntryType = LeaderboardEntryType.Friend;
            }
        }

        /// <summary>
        /// Fake friend rows never get a team snapshot, so VIP is false, character is None and
        /// sprite values are -1.
        /// </summary>
        public EventLeaderboardScore(FakeFriendsInfo.FakeFriend fakeFriend)
        {
            m_score = fakeFriend.m_score;
            m_name = fakeFriend.m_name;
            m_playerId = fakeFriend.m_playerId;

            EntryType = LeaderboardEntryType.FakeFriend;
        }

        /// <summary>
        /// Request rows carry the friend code as their name and the request id as their player id,
        /// with a score of 0.
        /// </summary>
        public EventLeaderboardScore(FriendRequestManager.PendingFriendRequest request)
        {
            m_score = 0;
            m_name = request.FriendCode;
            m_playerId = request.RequestId;

            EntryType = LeaderboardEntryType.Request;
            RequestStatus = request.RequestCurrentStatus;
        }

        /// <summary>
        /// Saved as int by EventLeaderboard, so these numeric values must stay stable.
        /// </summary>
        public enum LeaderboardEntryType
        {
            Player = 0,
            Friend,
            FakeFriend,
            Request,
        }

        /// <summary>
        /// Uses the name because request rows store their friend code there. The manager's record
        /// is updated before the local status.
        /// </summary>
        public void RemoveRequest()
        {
            if (EntryType != LeaderboardEntryType.Request)
                return;

            MonoSingleton<FriendRequestManager>.Instance.ChangeRequestStatus(m_name, FriendRequestManager.RequestStatus.Deleted);
            RequestStatus = FriendRequestManager.RequestStatus.Deleted;
        }

        public int Rank
        {
            get { return m_rank; }
            set { m_rank = value; }
        }

        public bool Vip
        {
            get
            {
                if (m_teamSnapShot != null)
                {
                    return m_teamSnapShot.HasVip;
                }
                return false;
            }
        }

        public CharacterDefines.Type GetCharacter(int slot)
        {
            if (m_teamSnapShot != null)
            {
                return m_teamSnapShot.CharacterForSlot(slot);
            }

            return CharacterDefines.Type.None;
        }

        public int GetSprite(int slot)
        {
            if (m_teamSnapShot != null)
            {
                return m_teamSnapShot.SpriteForSlot(slot);
            }

            return -1;
        }

        public int GetSpriteLevel(int slot)
        {
            if (m_teamSnapShot != null)
            {
                return m_teamSnapShot.SpriteLevelForSlot(slot);
            }

            return -1;
        }

        /// <summary>
        /// Returns the team snapshot's XP, or -1 when there is no snapshot.
        /// </summary>
        public int GetXPLevel(int slot)
        {
            if (m_teamSnapShot != null)
            {
                return m_teamSnapShot.XP;
            }

            return -1;
        }

        public long Score
        {
            get { return m_score; }
            set { m_score = value; }
        }

        public long PlayerId
        {
            get { return m_playerId; }
        }

        public string Name
        {
            get { return m_name; }
        }

        public long PlayerData1
        {
            get { return m_playerData1; }
        }

        public long PlayerData2
        {
            get { return m_playerData2; }
        }

        public LeaderboardEntryType EntryType { get; private set; }

        public FriendRequestManager.RequestStatus RequestStatus { get; private set; }

        public void UpdatePlayerData(long playerData1, long playerData2)
        {
            m_playerData1 = playerData1;
            m_playerData2 = playerData2;

            RefreshTeamSnapShot();
        }

        public void UpdateEntryTypeAndStatus(LeaderboardEntryType type, FriendRequestManager.RequestStatus status)
        {
            EntryType = type;
            RequestStatus = status;
        }

        /// <summary>
        /// Builds a server snapshot holding only the two player data values and converts it, so all
        /// team details come from those two numbers.
        /// </summary>
        private void RefreshTeamSnapShot()
        {
            CTNetTypes.PlayerSnapshot snapshot = new CTNetTypes.PlayerSnapshot();
            snapshot.PlayerData1 = m_playerData1;
            snapshot.PlayerData2 = m_playerData2;

            m_teamSnapShot = TeamSnapshot.fromServerSnapshot(snapshot);
        }
    }
}
