/*
 * The server's event definitions and their hash.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Events is an array of EventDef read under one key. EventsHash is a plain string, the same
    /// kind of value LoginResponse and KeepAliveResponse carry under their EventsHash key.
    /// </summary>
    public class EventsFetchResponse : NetObject
    {
        public EventDef[] Events;
        public string EventsHash;

        public static EventsFetchResponse fromObject(HLNetObjectMap map)
        {
            return FromObject<EventsFetchResponse>(map);
        }

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("Events", Events, true)
                && map.serialize("EventsHash", EventsHash, true);
        }

        /// <summary>
        /// If Events fails to read, EventsHash is skipped.
        /// </summary>
        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("Events", out Events, true)
                && map.deserialize("EventsHash", out EventsHash, true);
        }
    }
}
