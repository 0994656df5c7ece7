/*
 * Asks for the data of some events.
 */
namespace CTNetTypes
{
    public class EventDataRequest : NetObject
    {
        /// <summary>
        /// The event ids go as an int array under the key "Events"; CTNetEventData.send posts this
        /// object as the body of EventData.hl.
        /// </summary>
        public int[] Events;

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("Events", Events, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("Events", out Events, true);
        }
    }
}
