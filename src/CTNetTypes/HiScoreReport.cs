/*
 * A run's score and the team it started with, attached to the transaction that ends the run.
 */
namespace CTNetTypes
{
    public class HiScoreReport : NetObject
    {
        public long Score;
        public PlayerSnapshot Snapshot;

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("Score", Score, true)
                && map.serialize("Snapshot", Snapshot, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("Score", out Score, true)
                && map.deserialize("Snapshot", out Snapshot, true);
        }
    }
}
