/*
 * The reply to a message post.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Holds one key, AuthenticationToken, and has the same shape as PostDOBCurrencyResponse.
    /// fromObject returns null when that key can't be read, so callers get either the token field
    /// or no object.
    /// </summary>
    public class PostMessageResponse : NetObject
    {
        public string AuthenticationToken;

        public static PostMessageResponse fromObject(HLNetObjectMap map)
        {
            return FromObject<PostMessageResponse>(map);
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
