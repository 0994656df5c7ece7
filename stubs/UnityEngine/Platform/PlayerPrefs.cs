/*
 * Engine stand-in: small saved settings, kept in a file under Application.persistentDataPath.
 * Save writes the file, as does quitting; a new data folder starts from that folder's file.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store s_store;
        private static string s_path;

        private static Store Current
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_store == null || path != s_path)
                {
                    s_path = path;
                    // The file is read once per data folder; if persistentDataPath changes, that
                    // folder's file replaces the values in memory, and values set before the
                    // switch without a Save are not carried over.
                    s_store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                }
                return s_store;
            }
        }

        public static void DeleteKey(string key)
        {
            Current.Ints.Remove(key);
            Current.Floats.Remove(key);
            Current.Strings.Remove(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return Current.Ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            Current.Ints[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Current.Strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            Current.Strings[key] = value;
        }

        internal static void SaveIfUsed()
        {
            if (s_store != null)
            {
                Save();
            }
        }

        public static void Save()
        {
            Store store = Current;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(s_path, JsonSerializer.Serialize(store));
        }
    }
}
