/*
 * A store purchase attached to a player-state transaction.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Carried in PlayerStateDataTransaction.IapData, with both the store's product id and its
    /// transaction id as strings. A failed ProductId write skips TransactionId.
    /// </summary>
    public class IAPTransactionInfo : NetObject
    {
        public string ProductId;
        public string TransactionId;

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("ProductId", ProductId, true)
                && map.serialize("TransactionId", TransactionId, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("ProductId", out ProductId, true)
                && map.deserialize("TransactionId", out TransactionId, true);
        }
    }
}
