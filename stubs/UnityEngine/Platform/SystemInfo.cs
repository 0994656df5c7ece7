/*
 * Engine stand-in: facts about the device. The device id is made from the data folder, so it is
 * the same on every run that uses the same folder.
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

        public static bool supportsGyroscope
        {
            get { return true; }
        }
    }
}
