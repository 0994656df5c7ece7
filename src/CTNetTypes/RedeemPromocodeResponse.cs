/*
 * The product and quantity a promo code gives.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Reads the promo-code reply in a fixed order: the token, then ProductId, then Quantity. The
    /// steps are joined with &amp;&amp;, so a failure at any entry ends the read. fromObject then
    /// returns null rather than a reply with some fields filled. The caller gets either all three
    /// values or none of them.
    /// </summary>
    public class RedeemPromocodeResponse : NetObject
    {
        public string AuthenticationToken;
        public string ProductId;
        public int Quantity;

        public static RedeemPromocodeResponse fromObject(HLNetObjectMap map)
        {
            return FromObject<RedeemPromocodeResponse>(map);
        }

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("AuthenticationToken", AuthenticationToken, true)
                && map.serialize("ProductId", ProductId, true)
                && map.serialize("Quantity", Quantity, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("AuthenticationToken", out AuthenticationToken, true)
                && map.deserialize("ProductId", out ProductId, true)
                && map.deserialize("Quantity", out Quantity, true);
        }
    }
}
