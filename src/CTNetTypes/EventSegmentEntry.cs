/*
 * A segment of a global event: the share of players and the least score in it.
 */
namespace CTNetTypes
{
    public class EventSegmentEntry : NetObject
    {
        public float Percent;
        public long Score;

        public static EventSegmentEntry fromObject(HLNetObjectMap map)
        {
            return FromObject<EventSegmentEntry>(map);
        }

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("Percent", Percent, true)
                && map.serialize("Score", Score, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("Percent", out Percent, true)
                && map.deserialize("Score", out Score, true);
        }
    }
}
