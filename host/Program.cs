/*
 * The start: does the engine's part. It loads the first scene (the object holding EntryPoint),
 * then runs frames and, between them, takes commands from standard input as the device and the UI
 * event system would deliver them:
 *   frames N                  run N frames
 *   tap <Component>.<Method>  call a button handler on the active component of that type
 *   key Escape                press a key for one frame
 *   quit                      send OnApplicationQuit and stop
 */
using System;
using System.IO;
using System.Reflection;
using SonicDash.Loaders;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Application.persistentDataPath = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "save");
        Directory.CreateDirectory(Application.persistentDataPath);
        new GameObject("EntryPoint", typeof(EntryPoint));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            switch (words[0])
            {
                case "frames":
                    EngineLoop.RunFrames(words.Length > 1 ? int.Parse(words[1]) : 1);
                    break;
                case "tap":
                    Tap(words[1]);
                    EngineLoop.RunFrame();
                    break;
                case "quit":
                    EngineLoop.SendApplicationMessage("OnApplicationQuit", null);
                    return 0;
                default:
                    Console.WriteLine("host: unknown command " + line);
                    break;
            }
        }
        EngineLoop.SendApplicationMessage("OnApplicationQuit", null);
        return 0;
    }

    private static void Tap(string target)
    {
        string[] parts = target.Split('.');
        foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (behaviour.GetType().Name == parts[0])
            {
                MethodInfo method = behaviour.GetType().GetMethod(parts[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(behaviour, null);
                    return;
                }
            }
        }
        Console.WriteLine("host: nothing to tap for " + target);
    }
}
