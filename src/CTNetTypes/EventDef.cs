/*
 * One timed event as the server defines it: kind, scoring, text, cost, times (Unix seconds),
 * state, rewards, banner and extra parameters.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Times are longs so they hold Unix seconds; the event's length is EndTimeUTC minus
    /// StartTimeUTC, so a start of 1000 and an end of 87400 give 86400 seconds, one day.
    /// ProgressRewards and Rewards are both EventRewardDef arrays, kept apart under their own keys,
    /// and Params holds the extra name-value pairs as EventParamPair objects.
    /// </summary>
    public class EventDef : NetObject
    {
        public int EventId;
        public int Type;
        public int State;
        public string ScoringStat;
        public string RequiredCharacter;
        public string SpecialLineUp;
        public string Title;
        public string Info;
        public int Cost;
        public int DisplaySlot;
        public int RequiredXP;
        public long StartTimeUTC;
        public long EndTimeUTC;
        public EventRewardDef[] ProgressRewards;
        public EventRewardDef[] Rewards;
        public string BannerImage;
        public EventParamPair[] Params;

        /// <summary>
        /// Builds an EventDef from one element of a reply map through NetObject.FromObject; a null
        /// here means the map could not be read as an event.
        /// </summary>
        public static EventDef fromObject(HLNetObjectMap map)
        {
            return FromObject<EventDef>(map);
        }

        public override bool serialize(HLNetObjectMap map)
        {
            // All seventeen fields are written in declaration order under keys equal to their
            // names, each with true as the last argument. The first one that fails ends the chain
            // and returns false, so the later keys are never written into the map.
            return map.serialize("EventId", EventId, true)
                && map.serialize("Type", Type, true)
                && map.serialize("State", State, true)
                && map.serialize("ScoringStat", ScoringStat, true)
                && map.serialize("RequiredCharacter", RequiredCharacter, true)
                && map.serialize("SpecialLineUp", SpecialLineUp, true)
                && map.serialize("Title", Title, true)
                && map.serialize("Info", Info, true)
                && map.serialize("Cost", Cost, true)
                && map.serialize("DisplaySlot", DisplaySlot, true)
                && map.serialize("RequiredXP", RequiredXP, true)
                && map.serialize("StartTimeUTC", StartTimeUTC, true)
                && map.serialize("EndTimeUTC", EndTimeUTC, true)
                && map.serialize("ProgressRewards", ProgressRewards, true)
                && map.serialize("Rewards", Rewards, true)
                && map.serialize("BannerImage", BannerImage, true)
                && map.serialize("Params", Params, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            // Reads the same seventeen keys in the same order. A failure on one field, for example
            // Cost, stops the chain, so DisplaySlot, RequiredXP, both times, both reward arrays,
            // BannerImage and Params keep their previous or default values and the result is
            // false.
            return map.deserialize("EventId", out EventId, true)
                && map.deserialize("Type", out Type, true)
                && map.deserialize("State", out State, true)
                && map.deserialize("ScoringStat", out ScoringStat, true)
                && map.deserialize("RequiredCharacter", out RequiredCharacter, true)
                && map.deserialize("SpecialLineUp", out SpecialLineUp, true)
                && map.deserialize("Title", out Title, true)
                && map.deserialize("Info", out Info, true)
                && map.deserialize("Cost", out Cost, true)
                && map.deserialize("DisplaySlot", out DisplaySlot, true)
                && map.deserialize("RequiredXP", out RequiredXP, true)
                && map.deserialize("StartTimeUTC", out StartTimeUTC, true)
                && map.deserialize("EndTimeUTC", out EndTimeUTC, true)
                && map.deserialize("ProgressRewards", out ProgressRewards, true)
                && map.deserialize("Rewards", out Rewards, true)
                && map.deserialize("BannerImage", out BannerImage, true)
                && map.deserialize("Params", out Params, true);
        }
    }
}
