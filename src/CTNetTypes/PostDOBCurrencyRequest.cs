/*
 * The player's date of birth and store currency.
 */
namespace CTNetTypes
{
    /// <summary>
    /// Both values are strings. DateOfBirth is sent in whatever text form the caller set, since
    /// nothing here formats or checks it. A failed DateOfBirth write skips Currency.
    /// </summary>
    public class PostDOBCurrencyRequest : NetObject
    {
        public string DateOfBirth;
        public string Currency;

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("DateOfBirth", DateOfBirth, true)
                && map.serialize("Currency", Currency, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("DateOfBirth", out DateOfBirth, true)
                && map.deserialize("Currency", out Currency, true);
        }
    }
}
