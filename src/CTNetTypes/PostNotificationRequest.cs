/*
 * Push notifications to other players, with the launch parameter they open the game with.
 */
namespace CTNetTypes
{
    public class PostNotificationRequest : NetObject
    {
        public PostNotificationMessage[] Messages;
        public string Launch;

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("Messages", Messages, true)
                && map.serialize("Launch", Launch, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("Messages", out Messages, true)
                && map.deserialize("Launch", out Launch, true);
        }
    }
}
