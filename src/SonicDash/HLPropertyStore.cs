/*
 * The device's store of game data kept beside the player state (server session, cached events,
 * leaderboards, pending telemetry): a file under Application.persistentDataPath written from the
 * "OnPropertyStoreSave" listeners and read back to the "OnPropertyStoreLoad" listeners.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class HLPropertyStore
{
    private const string FileName = "Properties.json";

    private static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, FileName); }
    }

    public static void Save()
    {
        HLPropertyList propertyList = new HLPropertyList(new Dictionary<string, string>());
        HLEventDispatch.GenerateEvent("OnPropertyStoreSave", propertyList);
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, JsonSerializer.Serialize(propertyList.Properties));
    }

    public static void Load()
    {
        Dictionary<string, string> properties = null;
        if (File.Exists(FilePath))
        {
            properties = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath));
        }
        HLEventDispatch.GenerateEvent("OnPropertyStoreLoad", new HLPropertyList(properties ?? new Dictionary<string, string>()));
    }
}
