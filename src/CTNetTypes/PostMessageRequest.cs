/*
 * A message to another player's inbox.
 */
namespace CTNetTypes
{
    /// <summary>
    /// RecipientId is a long, the same type as the player ids in LoginResponse and
    /// EventLeaderboardEntry. Message is free text sent as a single string.
    /// </summary>
    public class PostMessageRequest : NetObject
    {
        public long RecipientId;
        public string Message;

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("RecipientId", RecipientId, true)
                && map.serialize("Message", Message, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("RecipientId", out RecipientId, true)
                && map.deserialize("Message", out Message, true);
        }
    }
}
