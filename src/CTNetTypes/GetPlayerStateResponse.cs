/*
 * The player's saved state on the server and its version.
 */
namespace CTNetTypes
{
    /// <summary>
    /// The state is kept as an untyped HLNetObjectMap, not a NetObject. So it is moved through the
    /// map's indexer instead of serialize.
    /// </summary>
    public class GetPlayerStateResponse : NetObject
    {
        public HLNetObjectMap CurrentPlayerState;
        public long StateVersion;

        public static GetPlayerStateResponse fromObject(HLNetObjectMap map)
        {
            return FromObject<GetPlayerStateResponse>(map);
        }

        public override bool serialize(HLNetObjectMap map)
        {
            map["CurrentPlayerState"] = CurrentPlayerState;
            return map.serialize("StateVersion", StateVersion, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            // The as cast gives null if the entry is not an HLNetObjectMap. This assignment
            // happens before the StateVersion read and whatever that read returns.
            CurrentPlayerState = map["CurrentPlayerState"] as HLNetObjectMap;
            return map.deserialize("StateVersion", out StateVersion, true);
        }
    }
}
