/*
 * The start: does the engine's part. It starts the game server's stand-in on this machine and
 * points the client at it, loads the first scene (the object holding EntryPoint),
 * then runs frames and, between them, takes commands from standard input as the device and the UI
 * event system would deliver them:
 *   frames N                  run N frames
 *   tap <Component>.<Method> [object]
 *                             call a button handler on the active component of that type (on the
 *                             object of that name, where a page has several such buttons; a menu
 *                             page's or dialog's before an overlay's); a button whose click makes
 *                             that call is clicked
 *   slide <object> <value>    move the active slider on the object of that name to the value
 *   type <object> [text]      type the text (the rest of the line, maybe empty) into the active
 *                             input field on the object of that name
 *   swipe left|right|up|down  swipe a finger across the screen
 *   touch                     tap the middle of the screen (two in a row are a double tap)
 *   key Escape                press a key for one frame
 *   quit                      send OnApplicationQuit and stop
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using SonicDash.Loaders;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Application.persistentDataPath = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "save");
        Directory.CreateDirectory(Application.persistentDataPath);
        // A second argument is the device's memory in megabytes: under 1024 the game runs as on a low-end device.
        if (args.Length > 1)
        {
            SystemInfo.systemMemorySize = int.Parse(args[1]);
        }
        CTNet.BaseURL = GameServer.Start(0, Path.Combine(Application.persistentDataPath, "server.json"));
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
                    RunFrames(words.Length > 1 ? int.Parse(words[1]) : 1);
                    break;
                case "tap":
                    Tap(words[1], words.Length > 2 ? words[2] : null);
                    RunFrames(1);
                    break;
                case "slide":
                    Slide(words[1], float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture));
                    RunFrames(1);
                    break;
                case "type":
                    TypeText(words[1], string.Join(" ", words, 2, words.Length - 2));
                    RunFrames(1);
                    break;
                case "swipe":
                    EngineLoop.Swipe(words[1]);
                    RunFrames(5);
                    break;
                case "touch":
                    EngineLoop.Tap(new Vector2(Screen.width * 0.5f, Screen.height * 0.5f));
                    RunFrames(3);
                    break;
                case "key":
                    EngineLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                    RunFrames(2);
                    break;
                case "quit":
                    return Quit();
                default:
                    Console.WriteLine("host: unknown command " + line);
                    break;
            }
        }
        return Quit();
    }

    // Frames keep a little real time between them, so that server replies arrive as on a device.
    private static void RunFrames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineLoop.RunFrame();
            Thread.Sleep(5);
        }
    }

    private static int Quit()
    {
        EngineLoop.SendApplicationMessage("OnApplicationQuit", null);
        GameServer.Stop();
        return 0;
    }

    // Moves a slider's handle: its value changes and its listeners hear the new value.
    private static void Slide(string objectName, float value)
    {
        foreach (UnityEngine.UI.Slider slider in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Slider>())
        {
            if (slider.name == objectName)
            {
                slider.value = value;
                return;
            }
        }
        Console.WriteLine("host: no slider " + objectName);
    }

    // Types into an input field: its text becomes the one given.
    private static void TypeText(string objectName, string text)
    {
        foreach (UnityEngine.UI.InputField field in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.InputField>())
        {
            if (field.name == objectName)
            {
                field.text = text;
                return;
            }
        }
        Console.WriteLine("host: no input field " + objectName);
    }

    private static void Tap(string target, string objectName)
    {
        string[] parts = target.Split('.');
        // The open menu page's and dialogs' buttons come before the overlays' (the menu HUD's).
        foreach (bool onOverlay in new[] { false, true })
        {
            foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (behaviour.GetType().Name == parts[0] && (objectName == null || behaviour.name == objectName)
                    && (behaviour.GetComponentInParent<SonicDash.UI.OverlayPage>() != null) == onOverlay)
                {
                    MethodInfo method = behaviour.GetType().GetMethod(parts[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    if (method != null)
                    {
                        // A button whose click makes this call is clicked, as the UI event system does.
                        UnityEngine.UI.Button button = behaviour.GetComponent<UnityEngine.UI.Button>();
                        if (button != null && ClickCalls(button, behaviour, parts[1]))
                        {
                            button.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                        }
                        else
                        {
                            method.Invoke(behaviour, null);
                        }
                        return;
                    }
                }
            }
        }
        Console.WriteLine("host: nothing to tap for " + target);
    }

    private static bool ClickCalls(UnityEngine.UI.Button button, MonoBehaviour behaviour, string method)
    {
        for (int i = 0; i < button.onClick.GetPersistentEventCount(); i++)
        {
            if (button.onClick.GetPersistentTarget(i) == behaviour && button.onClick.GetPersistentMethodName(i) == method)
            {
                return true;
            }
        }
        return false;
    }
}
