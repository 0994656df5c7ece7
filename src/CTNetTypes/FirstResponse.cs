/*
 * The reply to the first login step: the handshake number the client answers in its LoginRequest.
 */
namespace CTNetTypes
{
    public class FirstResponse : NetObject
    {
        public long Hshake;

        public static FirstResponse fromObject(HLNetObjectMap map)
        {
            return FromObject<FirstResponse>(map);
        }

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("Hshake", Hshake, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("Hshake", out Hshake, true);
        }
    }
}
