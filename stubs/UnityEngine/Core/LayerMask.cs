/*
 * Engine stand-in: layer numbers by name. The table is the engine's built-in layers, then the
 * game's own layer names from 8 on, in the order the game lists them.
 */
namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] s_names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Track", "Debug UI", "Menu UI", "Player", "Background UI", "Particles UI", "Dialog UI", "Boot", "Character"
        };

        private int m_mask;

        public int value
        {
            get { return m_mask; }
            set { m_mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask = new LayerMask();
            mask.m_mask = intVal;
            return mask;
        }

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(s_names, layerName);
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < s_names.Length ? s_names[layer] : "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
