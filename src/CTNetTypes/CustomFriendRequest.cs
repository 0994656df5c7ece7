/*
 * Adds a friend by friend code (Action 1) or removes one by player id (Action 2).
 */
namespace CTNetTypes
{
    /// <summary>
    /// All three fields are always written whatever Action is: an add also sends FriendId (0 unless
    /// set), and a remove sends FriendCode (null unless set).
    /// </summary>
    public class CustomFriendRequest : NetObject
    {
        public string FriendCode;
        public long FriendId;
        public int Action;

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("FriendCode", FriendCode, true)
                && map.serialize("FriendId", FriendId, true)
                && map.serialize("Action", Action, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("FriendCode", out FriendCode, true)
                && map.deserialize("FriendId", out FriendId, true)
                && map.deserialize("Action", out Action, true);
        }
    }
}
