/*
 * A score made in an event run, attached to a player-state transaction.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Carried in PlayerStateDataTransaction.EventScoreData. It has no fromObject of its own,
    /// unlike EventLeaderboardEntry, which holds a Score and Snapshot of the same types.
    /// </summary>
    public class EventScoreReport : NetObject
    {
        public int EventId;
        /// <summary>
        /// Score is a long, the same width as EventLeaderboardEntry.Score.
        /// </summary>
        public long Score;
        public PlayerSnapshot Snapshot;

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("EventId", EventId, true)
                && map.serialize("Score", Score, true)
                && map.serialize("Snapshot", Snapshot, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("EventId", out EventId, true)
                && map.deserialize("Score", out Score, true)
                && map.deserialize("Snapshot", out Snapshot, true);
        }
    }
}
