/*
 * Engine stand-in: the engine's JSON utility. FromJsonOverwrite fills an object's serialized
 * fields from JSON by field name (see JsonFields).
 */
namespace UnityEngine
{
    public static class JsonUtility
    {
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonFields.Overwrite(json, objectToOverwrite);
        }
    }
}
