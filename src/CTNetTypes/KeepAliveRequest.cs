/*
 * The keep-alive request: sessions since the last login and whether to check for event rewards.
 */
namespace CTNetTypes
{
    public class KeepAliveRequest : NetObject
    {
        public int SessionsSince;
        public bool CheckForEventRewards;

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("SessionsSince", SessionsSince, true)
                && map.serialize("CheckForEventRewards", CheckForEventRewards, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("SessionsSince", out SessionsSince, true)
                && map.deserialize("CheckForEventRewards", out CheckForEventRewards, true);
        }
    }
}
