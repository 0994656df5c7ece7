/*
 * The reply to a tracked post (invite or exception).
 */
namespace CTNetTypes
{
    /// <summary>
    /// Reads the reply to an invite or exception post, which holds a single "AuthenticationToken"
    /// entry. The same type serves both posts. fromObject goes through FromObject and yields null
    /// if the entry fails to deserialize.
    /// </summary>
    public class PostTrackResponse : NetObject
    {
        public string AuthenticationToken;

        public static PostTrackResponse fromObject(HLNetObjectMap map)
        {
            return FromObject<PostTrackResponse>(map);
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
