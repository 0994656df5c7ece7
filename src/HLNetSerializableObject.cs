/*
 * A request, reply or part of one that writes itself into an HLNetObjectMap and reads itself back.
 */
public interface HLNetSerializableObject
{
    bool serialize(HLNetObjectMap map);
    bool deserialize(HLNetObjectMap map);
}
