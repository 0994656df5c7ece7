/*
 * The reply to a notification post.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Reads the notification post's reply from the received map. The reply holds a single
    /// "AuthenticationToken" entry. fromObject goes through FromObject, so it yields null when that
    /// entry fails to deserialize, and a caller must check for null before reading the token.
    /// </summary>
    public class PostNotificationResponse : NetObject
    {
        public string AuthenticationToken;

        public static PostNotificationResponse fromObject(HLNetObjectMap map)
        {
            return FromObject<PostNotificationResponse>(map);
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
