/*
 * A new player name to check and take.
 */
namespace CTNetTypes
{
    public class CheckNameRequest : NetObject
    {
        public string Name;

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("Name", Name, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("Name", out Name, true);
        }
    }
}
