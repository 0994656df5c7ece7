/*
 * Engine stand-in: a data asset. CreateInstance gives it the serializer's defaults and sends
 * Awake and OnEnable; an asset loaded from a file gets its fields before those messages.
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
            return CreateInstance(type, null);
        }

        /// <summary>Creates an instance whose serialized fields are filled (as from an asset file) before Awake and OnEnable.</summary>
        internal static ScriptableObject CreateInstance(Type type, Action<ScriptableObject> fill)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.ApplyDefaults(instance);
            if (fill != null)
            {
                fill(instance);
            }
            Messages.Send(instance, "Awake", null);
            Messages.Send(instance, "OnEnable", null);
            return instance;
        }
    }
}
