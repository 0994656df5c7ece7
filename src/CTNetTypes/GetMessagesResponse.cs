/*
 * The player's inbox messages after the last one fetched.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Messages uses the MessageEntry type nested in ServerDispatchMessages, read as one array
    /// under a single key. A failed read makes fromObject return null.
    /// </summary>
    public class GetMessagesResponse : NetObject
    {
        public ServerDispatchMessages.MessageEntry[] Messages;

        public static GetMessagesResponse fromObject(HLNetObjectMap map)
        {
            return FromObject<GetMessagesResponse>(map);
        }

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("Messages", Messages, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("Messages", out Messages, true);
        }
    }
}
