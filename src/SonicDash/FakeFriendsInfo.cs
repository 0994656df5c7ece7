/*
 * Holds an inspector-set list of placeholder friends and serves them as leaderboard score entries
 * and as per-player pictures. The score array is built from the list on the first call and cached,
 * so later changes to the list are not reflected. Pictures are found by a linear search on player
 * id, giving null when no entry matches.
 */
using UnityEngine;
using SonicDash.Events;

namespace SonicDash
{

    public class FakeFriendsInfo : MonoSingleton<FakeFriendsInfo>
    {
        [System.Serializable]
        public struct FakeFriend
        {
            public long m_playerId;
            public string m_name;
            public long m_score;
            public Texture2D m_image;
        }

        [SerializeField]
        FakeFriend[] m_fakeFriendsList;

        EventLeaderboardScore[] m_fakeFriendsScores = null;

        public EventLeaderboardScore[] GetFakeFriendsScores()
        {
            if (m_fakeFriendsScores == null)
            {
                m_fakeFriendsScores = new EventLeaderboardScore[m_fakeFriendsList.Length];
                for (int i = 0; i < m_fakeFriendsList.Length; i++)
                {
                    m_fakeFriendsScores[i] = new EventLeaderboardScore(m_fakeFriendsList[i]);
                }
            }
            return m_fakeFriendsScores;
        }

        public Texture2D GetFakeFriendsPicture(long playerId)
        {
            for(int i = 0;  i < m_fakeFriendsList.Length; i++ )
            {
                // With duplicate ids the earliest entry in the list wins.
                if(playerId == m_fakeFriendsList[i].m_playerId)
                {
                    return m_fakeFriendsList[i].m_image;
                }
            }
            return null;
        }
    }
}
