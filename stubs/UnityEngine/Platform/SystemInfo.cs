/*
 * Engine stand-in: facts about the device. The device id is made from the data folder, so it is
 * the same on every run that uses the same folder. The memory (in megabytes) is a setting the host
 * makes; by default a device with 4 GB.
 */
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(System.IO.Path.GetFullPath(Application.persistentDataPath)));
                return System.Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        public static string operatingSystem
        {
            get { return "Android OS 8.0.0 / API-26"; }
        }

        public static int systemMemorySize { get; set; } = 4096;

        public static bool supportsGyroscope
        {
            get { return true; }
        }
    }
}
