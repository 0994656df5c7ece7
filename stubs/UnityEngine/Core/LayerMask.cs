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

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(s_names, layerName);
        }
    }
}
