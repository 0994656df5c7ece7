/*
 * One row of a leaderboard list: the player, a friend, a fake friend or a friend request. The row
 * keeps what it was set up with; its labels are bound to Position, UserName and Score.
 */
using SonicDash.Events;
using UnityEngine;

namespace SonicDash.UI.Content
{
    public class LeaderboardUIEntry : MonoBehaviour
    {
        public EventLeaderboardScore.LeaderboardEntryType EntryType { get; private set; }

        public long PlayerID { get; private set; }

        [DefaultPropertyValue(1)]
        public int Position { get; set; }

        [DefaultPropertyValue("Name")]
        public string UserName { get; set; }

        [DefaultPropertyValue(12345)]
        public long Score { get; set; }

        /// <summary>
        /// Shows the entry at index of the leaderboard (the friends leaderboard, or the leaderboard
        /// of useEvent); the list is sorted, so the place is the index plus one.
        /// </summary>
        public void SetupEntry(EventLeaderboard leaderboard, int index, SonicDash.Events.Event useEvent)
        {
            EntryType = leaderboard.GetEntryType(index);
            PlayerID = leaderboard.GetPlayerId(index);
            UserName = leaderboard.GetUserName(index);
            Score = leaderboard.GetUserScore(index);
            Position = index + 1;
        }

        /// <summary>
        /// A friend's row opens the friend's info, where the friend can be removed.
        /// </summary>
        public void ShowFriendInfo()
        {
            DialogSystem.Instance.ShowPage(DialogPageIdentifier.friend_info, this);
        }
    }
}
