/*
 * Claims an inbox message from the server, attached to a player-state transaction.
 */
namespace CTNetTypes
{
    public class MessageClaim : NetObject
    {
        public long MessageId;

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("MessageId", MessageId, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("MessageId", out MessageId, true);
        }
    }
}
