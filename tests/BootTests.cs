using SonicDash.Flow;
using SonicDash.Loaders;
using UnityEngine;
using Xunit;

public class BootTests
{
    private class Listener
    {
        public int Calls;

        private void Event_InitialGameLoadComplete()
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

        Assert.False(EntryPoint.LoadingComplete);
        Assert.NotNull(MonoSingleton<BootFlow>.Instance);
        Assert.True(EngineLoop.RunUntil(() => EntryPoint.LoadingComplete, 300));
        EngineLoop.RunFrames(2);

        Assert.Equal(1.0f, MonoSingleton<BootFlow>.Instance.LoadingProgress);
        Assert.Equal(1, listener.Calls);
        Assert.DoesNotContain(Scene.Log, line => line.StartsWith("Exception") || line.StartsWith("Error"));
        HLEventDispatch.UnregisterAllInterests(listener);
    }
}
