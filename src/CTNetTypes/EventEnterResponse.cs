/*
 * The reply to entering an event: whether it worked and, if so, the event's data.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Read from the server's map through fromObject, which returns null when deserialize fails.
    /// </summary>
    public class EventEnterResponse : NetObject
    {
        public CTNet.EventEnterResult EnterStatus;
        public EventData EventData;

        public static EventEnterResponse fromObject(HLNetObjectMap map)
        {
            return FromObject<EventEnterResponse>(map);
        }

        public override bool serialize(HLNetObjectMap map)
        {
            // EnterStatus is sent as its int value, the form deserialize reads back.
            return map.serialize("EnterStatus", (int)EnterStatus, true)
                && map.serialize("EventData", EventData, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            // The status goes into a local int because an out argument can't be the enum field.
            // The cast below runs even when reading fails, and casting an int to an enum never
            // throws.
            int enterStatus;
            bool read = map.deserialize("EnterStatus", out enterStatus, true)
                && map.deserialize("EventData", out EventData, true);
            EnterStatus = (CTNet.EventEnterResult)enterStatus;
            return read;
        }
    }
}
