/*
 * Engine stand-in: facts about the running program. The host sets the data folder.
 */
namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string persistentDataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-data");
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback callback = logMessageReceived;
            if (callback != null)
            {
                callback(condition, stackTrace, type);
            }
        }

        /// <summary>
        /// Unity hands the URL to the system to open; this stub only writes it to the log.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }
    }
}
