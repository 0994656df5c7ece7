/*
 * The player's friends on the social networks, sent to learn which of them play.
 */
namespace CTNetTypes
{
    public class UpdateFriendsRequest : NetObject
    {
        public FriendEntry[] SocialFriends;

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("SocialFriends", SocialFriends, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("SocialFriends", out SocialFriends, true);
        }
    }
}
