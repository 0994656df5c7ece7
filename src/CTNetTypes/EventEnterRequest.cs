/*
 * Enters the player into an event.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Sent under the single key EventId. serialize passes on what the map's write returns, so a
    /// false there makes toObject return null.
    /// </summary>
    public class EventEnterRequest : NetObject
    {
        public int EventId;

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("EventId", EventId, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("EventId", out EventId, true);
        }
    }
}
