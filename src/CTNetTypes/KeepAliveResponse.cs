/*
 * The keep-alive reply: the server time, the refreshed token, the events hash and the player's
 * event rank.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Carries four keys. AuthenticationToken, EventsHash and PlayerRank share their names and
    /// types with fields of LoginResponse, and ServerTime is a long like LoginResponse.ServerTime.
    /// </summary>
    public class KeepAliveResponse : NetObject
    {
        public long ServerTime;
        public string AuthenticationToken;
        public string EventsHash;
        public int PlayerRank;

        public static KeepAliveResponse fromObject(HLNetObjectMap map)
        {
            return FromObject<KeepAliveResponse>(map);
        }

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("ServerTime", ServerTime, true)
                && map.serialize("AuthenticationToken", AuthenticationToken, true)
                && map.serialize("EventsHash", EventsHash, true)
                && map.serialize("PlayerRank", PlayerRank, true);
        }

        /// <summary>
        /// Reads ServerTime, AuthenticationToken, EventsHash and PlayerRank in that order and stops
        /// at the first failure. fromObject then returns null, so a caller gets either all four
        /// fields or no object.
        /// </summary>
        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("ServerTime", out ServerTime, true)
                && map.deserialize("AuthenticationToken", out AuthenticationToken, true)
                && map.deserialize("EventsHash", out EventsHash, true)
                && map.deserialize("PlayerRank", out PlayerRank, true);
        }
    }
}
