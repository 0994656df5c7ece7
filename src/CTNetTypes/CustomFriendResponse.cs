/*
 * The result of a friend-code request (1 added, 2 not found, 3 friend limit reached, 4 already a
 * friend) and the friends who play.
 */
namespace CTNetTypes
{
    public class CustomFriendResponse : NetObject
    {
        public int Result;
        public ActiveFriend[] ActiveFriends;

        public static CustomFriendResponse fromObject(HLNetObjectMap map)
        {
            return FromObject<CustomFriendResponse>(map);
        }

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("Result", Result, true)
                && map.serialize("ActiveFriends", ActiveFriends, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("Result", out Result, true)
                && map.deserialize("ActiveFriends", out ActiveFriends, true);
        }
    }
}
