/*
 * Stands in for the AppsFlyer tracking plug-in (its old static API): it keeps the key and app id
 * it is given and logs and keeps each tracked event (Events) instead of sending it.
 */
using System;
using System.Collections.Generic;

public static class AppsFlyer
{
    public static string DevKey { get; private set; }
    public static string AppId { get; private set; }
    public static readonly List<string> Events = new List<string>();

    public static void setAppsFlyerKey(string key)
    {
        DevKey = key;
    }

    public static void setAppID(string appId)
    {
        AppId = appId;
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        var values = new List<string>();
        foreach (KeyValuePair<string, string> value in eventValues)
        {
            values.Add(value.Key + "=" + value.Value);
        }
        Events.Add(eventName + " {" + string.Join(", ", values) + "}");
        Console.WriteLine("AppsFlyer event " + Events[Events.Count - 1]);
    }
}
