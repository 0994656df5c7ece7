/*
 * The base of the game-server requests and replies: a request turns itself into the map that is
 * sent as JSON (toObject), a reply is read back from the map received (fromObject, through
 * FromObject). Fields are named as their JSON entries.
 */
namespace CTNetTypes
{
    public abstract class NetObject : HLNetSerializableObject
    {
        public abstract bool serialize(HLNetObjectMap map);
        public abstract bool deserialize(HLNetObjectMap map);

        public HLNetObjectMap toObject()
        {
            var map = new HLNetObjectMap();
            return serialize(map) ? map : null;
        }

        protected static T FromObject<T>(HLNetObjectMap map) where T : NetObject, new()
        {
            var value = new T();
            return value.deserialize(map) ? value : null;
        }
    }
}
