/*
 * The reply to a push token post.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Reads the push-token post's reply from the received map. The reply holds a single
    /// "AuthenticationToken" entry. fromObject returns null when that entry fails to deserialize,
    /// so a caller checks the result before using the token.
    /// </summary>
    public class PostPnsTokenResponse : NetObject
    {
        public string AuthenticationToken;

        public static PostPnsTokenResponse fromObject(HLNetObjectMap map)
        {
            return FromObject<PostPnsTokenResponse>(map);
        }

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("AuthenticationToken", AuthenticationToken, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("AuthenticationToken", out AuthenticationToken, true);
        }
    }
}
