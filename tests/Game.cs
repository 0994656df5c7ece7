/*
 * Test helpers: boots the game as the host does (the server's stand-in on this machine, a fresh
 * save folder, the object holding EntryPoint) and runs frames with a little real time between
 * them, so that server replies arrive.
 */
using System;
using System.IO;
using System.Threading;
using SonicDash.Loaders;
using SonicDash.UI;
using UnityEngine;

public static class Game
{
    public static string SaveFolder { get; private set; }

    public static void Boot()
    {
        Boot(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
    }

    // Boots on the given save folder; booting twice on one folder is a restart. A fresh install's
    // age gate is left unanswered (its close button is tapped) unless kept open.
    public static void Boot(string saveFolder, bool keepAgeGate = false)
    {
        Scene.Reset();
        GameServer.Stop();
        SaveFolder = saveFolder;
        Directory.CreateDirectory(saveFolder);
        Application.persistentDataPath = saveFolder;
        CTNet.BaseURL = GameServer.Start(0, Path.Combine(saveFolder, "server.json"));
        new GameObject("EntryPoint", typeof(EntryPoint));
        Until(() => EntryPoint.LoadingComplete && MenuSystem.Instance.CurrentPage != null && MenuSystem.Instance.CanLeaveCurrentPage(), 600);
        if (!keepAgeGate && DialogSystem.Instance.IsPageOpen(DialogPageIdentifier.age_gate))
        {
            UnityEngine.Object.FindObjectOfType<CloseDialogPage>().ClosePage();
        }
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineLoop.RunFrame();
            Thread.Sleep(1);
        }
    }

    // Runs frames until the condition holds; fails the test if it never does.
    public static void Until(Func<bool> condition, int maxFrames)
    {
        for (int i = 0; i < maxFrames && !condition(); i++)
        {
            Frames(1);
        }
        if (!condition())
        {
            throw new TimeoutException("condition not reached in " + maxFrames + " frames");
        }
    }

    // Calls a button handler on the active component of that type, as the host's tap does (a menu
    // page's or dialog's before an overlay's).
    public static void Tap<T>(Action<T> handler) where T : MonoBehaviour
    {
        handler(Array.Find(UnityEngine.Object.FindObjectsOfType<T>(), button => button.GetComponentInParent<OverlayPage>() == null) ?? UnityEngine.Object.FindObjectOfType<T>());
        Frames(1);
    }

    public static ServerCommands Server
    {
        get { return GameServer.Current.Commands; }
    }

    // The server's record of this device's player.
    public static ServerPlayer Me
    {
        get { return OnServer(() => Server.Players.Find(p => p.PlayerId == ServerDispatch.LocalPlayerID)); }
    }

    // Reads or changes the server's state while it isn't answering a command.
    public static T OnServer<T>(Func<T> read)
    {
        lock (Server)
        {
            return read();
        }
    }

    public static void OnServer(Action change)
    {
        OnServer(() => { change(); return 0; });
    }

    public static bool Logged(string text)
    {
        return Scene.Log.Exists(line => line.Contains(text));
    }

    public static bool ExceptionLogged()
    {
        return Scene.Log.Exists(line => line.StartsWith("Exception"));
    }
}
