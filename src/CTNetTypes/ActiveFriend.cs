/*
 * A friend who plays: the player id and the social ids.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Each field is written and read under its own name, with true as the last argument. The
    /// &amp;&amp; chain stops at the first field that fails, so later fields keep their previous or
    /// default values and the call returns false.
    /// </summary>
    public class ActiveFriend : NetObject
    {
        public long PlayerId;
        public string FacebookId;
        public string GamecenterId;

        public static ActiveFriend fromObject(HLNetObjectMap map)
        {
            return FromObject<ActiveFriend>(map);
        }

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("PlayerId", PlayerId, true)
                && map.serialize("FacebookId", FacebookId, true)
                && map.serialize("GamecenterId", GamecenterId, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("PlayerId", out PlayerId, true)
                && map.deserialize("FacebookId", out FacebookId, true)
                && map.deserialize("GamecenterId", out GamecenterId, true);
        }
    }
}
