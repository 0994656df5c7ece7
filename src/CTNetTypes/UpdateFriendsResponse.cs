/*
 * The friends who play.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Reads the list of friends who play from a single "ActiveFriends" entry. fromObject returns
    /// null when that entry fails to deserialize, so a null result means the reply could not be
    /// read.
    /// </summary>
    public class UpdateFriendsResponse : NetObject
    {
        public ActiveFriend[] ActiveFriends;

        public static UpdateFriendsResponse fromObject(HLNetObjectMap map)
        {
            return FromObject<UpdateFriendsResponse>(map);
        }

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("ActiveFriends", ActiveFriends, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("ActiveFriends", out ActiveFriends, true);
        }
    }
}
