/*
 * Engine stand-in: shaders are missing art; the global shader values set by the scripts are not
 * kept, as nothing reads them.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            int id;
            if (!s_ids.TryGetValue(name, out id))
            {
                id = s_ids.Count + 1;
                s_ids[name] = id;
            }
            return id;
        }

        public static void SetGlobalFloat(string name, float value)
        {
            SetGlobalFloat(PropertyToID(name), value);
        }

        public static void SetGlobalFloat(int nameID, float value)
        {
        }

        public static void SetGlobalColor(string name, Color value)
        {
            SetGlobalColor(PropertyToID(name), value);
        }

        public static void SetGlobalColor(int nameID, Color value)
        {
        }
    }
}
