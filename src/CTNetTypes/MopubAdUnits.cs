/*
 * The ad unit ids the server hands out at login for phones and tablets.
 */
namespace CTNetTypes
{
    public class MopubAdUnits : NetObject
    {
        public string Phone;
        public string Tablet;

        public static MopubAdUnits fromObject(HLNetObjectMap map)
        {
            return FromObject<MopubAdUnits>(map);
        }

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("Phone", Phone, true)
                && map.serialize("Tablet", Tablet, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("Phone", out Phone, true)
                && map.deserialize("Tablet", out Tablet, true);
        }
    }
}
