/*
 * Posts queued player-state transactions on top of the state version they were made from, with a
 * marker that names this post and the last inbox message fetched.
 */
namespace CTNetTypes
{
    public class PostPlayerStateRequest : NetObject
    {
        public long RequestMarker;
        public long LastFetchedMessageId;
        public PlayerStateDataTransaction[] TransactionList;
        public int BaseStateVersion;

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("RequestMarker", RequestMarker, true)
                && map.serialize("LastFetchedMessageId", LastFetchedMessageId, true)
                && map.serialize("TransactionList", TransactionList, true)
                && map.serialize("BaseStateVersion", BaseStateVersion, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("RequestMarker", out RequestMarker, true)
                && map.deserialize("LastFetchedMessageId", out LastFetchedMessageId, true)
                && map.deserialize("TransactionList", out TransactionList, true)
                && map.deserialize("BaseStateVersion", out BaseStateVersion, true);
        }
    }
}
