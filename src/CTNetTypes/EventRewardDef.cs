/*
 * An event reward: the threshold (progress or rank) and the products it gives.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Threshold is a bare int, and nothing here says whether it holds progress or a rank.
    /// </summary>
    public class EventRewardDef : NetObject
    {
        public int Threshold;
        public EventRewardEntry[] RewardList;

        public static EventRewardDef fromObject(HLNetObjectMap map)
        {
            return FromObject<EventRewardDef>(map);
        }

        public override bool serialize(HLNetObjectMap map)
        {
            // RewardList is an array of EventRewardEntry objects written under one key. The array
            // is passed to the map as it stands, even when it is null.
            return map.serialize("Threshold", Threshold, true)
                && map.serialize("RewardList", RewardList, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("Threshold", out Threshold, true)
                && map.deserialize("RewardList", out RewardList, true);
        }
    }
}
