/*
 * The server's text overrides: their hash and the string ids with their texts.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Ids and Texts are two separate string arrays, each under its own key. Nothing here checks
    /// that their lengths match, so pairing them by index is left to the caller.
    /// </summary>
    public class GetLiveStringsResponse : NetObject
    {
        public string Hash;
        public string[] Ids;
        public string[] Texts;

        public static GetLiveStringsResponse fromObject(HLNetObjectMap map)
        {
            return FromObject<GetLiveStringsResponse>(map);
        }

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("Hash", Hash, true)
                && map.serialize("Ids", Ids, true)
                && map.serialize("Texts", Texts, true);
        }

        /// <summary>
        /// Hash is read first. If that read fails, neither array is read and fromObject returns
        /// null.
        /// </summary>
        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("Hash", out Hash, true)
                && map.deserialize("Ids", out Ids, true)
                && map.deserialize("Texts", out Texts, true);
        }
    }
}
