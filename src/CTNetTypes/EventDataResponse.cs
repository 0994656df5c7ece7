/*
 * The data of the events asked for.
 */
namespace CTNetTypes
{
    public class EventDataResponse : NetObject
    {
        /// <summary>
        /// One EventData for each element of the reply's "EventDatas" array, each read by
        /// EventData's own deserialize.
        /// </summary>
        public EventData[] EventDatas;

        /// <summary>
        /// This is the parse function that CTNetEventData.send hands to CTNet.Send.
        /// </summary>
        public static EventDataResponse fromObject(HLNetObjectMap map)
        {
            return FromObject<EventDataResponse>(map);
        }

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("EventDatas", EventDatas, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("EventDatas", out EventDatas, true);
        }
    }
}
