/*
 * The reply to a date of birth post.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Its only key is AuthenticationToken, the same string field LoginResponse and
    /// KeepAliveResponse carry. A failed read makes fromObject return null rather than an object
    /// with a null token.
    /// </summary>
    public class PostDOBCurrencyResponse : NetObject
    {
        public string AuthenticationToken;

        public static PostDOBCurrencyResponse fromObject(HLNetObjectMap map)
        {
            return FromObject<PostDOBCurrencyResponse>(map);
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
