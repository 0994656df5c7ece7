/*
 * One push notification text and the players it goes to.
 */
namespace CTNetTypes
{
    /// <summary>
    /// One Message string goes to every id in RecipientIds, a long array written under one key. A
    /// failed RecipientIds write skips Message, and toObject then returns null.
    /// </summary>
    public class PostNotificationMessage : NetObject
    {
        public long[] RecipientIds;
        public string Message;

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("RecipientIds", RecipientIds, true)
                && map.serialize("Message", Message, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("RecipientIds", out RecipientIds, true)
                && map.deserialize("Message", out Message, true);
        }
    }
}
