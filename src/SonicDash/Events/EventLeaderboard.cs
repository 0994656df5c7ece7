/*
 * Keeps one event's leaderboard as a list of EventLeaderboardScore rows sorted by descending
 * score. The list is built either from a server entry array or from a friend leaderboard response
 * that is then topped up with fake friends and pending friend requests taken from their
 * singletons. Update methods find rows by player id, then raise scores or set rank, type, status
 * or player data, and re-sort, so the index-based display getters read the current order. Rankings
 * and the above/below slices depend on that order. Static save and load methods flatten the list
 * into an HLPropertyList, and loading rebuilds rows through the same update methods.
 */
using UnityEngine;
using System.Collections.Generic;
using SonicDash.Constants;

namespace SonicDash.Events
{
    public class EventLeaderboard
    {
        /// <summary>
        /// Null until built, and set back to null when CreateFromServerData receives no entries.
        /// The Update methods create it on demand, but several index getters and LocalRefresh need
        /// it to exist already.
        /// </summary>
        private List<EventLeaderboardScore> m_leaderboard;

        /// <summary>
        /// Rank-up threshold returned by GetPromotionRank; it stays 4 until CreateFromServerData or
        /// a loaded save replaces it.
        /// </summary>
        private int m_promotionRank = 4;

        /// <summary>
        /// Save key fragments. Each is prefixed with the event name, and the per-entry ones also
        /// get the entry index appended, so the fourth row's id key is the event name, then this
        /// fragment, then "3".
        /// </summary>
        private static string SaveProperty_EventLeaderboardSize = "Event_LeaderboardSize";
        private static string SaveProperty_EventLeaderboardPlayerId = "Event_LeaderboardPlayerId";
        private static string SaveProperty_EventLeaderboardPlayerName = "Event_LeaderboardName";
        private static string SaveProperty_EventLeaderboardPlayerScore = "Event_LeaderboardScore";
        private static string SaveProperty_EventLeaderboardPlayerRank = "Event_LeaderboardRank";
        private static string SaveProperty_EventLeaderboardPlayerPlayerData1 = "Event_LeaderboardPlayerData1";
        private static string SaveProperty_EventLeaderboardPlayerPlayerData2 = "Event_LeaderboardPlayerData2";
        private static string SaveProperty_EventLeaderboardRankUp = "Event_LeaderboardRankUp";

        private static string SaveProperty_EventLeaderboardEntryType = "Event_LeaderboardEntryType";
        private static string SaveProperty_EventLeaderboardRequestStatus = "Event_LeaderboardRequestStatus";

        /// <summary>
        /// Rebuilds the board from scratch with server rows and takes the rank-up threshold from
        /// the same response.
        /// </summary>
        public void CreateFromServerData(CTNetTypes.EventLeaderboardEntry[] entries, int rankUpThreshold)
        {
            // A null or empty array sets the board to null and leaves the promotion rank
            // unchanged.
            if (entries != null && entries.Length > 0)
            {
                m_leaderboard = new List<EventLeaderboardScore>();
                for(int i = 0; i < entries.Length; i++)
                {
                    CTNetTypes.EventLeaderboardEntry serverEntry = entries[i];

                    // Duplicate player ids merge into one row holding the higher score; rows of
                    // 500 and 800 for one player give a single 800.
                    EventLeaderboardScore existingEntry = m_leaderboard.Find(x => (x.PlayerId == serverEntry.PlayerId));
                    if (existingEntry == null)
                    {
                        EventLeaderboardScore score = new EventLeaderboardScore(serverEntry);
                        m_leaderboard.Add(score);
                    }
                    else
                    {
                        existingEntry.Score = System.Math.Max(existingEntry.Score, serverEntry.Score);
                    }

                }

                // The threshold is only taken when at least one entry arrived.
                m_promotionRank = rankUpThreshold;
                // Sorts by descending score so that list position equals display ranking.
                m_leaderboard.Sort(SortLeaderboard);
            }
            else
            {
                m_leaderboard = null;
            }
        }

        /// <summary>
        /// Always starts a fresh list, so a null or empty response still yields a board holding
        /// only fake friends and request rows.
        /// </summary>
        public void CreateFromFriendLeaderboardResponse(CTNetTypes.GetFriendLeaderboardResponse response)
        {
            m_leaderboard = new List<EventLeaderboardScore>();
            if (response != null && response.Entries.Length > 0)
            {
                for (int i = 0; i < response.Entries.Length; i++)
                {
                    CTNetTypes.EventLeaderboardEntry serverEntry = response.Entries[i];

                    // Same merge rule as CreateFromServerData: one row per id, keeping the higher
                    // score.
                    EventLeaderboardScore existingEntry = m_leaderboard.Find(x => (x.PlayerId == serverEntry.PlayerId));
                    if (existingEntry == null)
                    {
                        EventLeaderboardScore score = new EventLeaderboardScore(serverEntry);
                        m_leaderboard.Add(score);
                    }
                    else
                    {
                        existingEntry.Score = System.Math.Max(existingEntry.Score, serverEntry.Score);
                    }
                }
            }

            // Fake friends and requests are appended without the duplicate check applied to server
            // rows.
            m_leaderboard.AddRange(MonoSingleton<FakeFriendsInfo>.Instance.GetFakeFriendsScores());

            m_leaderboard.AddRange(MonoSingleton<FriendRequestManager>.Instance.GetRequestsScoresForLeaderboard());

            m_leaderboard.Sort(SortLeaderboard);
        }

        /// <summary>
        /// Drops every row that is neither the local player nor a friend, then re-adds the current
        /// fake friends and requests from their singletons and re-sorts. This refreshes those rows
        /// without new server data.
        /// </summary>
        public void LocalRefresh()
        {
            // Walks backward so that RemoveAt never shifts a row that has not been visited yet.
            for(int index = m_leaderboard.Count - 1; index >= 0; index--)
            {
                if ((m_leaderboard[index].EntryType == EventLeaderboardScore.LeaderboardEntryType.Friend) ||
                    (m_leaderboard[index].EntryType == EventLeaderboardScore.LeaderboardEntryType.Player))
                {
                    // keep this entry as it is a player or friend
                }
                else
                {
                    m_leaderboard.RemoveAt(index);
                }
            }

            m_leaderboard.AddRange(MonoSingleton<FakeFriendsInfo>.Instance.GetFakeFriendsScores());

            m_leaderboard.AddRange(MonoSingleton<FriendRequestManager>.Instance.GetRequestsScoresForLeaderboard());

            m_leaderboard.Sort(SortLeaderboard);
        }

        /// <summary>
        /// Adds the player if absent. Otherwise it only ever raises the score: a stored 900 stays
        /// 900 when 700 arrives. The list is created if needed and re-sorted afterward.
        /// </summary>
        public void UpdateScore(long playerId, long newScore, string playerName = null)
        {
            if(m_leaderboard == null)
            {
                m_leaderboard = new List<EventLeaderboardScore>();
            }
            EventLeaderboardScore existingEntry = m_leaderboard.Find(x => (x.PlayerId == playerId));
            if (existingEntry == null)
            {
                // A new row goes through a synthesized server entry so the shared constructor
                // decides its type: Player when the id matches the local player, Friend otherwise.
                CTNetTypes.EventLeaderboardEntry serverEntry = new CTNetTypes.EventLeaderboardEntry();
                serverEntry.Score = newScore;
                serverEntry.PlayerId = playerId;
                serverEntry.Name = playerName;

                EventLeaderboardScore score = new EventLeaderboardScore(serverEntry);
                m_leaderboard.Add(score);
            }
            else
            {
                existingEntry.Score = System.Math.Max(newScore, existingEntry.Score);
            }

            m_leaderboard.Sort(SortLeaderboard);
        }

        /// <summary>
        /// Changes only a row that already exists; an unknown id is ignored, though the list is
        /// still created and re-sorted.
        /// </summary>
        public void UpdateEntryTypeAndStatus(long playerId, EventLeaderboardScore.LeaderboardEntryType type, FriendRequestManager.RequestStatus status)
        {
            if (m_leaderboard == null)
            {
                m_leaderboard = new List<EventLeaderboardScore>();
            }

            EventLeaderboardScore existingEntry = m_leaderboard.Find(x => (x.PlayerId == playerId));
            if (existingEntry != null)
            {
                existingEntry.UpdateEntryTypeAndStatus(type, status);
            }

            m_leaderboard.Sort(SortLeaderboard);
        }

        /// <summary>
        /// An unknown id is ignored. The re-sort uses score order, not rank; Sort(true) is what
        /// orders by rank.
        /// </summary>
        public void UpdateRank(long playerId, int newRank)
        {
            if (m_leaderboard == null)
            {
                m_leaderboard = new List<EventLeaderboardScore>();
            }
            EventLeaderboardScore existingEntry = m_leaderboard.Find(x => (x.PlayerId == playerId));
            if (existingEntry != null)
            {
                existingEntry.Rank = newRank;
            }
            m_leaderboard.Sort(SortLeaderboard);
        }

        /// <summary>
        /// Replacing the two values rebuilds the row's team snapshot. No re-sort follows because
        /// neither comparison uses them.
        /// </summary>
        public void UpdatePlayerData(long playerId, long playerData1, long playerData2)
        {
            if (m_leaderboard == null)
            {
                m_leaderboard = new List<EventLeaderboardScore>();
            }
            EventLeaderboardScore existingEntry = m_leaderboard.Find(x => (x.PlayerId == playerId));
            if (existingEntry != null)
            {
                existingEntry.UpdatePlayerData(playerData1, playerData2);
            }
        }

        /// <summary>
        /// Removes an entry from the leaderboard at the provided index
        /// </summary>
        /// <param name="index"></param>
        public void RemoveEntry(int index)
        {
            // Out-of-range indices are ignored, but the list itself must exist.
            if (index >= 0 && index < m_leaderboard.Count)
            {
                m_leaderboard.RemoveAt(index);
            }
        }

        /// <summary>
        /// True orders by rank, then score, both descending, then name. False restores the score
        /// order that the other methods maintain.
        /// </summary>
        public void Sort(bool sortByRank)
        {
            if(sortByRank)
            {
                m_leaderboard.Sort(SortLeaderboardOnRank);
            }
            else
            {
                m_leaderboard.Sort(SortLeaderboard);
            }
        }

        public int GetRanking(long playerId)
        {
            // Position is 1-based, so a player who is absent gets 0 because FindIndex returns -1.
            int index = m_leaderboard.FindIndex(x=>(x.PlayerId == playerId));
            return (index + 1);
        }

        public int GetNumEntries()
        {
            // With no board this reports 0, the same as an empty board.
            if(m_leaderboard == null)
            {
                return 0;
            }
            return m_leaderboard.Count;
        }

        /// <summary>
        /// Unlike GetNumEntries, returns -1 rather than 0 when no list exists, which lets callers
        /// tell a missing board from an empty one.
        /// </summary>
        public int GetNumEntriesSafe()
        {
            if (m_leaderboard != null)
            {
                return m_leaderboard.Count;
            }
            return -1;
        }

        /// <summary>
        /// Falls back to Player when there is no list; when a list exists the index is not
        /// range-checked.
        /// </summary>
        public EventLeaderboardScore.LeaderboardEntryType GetEntryType(int index)
        {
            if (m_leaderboard != null)
            {
                return m_leaderboard[index].EntryType;
            }

            return EventLeaderboardScore.LeaderboardEntryType.Player;
        }

        /// <summary>
        /// Null for any row that is not a request, so callers can test HasValue to pick out request
        /// rows.
        /// </summary>
        public FriendRequestManager.RequestStatus? GetEntryRequestStatus(int index)
        {
            if(m_leaderboard[index].EntryType != EventLeaderboardScore.LeaderboardEntryType.Request)
            {
                return null;
            }

            return m_leaderboard[index].RequestStatus;
        }

        /// <summary>
        /// Non-request rows are left untouched. A request row is marked deleted through the score
        /// object and stays in the list with only its status changed.
        /// </summary>
        public void RemoveRequest(int index)
        {
            if (m_leaderboard[index].EntryType != EventLeaderboardScore.LeaderboardEntryType.Request)
                return;

            m_leaderboard[index].RemoveRequest();
        }

        /// <summary>
        /// Resolves the display name for a row, and returns null for an out-of-range index.
        /// </summary>
        public string GetUserName(int index)
        {
            if (index >= 0 && index < m_leaderboard.Count)
            {
                // For the local player, the social user's name wins. Without a social user, the
                // custom name is used unless it is "-", and otherwise the localized your-score
                // label.
                if (m_leaderboard[index].PlayerId == ServerDispatch.SafeLocalPlayerID)
                {
                    SLSocialUser currentUser = SLPluginSocial.Me;
                    if (currentUser == null)
                    {

                        string name = ServerDispatch.CustomName;
                        if (name != "-")
                        {
                            return name;
                        }
                        else
                        {
                            return Lorsalio.Localisation.HLLanguage.Strings.GetString(Lorsalio.Localisation.LanguageStringIdentifier.LABEL_YOUR_SCORE);
                        }
                    }
                    else
                    {
                        return currentUser.name;
                    }
                }
                else
                {
                    // For other players the order is: friend name if non-empty, then the stored
                    // name if neither empty nor "-", then a generated fake name for the id.
                    string friendName = ServerDispatch.FriendsDispatch.GetFriendName(m_leaderboard[index].PlayerId);
                    if (!friendName.Equals(string.Empty))
                    {
                        return friendName;
                    }
                    else if (!string.IsNullOrEmpty(m_leaderboard[index].Name) && m_leaderboard[index].Name != "-")
                    {
                        return m_leaderboard[index].Name;
                    }
                    else
                    {
                        return ServerDispatch.FriendsDispatch.GetFakeNameFor(m_leaderboard[index].PlayerId);
                    }
                }
            }

            return null;
        }

        public Texture2D GetUserImage(int index)
        {
            if (index >= 0 && index < m_leaderboard.Count)
            {
                Texture2D image = ServerDispatch.FriendsDispatch.GetActiveFriendsPicture(m_leaderboard[index].PlayerId);
                // Uses Unity's object truth test, so a missing or destroyed texture yields null,
                // as does an out-of-range index.
                if (image)
                {
                    return image;
                }
            }

            return null;
        }

        public int GetPromotionRank()
        {
            return m_promotionRank;
        }

        /// <summary>
        /// This and the per-index getters below range-check the index and return a sentinel such as
        /// -1, false or None instead of throwing. They still need the list to exist.
        /// </summary>
        public long GetUserScore(int index)
        {
            if (index >= 0 && index < m_leaderboard.Count)
            {
                return m_leaderboard[index].Score;
            }

            return -1;
        }

        /// <summary>
        /// Returns the row's team snapshot XP, or -1 when the index is out of range or the row has
        /// no snapshot.
        /// </summary>
        public int GetUserXP(int index)
        {
            if (index >= 0 && index < m_leaderboard.Count)
            {
                return m_leaderboard[index].GetXPLevel(index);
            }

            return -1;
        }

        public long GetPlayerId(int index)
        {
            if (index >= 0 && index < m_leaderboard.Count)
            {
                return m_leaderboard[index].PlayerId;
            }

            return -1;
        }

        public bool IsUserVip(int index)
        {
            if (index >= 0 && index < m_leaderboard.Count)
            {
                return m_leaderboard[index].Vip;
            }

            return false;
        }

        public int GetUserRank(int index)
        {
            if (index >= 0 && index < m_leaderboard.Count)
            {
                return m_leaderboard[index].Rank;
            }

            return -1;
        }

        /// <summary>
        /// Rows built without a team snapshot, such as fake friends and requests, give None for
        /// every slot.
        /// </summary>
        public CharacterDefines.Type GetCharacter(int index, int slot)
        {
            if (index >= 0 && index < m_leaderboard.Count)
            {
                return m_leaderboard[index].GetCharacter(slot);
            }

            return CharacterDefines.Type.None;
        }

        public int GetSprite(int index, int slot)
        {
            if (index >= 0 && index < m_leaderboard.Count)
            {
                return m_leaderboard[index].GetSprite(slot);
            }

            return -1;
        }

        public int GetSpriteLevel(int index, int slot)
        {
            if (index >= 0 && index < m_leaderboard.Count)
            {
                return m_leaderboard[index].GetSpriteLevel(slot);
            }

            return -1;
        }

        /// <summary>
        /// Returns the same row objects ranked ahead of the player, in order; a player at index 3
        /// gets rows 0 to 2. The result is null when the list is missing or empty, when the player
        /// is absent, or when the player is already first.
        /// </summary>
        public EventLeaderboardScore[] GetLeaderboardScoresAboveId(long playerId)
        {
            if (m_leaderboard == null || m_leaderboard.Count == 0)
            {
                return null;
            }

            int index = m_leaderboard.FindIndex(x=>(x.PlayerId == playerId));
            if (index == -1)
            {
                return null;
            }

            // The player's index equals the number of rows above them.
            int count = index;
            if (count == 0)
            {
                return null;
            }

            EventLeaderboardScore[] scores = new EventLeaderboardScore[count];
            m_leaderboard.CopyTo(0, scores, 0, count);
            return scores;
        }

        /// <summary>
        /// Mirrors the method above for rows ranked after the player. The result is null when the
        /// player is last.
        /// </summary>
        public EventLeaderboardScore[] GetLeaderboardScoresBelowId(long playerId)
        {
            if (m_leaderboard == null || m_leaderboard.Count == 0)
            {
                return null;
            }

            int index = m_leaderboard.FindIndex(x => (x.PlayerId == playerId));
            if (index == -1)
            {
                return null;
            }

            // At index 3 of 10 rows, count is 10 - 3 - 1 = 6, and rows 4 to 9 are copied.
            int count = m_leaderboard.Count - index - 1;
            if (count <= 0)
            {
                return null;
            }

            EventLeaderboardScore[] scores = new EventLeaderboardScore[count];
            m_leaderboard.CopyTo(index + 1, scores, 0, count);
            return scores;
        }

        /// <summary>
        /// Relies on descending score order. Returns the index of the last row whose score is at
        /// least the given score, or -1 when none qualifies. For scores 900, 700, 500 and a given
        /// score of 600: rows 0 and 1 qualify, 500 stops the loop, and the result is 1.
        /// </summary>
        public int GetNextLeaderboardScoreAboveScoreIndex(long score)
        {
            int rt = -1;
            if (m_leaderboard == null || m_leaderboard.Count == 0)
            {
                return rt;
            }

            for (int i = 0; i < m_leaderboard.Count; i++)
            {
                if (m_leaderboard[i].Score < score)
                {
                    return rt;
                }
                rt = i;
            }

            return rt;
        }

        /// <summary>
        /// Writes the row count, then eight keys per row, then the promotion rank. With no board it
        /// writes only a count of 0, which the loader turns into a null board.
        /// </summary>
        public static void OnPropertyStoreSave(EventLeaderboard newLeaderboard, HLPropertyList propertyList, string eventName)
        {
            if (newLeaderboard != null && newLeaderboard.m_leaderboard != null)
            {
                propertyList.AddProperty<int>(eventName + SaveProperty_EventLeaderboardSize, newLeaderboard.m_leaderboard.Count);
                for (int i = 0; i < newLeaderboard.m_leaderboard.Count; i++)
                {
                    EventLeaderboardScore score = newLeaderboard.m_leaderboard[i];
                    if (score != null)
                    {
                        propertyList.AddProperty<long>(eventName + SaveProperty_EventLeaderboardPlayerId + i.ToString(), score.PlayerId);
                        propertyList.AddProperty<string>(eventName + SaveProperty_EventLeaderboardPlayerName + i.ToString(), score.Name);
                        propertyList.AddProperty<long>(eventName + SaveProperty_EventLeaderboardPlayerScore + i.ToString(), score.Score);
                        propertyList.AddProperty<int>(eventName + SaveProperty_EventLeaderboardPlayerRank + i.ToString(), score.Rank);
                        propertyList.AddProperty<long>(eventName + SaveProperty_EventLeaderboardPlayerPlayerData1 + i.ToString(), score.PlayerData1);
                        propertyList.AddProperty<long>(eventName + SaveProperty_EventLeaderboardPlayerPlayerData2 + i.ToString(), score.PlayerData2);
                        // Enums are stored as ints, so reordering LeaderboardEntryType or
                        // RequestStatus changes the meaning of existing saves.
                        propertyList.AddProperty<int>(eventName + SaveProperty_EventLeaderboardEntryType + i.ToString(), (int)score.EntryType);
                        propertyList.AddProperty<int>(eventName + SaveProperty_EventLeaderboardRequestStatus + i.ToString(), (int)score.RequestStatus);
                    }
                }

                propertyList.AddProperty<int>(eventName + SaveProperty_EventLeaderboardRankUp, newLeaderboard.m_promotionRank);
            }
            else
            {
                propertyList.AddProperty<int>(eventName + SaveProperty_EventLeaderboardSize, 0);
            }
        }

        /// <summary>
        /// Returns null when the count key is missing or not positive.
        /// </summary>
        public static EventLeaderboard OnPropertyStoreLoad(HLPropertyList propertyList, string eventName)
        {
            EventLeaderboard newLeaderboard = null;
            if (propertyList.PropertyValid(eventName + SaveProperty_EventLeaderboardSize))
            {
                int size = 0;
                size = propertyList.AsInt(eventName + SaveProperty_EventLeaderboardSize);
                if (size > 0)
                {
                    newLeaderboard = new EventLeaderboard();
                    for (int i = 0; i < size; i++)
                    {
                        long playerId = 0;
                        long score = 0;
                        string name = null;
                        // Missing per-row keys fall back to id 0, score 0, a null name, Friend,
                        // Pending, rank 0 and zero player data.
                        EventLeaderboardScore.LeaderboardEntryType entryType = EventLeaderboardScore.LeaderboardEntryType.Friend;
                        FriendRequestManager.RequestStatus requestStatus = FriendRequestManager.RequestStatus.Pending;

                        if (propertyList.PropertyValid(eventName + SaveProperty_EventLeaderboardPlayerId + i.ToString()))
                        {
                            playerId = propertyList.AsLong(eventName + SaveProperty_EventLeaderboardPlayerId + i.ToString());
                        }

                        if (propertyList.PropertyValid(eventName + SaveProperty_EventLeaderboardPlayerName + i.ToString()))
                        {
                            name = propertyList.AsString(eventName + SaveProperty_EventLeaderboardPlayerName + i.ToString());
                        }

                        if (propertyList.PropertyValid(eventName + SaveProperty_EventLeaderboardPlayerScore + i.ToString()))
                        {
                            score = propertyList.AsLong(eventName + SaveProperty_EventLeaderboardPlayerScore + i.ToString());
                        }

                        if (propertyList.PropertyValid(eventName + SaveProperty_EventLeaderboardEntryType + i.ToString()))
                        {
                            entryType = (EventLeaderboardScore.LeaderboardEntryType)propertyList.AsInt(eventName + SaveProperty_EventLeaderboardEntryType + i.ToString());
                        }

                        if (propertyList.PropertyValid(eventName + SaveProperty_EventLeaderboardRequestStatus + i.ToString()))
                        {
                            requestStatus = (FriendRequestManager.RequestStatus)propertyList.AsInt(eventName + SaveProperty_EventLeaderboardRequestStatus + i.ToString());
                        }

                        // UpdateScore must come first because the other Update calls only modify a
                        // row that already exists. Going through it also merges repeated ids and
                        // re-sorts after each row.
                        newLeaderboard.UpdateScore(playerId, score, name);
                        newLeaderboard.UpdateEntryTypeAndStatus(playerId, entryType, requestStatus);

                        int rank = 0;
                        if (propertyList.PropertyValid(eventName + SaveProperty_EventLeaderboardPlayerRank + i.ToString()))
                        {
                            rank = propertyList.AsInt(eventName + SaveProperty_EventLeaderboardPlayerRank + i.ToString());
                        }
                        newLeaderboard.UpdateRank(playerId, rank);


                        long playerData1 = 0;
                        long playerData2 = 0;
                        if (propertyList.PropertyValid(eventName + SaveProperty_EventLeaderboardPlayerPlayerData1 + i.ToString()))
                        {
                            playerData1 = propertyList.AsLong(eventName + SaveProperty_EventLeaderboardPlayerPlayerData1 + i.ToString());
                        }
                        if (propertyList.PropertyValid(eventName + SaveProperty_EventLeaderboardPlayerPlayerData2 + i.ToString()))
                        {
                            playerData2 = propertyList.AsLong(eventName + SaveProperty_EventLeaderboardPlayerPlayerData2 + i.ToString());
                        }
                        newLeaderboard.UpdatePlayerData(playerId, playerData1, playerData2);
                    }
                }
            }

            // Without a loaded board there is nothing to set; a board whose rank-up key is missing
            // keeps the default 4.
            if (newLeaderboard != null && propertyList.PropertyValid(eventName + SaveProperty_EventLeaderboardRankUp))
            {
                newLeaderboard.m_promotionRank = propertyList.AsInt(eventName + SaveProperty_EventLeaderboardRankUp);
            }

            return newLeaderboard;
        }

        /// <summary>
        /// Orders by score descending, then by name ascending when both names are non-empty. Equal
        /// scores with a missing name compare equal, and List.Sort is unstable, so the relative
        /// order of such rows can vary between sorts.
        /// </summary>
        private int SortLeaderboard(EventLeaderboardScore scoreA, EventLeaderboardScore scoreB)
        {
            if (scoreA.Score < scoreB.Score)
            {
                return 1;
            }

            if (scoreB.Score < scoreA.Score)
            {
                return -1;
            }

            if (!string.IsNullOrEmpty(scoreA.Name) && !string.IsNullOrEmpty(scoreB.Name))
            {
                return scoreA.Name.CompareTo(scoreB.Name);
            }

            return 0;
        }

        /// <summary>
        /// Rank descending first, then the same score and name rules as SortLeaderboard.
        /// </summary>
        private int SortLeaderboardOnRank(EventLeaderboardScore scoreA, EventLeaderboardScore scoreB)
        {
            if (scoreA.Rank < scoreB.Rank)
            {
                return 1;
            }

            if (scoreB.Rank < scoreA.Rank)
            {
                return -1;
            }

            if (scoreA.Score < scoreB.Score)
            {
                return 1;
            }

            if (scoreB.Score < scoreA.Score)
            {
                return -1;
            }

            if (!string.IsNullOrEmpty(scoreA.Name) && !string.IsNullOrEmpty(scoreB.Name))
            {
                return scoreA.Name.CompareTo(scoreB.Name);
            }

            return 0;
        }
    }
}
