/*
 * One product of an event reward and its quantity.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Found in EventRewardDef.RewardList. ProductId is a string key, and Quantity is an int count
    /// for that product.
    /// </summary>
    public class EventRewardEntry : NetObject
    {
        public string ProductId;
        public int Quantity;

        public static EventRewardEntry fromObject(HLNetObjectMap map)
        {
            return FromObject<EventRewardEntry>(map);
        }

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("ProductId", ProductId, true)
                && map.serialize("Quantity", Quantity, true);
        }

        /// <summary>
        /// Reads ProductId first. If that fails, Quantity stays 0 and fromObject returns null.
        /// </summary>
        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("ProductId", out ProductId, true)
                && map.deserialize("Quantity", out Quantity, true);
        }
    }
}
