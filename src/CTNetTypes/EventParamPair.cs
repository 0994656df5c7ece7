/*
 * A named extra parameter of an event.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Key and Value both travel as strings. A failed Key read skips Value, and fromObject then
    /// returns null.
    /// </summary>
    public class EventParamPair : NetObject
    {
        public string Key;
        public string Value;

        public static EventParamPair fromObject(HLNetObjectMap map)
        {
            return FromObject<EventParamPair>(map);
        }

        /// <summary>
        /// Writes Key before Value; a false from the first write skips the second.
        /// </summary>
        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("Key", Key, true)
                && map.serialize("Value", Value, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("Key", out Key, true)
                && map.deserialize("Value", out Value, true);
        }
    }
}
