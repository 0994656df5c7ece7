/*
 * The reply to a state post: the server's state and version (the current one on a conflict),
 * whether new inbox messages wait, and the events whose data changed.
 */
namespace CTNetTypes
{
    public class PostPlayerStateResponse : NetObject
    {
        public HLNetObjectMap CurrentPlayerState;
        public long StateVersion;
        public bool NewMessage;
        public int[] Events;

        public static PostPlayerStateResponse fromObject(HLNetObjectMap map)
        {
            return FromObject<PostPlayerStateResponse>(map);
        }

        public override bool serialize(HLNetObjectMap map)
        {
            map["CurrentPlayerState"] = CurrentPlayerState;
            return map.serialize("StateVersion", StateVersion, true)
                && map.serialize("NewMessage", NewMessage, true)
                && map.serialize("Events", Events, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            CurrentPlayerState = map["CurrentPlayerState"] as HLNetObjectMap;
            return map.deserialize("StateVersion", out StateVersion, true)
                && map.deserialize("NewMessage", out NewMessage, true)
                && map.deserialize("Events", out Events, true);
        }
    }
}
