/*
 * Engine stand-in: shaders are missing art; the global shader values set by the scripts are kept
 * by property id so they can be read back.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        private static readonly Dictionary<int, Vector4> s_globals = new Dictionary<int, Vector4>();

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
            s_globals[nameID] = new Vector4(value, value, value, value);
        }

        public static float GetGlobalFloat(int nameID)
        {
            return GetGlobalVector(nameID).x;
        }

        public static void SetGlobalColor(string name, Color value)
        {
            SetGlobalColor(PropertyToID(name), value);
        }

        public static void SetGlobalColor(int nameID, Color value)
        {
            s_globals[nameID] = new Vector4(value.r, value.g, value.b, value.a);
        }

        public static Color GetGlobalColor(int nameID)
        {
            Vector4 v = GetGlobalVector(nameID);
            return new Color(v.x, v.y, v.z, v.w);
        }

        public static void SetGlobalVector(string name, Vector4 value)
        {
            SetGlobalVector(PropertyToID(name), value);
        }

        public static void SetGlobalVector(int nameID, Vector4 value)
        {
            s_globals[nameID] = value;
        }

        public static Vector4 GetGlobalVector(int nameID)
        {
            Vector4 value;
            return s_globals.TryGetValue(nameID, out value) ? value : new Vector4(0.0f, 0.0f, 0.0f, 0.0f);
        }
    }
}
