/*
 * One player-state transaction as posted: its description, the whole state after it, and the
 * reports attached to it.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Bundles the state map with four typed report fields: IapData, HiScoreData, EventScoreData
    /// and MessageClaim. Each is a nested NetObject under its own key.
    /// </summary>
    public class PlayerStateDataTransaction : NetObject
    {
        public string Description;
        public HLNetObjectMap State;
        public IAPTransactionInfo IapData;
        public HiScoreReport HiScoreData;
        public EventScoreReport EventScoreData;
        public MessageClaim MessageClaim;

        public override bool serialize(HLNetObjectMap map)
        {
            // State is an untyped map, so it goes in through the indexer, before and apart from
            // the chain below. It is set even when a later write fails.
            map["State"] = State;
            return map.serialize("Description", Description, true)
                && map.serialize("IapData", IapData, true)
                && map.serialize("HiScoreData", HiScoreData, true)
                && map.serialize("EventScoreData", EventScoreData, true)
                && map.serialize("MessageClaim", MessageClaim, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            // State is taken first and kept whatever the other reads return. The as cast leaves it
            // null if the entry is not an HLNetObjectMap.
            State = map["State"] as HLNetObjectMap;
            return map.deserialize("Description", out Description, true)
                && map.deserialize("IapData", out IapData, true)
                && map.deserialize("HiScoreData", out HiScoreData, true)
                && map.deserialize("EventScoreData", out EventScoreData, true)
                && map.deserialize("MessageClaim", out MessageClaim, true);
        }
    }
}
