/*
 * One social friend: the network (0 Facebook, 1 Game Center) and the id there.
 */
namespace CTNetTypes
{
    public class FriendEntry : NetObject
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
