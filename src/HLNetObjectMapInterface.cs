/*
 * The typed entry writers and readers of HLNetObjectMap for nested serializable objects.
 */
public interface HLNetObjectMapInterface
{
    bool serialize<T>(string name, T value, bool optional) where T : HLNetSerializableObject;
    bool deserialize<T>(string name, out T value, bool optional) where T : HLNetSerializableObject, new();
}
