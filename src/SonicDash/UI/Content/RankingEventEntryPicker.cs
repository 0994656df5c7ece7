/*
 * One row of a ranking event's short leaderboard (pause screen): a leaderboard entry at its rank,
 * or an entry shown at another rank, such as the player at the rank their progress would reach
 * (entry index -1 is the player). Its labels are bound to Rank, UserName and Score.
 */
using SonicDash.Events;
using UnityEngine;

namespace SonicDash.UI.Content
{
    using Event = SonicDash.Events.Event;

    public class RankingEventEntryPicker : MonoBehaviour
    {
        [DefaultPropertyValue(1)]
        public int Rank { get; private set; }

        [DefaultPropertyValue("Name")]
        public string UserName { get; private set; }

        [DefaultPropertyValue(12345)]
        public long Score { get; private set; }

        public void setup(Event theEvent, int entryIndex)
        {
            FakeEntry(theEvent, entryIndex + 1, entryIndex);
        }

        public void FakeEntry(Event theEvent, int displayRank, int entryIndex)
        {
            Rank = displayRank;
            if (entryIndex < 0)
            {
                UserName = ServerDispatch.CustomName;
                Score = theEvent.Progress;
            }
            else
            {
                EventLeaderboard leaderboard = theEvent.GetLeaderboard();
                UserName = leaderboard.GetUserName(entryIndex);
                Score = leaderboard.GetUserScore(entryIndex);
            }
        }
    }
}
