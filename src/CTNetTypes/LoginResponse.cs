/*
 * The login reply: the session token and player, the A/B and bundle addresses, the saved state's
 * version and last post marker, the server time, cohort, ad units, and the hashes of the live
 * strings and events.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Read from the server's map through fromObject. Its sixteen keys are read in declaration
    /// order.
    /// </summary>
    public class LoginResponse : NetObject
    {
        /// <summary>
        /// A string field with this same name also comes back in KeepAliveResponse,
        /// PostDOBCurrencyResponse and PostMessageResponse.
        /// </summary>
        public string AuthenticationToken;
        public long PlayerId;
        public bool UseClientCompression;
        public string UrlAB;
        public string UrlBundle;
        public int AccountOptionsCount;
        public string FriendCode;
        public string PlayerName;
        /// <summary>
        /// PlayerStateVersion is an int here, while GetPlayerStateResponse.StateVersion is a long,
        /// so the two fields differ in width.
        /// </summary>
        public int PlayerStateVersion;
        public long PlayerStateMarker;
        public long ServerTime;
        public string CohortData;
        /// <summary>
        /// Mopub is a nested MopubAdUnits object, written and read through the same map calls as
        /// the plain fields.
        /// </summary>
        public MopubAdUnits Mopub;
        /// <summary>
        /// LiveStringsHash is a string of the same kind as GetLiveStringsResponse.Hash. PlayerRank
        /// and EventsHash also come with KeepAliveResponse.
        /// </summary>
        public string LiveStringsHash;
        public int PlayerRank;
        public string EventsHash;

        public static LoginResponse fromObject(HLNetObjectMap map)
        {
            return FromObject<LoginResponse>(map);
        }

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("AuthenticationToken", AuthenticationToken, true)
                && map.serialize("PlayerId", PlayerId, true)
                && map.serialize("UseClientCompression", UseClientCompression, true)
                && map.serialize("UrlAB", UrlAB, true)
                && map.serialize("UrlBundle", UrlBundle, true)
                && map.serialize("AccountOptionsCount", AccountOptionsCount, true)
                && map.serialize("FriendCode", FriendCode, true)
                && map.serialize("PlayerName", PlayerName, true)
                && map.serialize("PlayerStateVersion", PlayerStateVersion, true)
                && map.serialize("PlayerStateMarker", PlayerStateMarker, true)
                && map.serialize("ServerTime", ServerTime, true)
                && map.serialize("CohortData", CohortData, true)
                && map.serialize("Mopub", Mopub, true)
                && map.serialize("LiveStringsHash", LiveStringsHash, true)
                && map.serialize("PlayerRank", PlayerRank, true)
                && map.serialize("EventsHash", EventsHash, true);
        }

        /// <summary>
        /// The chain stops at the first key that fails, and every later field keeps its default.
        /// fromObject then returns null, so a half-read login reply never reaches a caller. For
        /// example, if Mopub fails, LiveStringsHash, PlayerRank and EventsHash are not read, and
        /// fromObject returns null for the whole reply.
        /// </summary>
        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("AuthenticationToken", out AuthenticationToken, true)
                && map.deserialize("PlayerId", out PlayerId, true)
                && map.deserialize("UseClientCompression", out UseClientCompression, true)
                && map.deserialize("UrlAB", out UrlAB, true)
                && map.deserialize("UrlBundle", out UrlBundle, true)
                && map.deserialize("AccountOptionsCount", out AccountOptionsCount, true)
                && map.deserialize("FriendCode", out FriendCode, true)
                && map.deserialize("PlayerName", out PlayerName, true)
                && map.deserialize("PlayerStateVersion", out PlayerStateVersion, true)
                && map.deserialize("PlayerStateMarker", out PlayerStateMarker, true)
                && map.deserialize("ServerTime", out ServerTime, true)
                && map.deserialize("CohortData", out CohortData, true)
                && map.deserialize("Mopub", out Mopub, true)
                && map.deserialize("LiveStringsHash", out LiveStringsHash, true)
                && map.deserialize("PlayerRank", out PlayerRank, true)
                && map.deserialize("EventsHash", out EventsHash, true);
        }
    }
}
