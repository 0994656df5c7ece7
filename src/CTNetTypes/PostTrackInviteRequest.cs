/*
 * Records an invite sent to a social friend (Type as in FriendEntry).
 */
namespace CTNetTypes
{
    public class PostTrackInviteRequest : NetObject
    {
        public int Type;
        public string FriendId;

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("Type", Type, true)
                && map.serialize("FriendId", FriendId, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("Type", out Type, true)
                && map.deserialize("FriendId", out FriendId, true);
        }
    }
}
