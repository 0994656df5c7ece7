/*
 * An event's data for the player: progress, state (2 closed), global progress and its speed,
 * segments, leaderboard and the rank that promotes.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Progress values are longs and the global speed is a float; Segments and Entries are arrays
    /// of other NetObject types that the map reads and writes as nested lists.
    /// </summary>
    public class EventData : NetObject
    {
        public int EventId;
        public long EventProgress;
        public int EventState;
        public long EventGlobalProgress;
        public float EventGlobalProgressVelocity;
        public EventSegmentEntry[] Segments;
        public EventLeaderboardEntry[] Entries;
        public int RankUpThreshold;

        /// <summary>
        /// Reads one event's data from a reply map through NetObject.FromObject.
        /// </summary>
        public static EventData fromObject(HLNetObjectMap map)
        {
            return FromObject<EventData>(map);
        }

        public override bool serialize(HLNetObjectMap map)
        {
            // Writes the fields in the same order deserialize reads them; the first field that
            // fails stops the chain and makes the call return false.
            return map.serialize("EventId", EventId, true)
                && map.serialize("EventProgress", EventProgress, true)
                && map.serialize("EventState", EventState, true)
                && map.serialize("EventGlobalProgress", EventGlobalProgress, true)
                && map.serialize("EventGlobalProgressVelocity", EventGlobalProgressVelocity, true)
                && map.serialize("Segments", Segments, true)
                && map.serialize("Entries", Entries, true)
                && map.serialize("RankUpThreshold", RankUpThreshold, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            // A missing or bad field stops the chain there: for example, if Segments fails,
            // Entries and RankUpThreshold keep their previous or default values and the result is
            // false.
            return map.deserialize("EventId", out EventId, true)
                && map.deserialize("EventProgress", out EventProgress, true)
                && map.deserialize("EventState", out EventState, true)
                && map.deserialize("EventGlobalProgress", out EventGlobalProgress, true)
                && map.deserialize("EventGlobalProgressVelocity", out EventGlobalProgressVelocity, true)
                && map.deserialize("Segments", out Segments, true)
                && map.deserialize("Entries", out Entries, true)
                && map.deserialize("RankUpThreshold", out RankUpThreshold, true);
        }
    }
}
