/*
 * The classes of device the game tells apart, and the class of the device it runs on, found once
 * from the memory the device has (this is an Android build).
 */
using System;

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

        private const long MegaByte = 1024L * 1024L;

        private static Type? s_currentDeviceType;

        public static Type getCurrentDeviceType()
        {
            if (!s_currentDeviceType.HasValue)
            {
                long memory = GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
                s_currentDeviceType = memory < 1024L * MegaByte ? Type.AndroidUltraLo : memory < 2048L * MegaByte ? Type.AndroidLo : Type.AndroidHi;
            }
            return s_currentDeviceType.Value;
        }
    }
}
