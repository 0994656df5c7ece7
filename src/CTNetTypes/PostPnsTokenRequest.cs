/*
 * Registers the device's push token.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Carries the push-token registration as six entries: AppId, DeviceId, DeviceToken, Os as an
    /// int, OsVersion and Language. Both serialize and deserialize handle them in that order,
    /// joined with &amp;&amp;, so they stop at the first entry that fails and return false. When
    /// serialize fails, NetObject.toObject returns null instead of a half-filled map. Each JSON key
    /// must match its field's name exactly.
    /// </summary>
    public class PostPnsTokenRequest : NetObject
    {
        public string AppId;
        public string DeviceId;
        public string DeviceToken;
        public int Os;
        public string OsVersion;
        public string Language;

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("AppId", AppId, true)
                && map.serialize("DeviceId", DeviceId, true)
                && map.serialize("DeviceToken", DeviceToken, true)
                && map.serialize("Os", Os, true)
                && map.serialize("OsVersion", OsVersion, true)
                && map.serialize("Language", Language, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("AppId", out AppId, true)
                && map.deserialize("DeviceId", out DeviceId, true)
                && map.deserialize("DeviceToken", out DeviceToken, true)
                && map.deserialize("Os", out Os, true)
                && map.deserialize("OsVersion", out OsVersion, true)
                && map.deserialize("Language", out Language, true);
        }
    }
}
