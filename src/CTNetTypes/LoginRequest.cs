/*
 * The login command's request: the device and social ids now and at the last login, the handshake
 * answer, the client's protocol version, build and platform.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Has no fromObject. It is turned into a map with toObject, and each of its seventeen fields
    /// goes under a key of the same name.
    /// </summary>
    public class LoginRequest : NetObject
    {
        public int Version;
        /// <summary>
        /// Hshake is a long, the same type as FirstResponse.Hshake, the number this field answers.
        /// </summary>
        public long Hshake;
        /// <summary>
        /// OldPlayerId is a long, the same type as LoginResponse.PlayerId.
        /// </summary>
        public long OldPlayerId;
        /// <summary>
        /// SessionsSince is also sent by KeepAliveRequest under the same key.
        /// </summary>
        public int SessionsSince;
        public string DeviceId;
        /// <summary>
        /// DeviceIdBackup travels under its own key beside DeviceId. The two are separate strings,
        /// and no link between them is enforced here.
        /// </summary>
        public string DeviceIdBackup;
        public string FacebookId;
        public string GamecenterId;
        /// <summary>
        /// The three Old ids match DeviceId, FacebookId and GamecenterId one for one and hold the
        /// previous login's values.
        /// </summary>
        public string OldDeviceId;
        public string OldFacebookId;
        public string OldGamecenterId;
        public string Platform;
        public string Locale;
        public string DeviceOS;
        public string ClientVersion;
        public string ClientBuild;
        public string ClientCode;

        /// <summary>
        /// The writes run in declaration order and stop at the first one that returns false, so
        /// later keys are never added. toObject then returns null instead of a partly filled map.
        /// </summary>
        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("Version", Version, true)
                && map.serialize("Hshake", Hshake, true)
                && map.serialize("OldPlayerId", OldPlayerId, true)
                && map.serialize("SessionsSince", SessionsSince, true)
                && map.serialize("DeviceId", DeviceId, true)
                && map.serialize("DeviceIdBackup", DeviceIdBackup, true)
                && map.serialize("FacebookId", FacebookId, true)
                && map.serialize("GamecenterId", GamecenterId, true)
                && map.serialize("OldDeviceId", OldDeviceId, true)
                && map.serialize("OldFacebookId", OldFacebookId, true)
                && map.serialize("OldGamecenterId", OldGamecenterId, true)
                && map.serialize("Platform", Platform, true)
                && map.serialize("Locale", Locale, true)
                && map.serialize("DeviceOS", DeviceOS, true)
                && map.serialize("ClientVersion", ClientVersion, true)
                && map.serialize("ClientBuild", ClientBuild, true)
                && map.serialize("ClientCode", ClientCode, true);
        }

        /// <summary>
        /// Reading stops at the first missing or failing key, and every later field keeps its
        /// default, 0 or null.
        /// </summary>
        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("Version", out Version, true)
                && map.deserialize("Hshake", out Hshake, true)
                && map.deserialize("OldPlayerId", out OldPlayerId, true)
                && map.deserialize("SessionsSince", out SessionsSince, true)
                && map.deserialize("DeviceId", out DeviceId, true)
                && map.deserialize("DeviceIdBackup", out DeviceIdBackup, true)
                && map.deserialize("FacebookId", out FacebookId, true)
                && map.deserialize("GamecenterId", out GamecenterId, true)
                && map.deserialize("OldDeviceId", out OldDeviceId, true)
                && map.deserialize("OldFacebookId", out OldFacebookId, true)
                && map.deserialize("OldGamecenterId", out OldGamecenterId, true)
                && map.deserialize("Platform", out Platform, true)
                && map.deserialize("Locale", out Locale, true)
                && map.deserialize("DeviceOS", out DeviceOS, true)
                && map.deserialize("ClientVersion", out ClientVersion, true)
                && map.deserialize("ClientBuild", out ClientBuild, true)
                && map.deserialize("ClientCode", out ClientCode, true);
        }
    }
}
