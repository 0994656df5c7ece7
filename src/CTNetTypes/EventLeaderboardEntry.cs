/*
 * A leaderboard line: player, name, score, rating and team.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Arrays of these arrive inside GetFriendLeaderboardResponse. Snapshot is a nested
    /// PlayerSnapshot, written and read through the same map calls as the plain fields.
    /// </summary>
    public class EventLeaderboardEntry : NetObject
    {
        public long PlayerId;
        public string Name;
        public long Score;
        public int PlayerRating;
        public PlayerSnapshot Snapshot;

        public static EventLeaderboardEntry fromObject(HLNetObjectMap map)
        {
            return FromObject<EventLeaderboardEntry>(map);
        }

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("PlayerId", PlayerId, true)
                && map.serialize("Name", Name, true)
                && map.serialize("Score", Score, true)
                && map.serialize("PlayerRating", PlayerRating, true)
                && map.serialize("Snapshot", Snapshot, true);
        }

        /// <summary>
        /// The &amp;&amp; chain reads in order and stops at the first key that fails, so later
        /// fields keep their defaults. fromObject then returns null, so a half-read entry never
        /// leaves FromObject.
        /// </summary>
        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("PlayerId", out PlayerId, true)
                && map.deserialize("Name", out Name, true)
                && map.deserialize("Score", out Score, true)
                && map.deserialize("PlayerRating", out PlayerRating, true)
                && map.deserialize("Snapshot", out Snapshot, true);
        }
    }
}
