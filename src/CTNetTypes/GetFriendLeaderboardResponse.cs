/*
 * The best scores of the player and the friends.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Holds a single key, Entries, which is an array of EventLeaderboardEntry. The array keeps the
    /// order the map yields, since nothing here sorts it.
    /// </summary>
    public class GetFriendLeaderboardResponse : NetObject
    {
        public EventLeaderboardEntry[] Entries;

        public static GetFriendLeaderboardResponse fromObject(HLNetObjectMap map)
        {
            return FromObject<GetFriendLeaderboardResponse>(map);
        }

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("Entries", Entries, true);
        }

        /// <summary>
        /// A failed read makes fromObject return null.
        /// </summary>
        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("Entries", out Entries, true);
        }
    }
}
