/*
 * Checks HLEventDispatch: its self-test object fires its handlers once on the tenth frame, and
 * listeners are called by priority.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EventDispatchTests
{
    /// <summary>
    /// Its private Event_Ping handler is called for the "Ping" event and records its name with the
    /// value sent.
    /// </summary>
    private class Listener
    {
        private readonly string m_name;
        private readonly List<string> m_calls;

        public Listener(string name, List<string> calls)
        {
            m_name = name;
            m_calls = calls;
        }

        private void Event_Ping(int value)
        {
            m_calls.Add(m_name + value);
        }
    }

    [Fact]
    public void SelfTestHandlersRunOnTheTenthFrameWithTheArgumentsSent()
    {
        Scene.Reset();
        new GameObject("Test", typeof(HLEventDispatch_Test));
        // Nine frames pass with no handler called.
        EngineLoop.RunFrames(9);
        Assert.DoesNotContain(Scene.Log, line => line.StartsWith("Event Called"));

        EngineLoop.RunFrame();
        Assert.Equal(new[]
        {
            "Event Called - Event_NoParams",
            "Event Called - Event_OneParams 'Elephant'",
            "Event Called - Event_TwoParams 'Monkey Apple'",
            "Event Called - Event_ThreeParams 'Car Bus Bike'",
            "Event Called - Event_ArrayParams 'a b c d e'"
        }, Scene.Log.FindAll(line => line.StartsWith("Event Called")));

        // Five more frames add no calls, so the self-test fires only once.
        EngineLoop.RunFrames(5);
        Assert.Equal(5, Scene.Log.FindAll(line => line.StartsWith("Event Called")).Count);
    }

    [Fact]
    public void HigherPriorityFirstAndUnregisteredListenersAreSkipped()
    {
        List<string> calls = new List<string>();
        Listener low = new Listener("low", calls);
        Listener normal = new Listener("normal", calls);
        Listener highest = new Listener("highest", calls);
        HLEventDispatch.RegisterInterest("Ping", low, HLEventDispatch.Priority.Low);
        HLEventDispatch.RegisterInterest("Ping", normal);
        HLEventDispatch.RegisterInterest("Ping", highest, HLEventDispatch.Priority.Highest);
        // Registering normal again still gives one call, and the order follows priority, not
        // registration.
        HLEventDispatch.RegisterInterest("Ping", normal);

        HLEventDispatch.GenerateEvent("Ping", 1);
        Assert.Equal(new[] { "highest1", "normal1", "low1" }, calls);

        calls.Clear();
        // One unregister removes normal even though it was registered twice.
        HLEventDispatch.UnregisterInterest("Ping", normal);
        HLEventDispatch.UnregisterAllInterests(highest);
        HLEventDispatch.GenerateEvent("Ping", 2);
        Assert.Equal(new[] { "low2" }, calls);
        // Leaves no listener registered for later tests.
        HLEventDispatch.UnregisterAllInterests(low);
    }
}
