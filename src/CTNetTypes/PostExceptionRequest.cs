/*
 * An exception report: the text of the exception log.
 */
namespace CTNetTypes
{
    public class PostExceptionRequest : NetObject
    {
        public string ExceptionLog;

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("ExceptionLog", ExceptionLog, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("ExceptionLog", out ExceptionLog, true);
        }
    }
}
