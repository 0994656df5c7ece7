using SonicDash;
using SonicDash.Events;
using SonicDash.Flow;
using SonicDash.FTUE;
using SonicDash.Loaders;
using SonicDash.Player;
using SonicDash.Track;
using SonicDash.UI;
using SonicDash.UI.Content;
using UnityEngine;
using Xunit;

public class BootTests
{
    /// <summary>
    /// Its private handlers are reached by name, Event_ followed by the event name. Both add to one
    /// counter, so each test registers it for a single event only.
    /// </summary>
    private class Listener
    {
        public int Calls;

        private void Event_InitialGameLoadComplete()
        {
            Calls++;
        }

        private void Event_StartRunning()
        {
            Calls++;
        }
    }

    [Fact]
    public void BootReachesLoadingCompleteAndRaisesInitialGameLoadComplete()
    {
        Scene.Reset();
        Listener listener = new Listener();
        HLEventDispatch.RegisterInterest("InitialGameLoadComplete", listener);
        new GameObject("EntryPoint", typeof(EntryPoint));

        // Making the object does not finish loading at once; loading completes only as frames are
        // run.
        Assert.False(EntryPoint.LoadingComplete);
        Assert.NotNull(MonoSingleton<BootFlow>.Instance);
        Assert.True(EngineLoop.RunUntil(() => EntryPoint.LoadingComplete, 300));
        // Two extra frames show that the event is not raised a second time after loading
        // completes.
        EngineLoop.RunFrames(2);

        Assert.Equal(1.0f, MonoSingleton<BootFlow>.Instance.LoadingProgress);
        Assert.Equal(1, listener.Calls);
        Assert.DoesNotContain(Scene.Log, line => line.StartsWith("Exception") || line.StartsWith("Error"));
        HLEventDispatch.UnregisterAllInterests(listener);
    }

    [Fact]
    public void BootOpensTheFirstPageWithTheManagersAndAFreeRunPutsTheRunnerOnTheTrack()
    {
        Game.Boot();
        Assert.Equal((int)MenuPageIdentifier.splash, MenuSystem.Instance.CurrentPageID);
        Assert.False(MonoSingleton<BootFlow>.Instance.GetComponent<Canvas>().enabled);
        Assert.All(new MonoBehaviour[]
        {
            MonoSingleton<ServerDispatch>.Instance, MonoSingleton<PlayerStateManager>.Instance, MonoSingleton<GameFlow>.Instance,
            TracksManager.Instance, MonoSingleton<Team>.Instance, MonoSingleton<EventsController>.Instance, MonoSingleton<FTUEManager>.Instance
        }, manager => Assert.True(manager != null));

        Listener listener = new Listener();
        HLEventDispatch.RegisterInterest("StartRunning", listener);
        Game.Tap<OpenMenuPage>(button => button.OpenPage());
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.landing, 300);
        Game.Tap<LandingPage>(page => page.StartGame());
        Game.Until(() => listener.Calls == 1, 600);
        Game.Frames(30);

        Character runner = MonoSingleton<Team>.Instance.CurrentCharacter;
        Track main = TracksManager.Instance.GetTrack(Track.Type.Main);
        Assert.True(main.m_segments.Count > 1);
        Assert.Equal(main, runner.CurrentTrack);
        Assert.Contains(runner.CurrentSegment, main.m_segments);
        // A z above zero shows the runner has moved along the track during the thirty frames.
        Assert.True(runner.CurrentPosition.z > 0.0f);
        Assert.False(Game.ExceptionLogged());
        HLEventDispatch.UnregisterAllInterests(listener);
    }
}
