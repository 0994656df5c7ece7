/*
 * A team packed into two numbers, as leaderboards show it.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Nested under the Snapshot key in EventLeaderboardEntry, EventScoreReport and HiScoreReport.
    /// Its two longs are sent as they are, with no packing or unpacking done here.
    /// </summary>
    public class PlayerSnapshot : NetObject
    {
        public long PlayerData1;
        public long PlayerData2;

        public static PlayerSnapshot fromObject(HLNetObjectMap map)
        {
            return FromObject<PlayerSnapshot>(map);
        }

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("PlayerData1", PlayerData1, true)
                && map.serialize("PlayerData2", PlayerData2, true);
        }

        /// <summary>
        /// If PlayerData1 fails, PlayerData2 stays 0.
        /// </summary>
        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("PlayerData1", out PlayerData1, true)
                && map.deserialize("PlayerData2", out PlayerData2, true);
        }
    }
}
