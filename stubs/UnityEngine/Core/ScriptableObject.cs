/*
 * Engine stand-in: a data asset. CreateInstance gives it the serializer's defaults and sends
 * Awake and OnEnable.
 */
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.ApplyDefaults(instance);
            Messages.Send(instance, "Awake", null);
            Messages.Send(instance, "OnEnable", null);
            return instance;
        }
    }
}
