/*
 * The result of a name change: 0 taken, otherwise refused.
 */
namespace CTNetTypes
{
    public class CheckNameResponse : NetObject
    {
        public int Result;

        /// <summary>
        /// Built through NetObject.FromObject from the reply map; when this returns null,
        /// CTNet.Send reports FailedResponseParsingResult instead of the server's status.
        /// </summary>
        public static CheckNameResponse fromObject(HLNetObjectMap map)
        {
            return FromObject<CheckNameResponse>(map);
        }

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("Result", Result, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("Result", out Result, true);
        }
    }
}
