/*
 * The classes of device the game tells apart, and the class of the device it runs on, found from
 * the memory the device has (this is an Android build).
 */
using UnityEngine;

namespace SonicDash
{
    public static class SupportedDevices
    {
        public enum Type
        {
            AndroidUltraLo,
            AndroidLo,
            AndroidHi,
            iPhone4,
            iPhone5,
            iPad,
        }

        public static Type getCurrentDeviceType()
        {
            int megaBytes = SystemInfo.systemMemorySize;
            return megaBytes < 1024 ? Type.AndroidUltraLo : megaBytes < 2048 ? Type.AndroidLo : Type.AndroidHi;
        }
    }
}
