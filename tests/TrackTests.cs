using System.Linq;
using SonicDash;
using SonicDash.Constants;
using SonicDash.FTUE;
using SonicDash.Flow;
using SonicDash.Player;
using SonicDash.Track;
using SonicDash.UI;
using SonicDash.UI.Content;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class TrackTests
{
    private readonly ITestOutputHelper m_out;
    public TrackTests(ITestOutputHelper o) { m_out = o; }

    private class Events
    {
        public System.Collections.Generic.List<string> Raised = new System.Collections.Generic.List<string>();
        void Event_EnterTunnel() { Raised.Add("EnterTunnel"); }
        void Event_ExitTunnel() { Raised.Add("ExitTunnel"); }
        void Event_StartTeamSwap() { Raised.Add("StartTeamSwap"); }
        void Event_EndTeamSwap() { Raised.Add("EndTeamSwap"); }
        void Event_TeamSwapCharacterSelected() { Raised.Add("Selected"); }
        void Event_ResetToOrigin(Matrix4x4 m) { Raised.Add("ResetToOrigin"); }
    }

    [Fact]
    public void ExploreBoss()
    {
        Game.Boot();
        MonoSingleton<FTUEManager>.Instance.CompletePhase(FTUEManager.Phase.Tutorial_Gameplay, true);
        new GameObject("EditorLoader").AddComponent<EditorLoader>().m_forceBoss = true;
        Game.Tap<OpenMenuPage>(p => p.OpenPage());
        Game.Frames(30);
        Game.Tap<LandingPage>(p => p.StartGame());
        Game.Until(() => GameFlow.Instance.RunInProgress, 600);
        var boss = SonicDash.Boss.BossLoader.Instance.CurrentBoss;
        for (int i = 0; i < 1200; i++)
        {
            Game.Frames(1);
            Character c = Team.Instance.CurrentCharacter;
            var mines = Object.FindObjectsOfType<SonicDash.Objects.BossMine>().Where(m => m.gameObject.activeInHierarchy && m.GetComponent<TrackObject>() != null).ToList();
            var target = mines.Where(m => m.Type == SonicDash.Objects.BossMine.MineType.Interactable && m.transform.position.z > c.CurrentPosition.z).OrderBy(m => m.transform.position.z).FirstOrDefault();
            if (target != null)
            {
                var lane = target.GetComponent<TrackObject>().m_lane;
                if (lane < c.CurrentLane && !c.TrackRunner.ChangingLanes) EngineLoop.Swipe("left");
                if (lane > c.CurrentLane && !c.TrackRunner.ChangingLanes) EngineLoop.Swipe("right");
            }
            if (i % 30 == 0)
                m_out.WriteLine(i + " boss " + (boss ? boss.transform.position.ToString() : "gone") + " runner " + c.CurrentPosition + " lane " + c.CurrentLane + " dead " + c.MainTrackMovementController.IsDeadState + " mines " + string.Join(",", mines.Select(m => m.Type + "@" + m.GetComponent<TrackObject>().m_lane + m.transform.position)) + " hits " + (boss ? typeof(SonicDash.Boss.BossEggmanBehaviour).GetField("m_hits", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance).GetValue(boss.EggmanBehaviour) : -1) + " score " + SonicDash.Gameplay.Scoring.Instance.CurrentScore);
        }
        foreach (string l in Scene.Log.Where(l => !l.Contains("CTNet"))) m_out.WriteLine(l);
    }

    [Fact]
    public void Explore()
    {
        Game.Boot();
        MonoSingleton<FTUEManager>.Instance.CompletePhase(FTUEManager.Phase.Tutorial_Gameplay, true);
        using (PlayerStateWriter w = new PlayerStateWriter("team"))
        {
            w.PlayerState.SetCharacterSlots(new[] { CharacterDefines.Type.Tails, CharacterDefines.Type.Sonic, CharacterDefines.Type.None });
        }
        Events ev = new Events();
        foreach (string n in new[] { "EnterTunnel", "ExitTunnel", "StartTeamSwap", "EndTeamSwap", "TeamSwapCharacterSelected", "ResetToOrigin" }) HLEventDispatch.RegisterInterest(n, ev);
        Game.Tap<OpenMenuPage>(p => p.OpenPage());
        Game.Frames(30);
        Game.Tap<LandingPage>(p => p.StartGame());
        Game.Until(() => GameFlow.Instance.RunInProgress, 600);
        Scene.Set(TracksManager.Instance, "m_timeNextJunction", 0.0);
        Track main = TracksManager.Instance.GetTrack(Track.Type.Main);
        bool swiped = false, chose = false;
        for (int i = 0; i < 1500; i++)
        {
            Game.Frames(1);
            Character c = Team.Instance.CurrentCharacter;
            if (!swiped && c.CurrentSegment != null && c.CurrentSegment.IsFork()) { EngineLoop.Swipe("left"); swiped = true; m_out.WriteLine("swipe at " + i); }
            if (!chose && ev.Raised.Contains("StartTeamSwap")) { Game.Frames(10); EngineLoop.Swipe("left"); chose = true; m_out.WriteLine("choose at " + i); }
            if (i % 30 == 0)
            m_out.WriteLine(i + " " + c.GetCharacterType() + " seg " + (c.CurrentSegment ? c.CurrentSegment.SegmentNumber + ":" + c.CurrentSegment.SegmentType : "-") + " lane " + c.CurrentLane + " pos " + c.CurrentPosition + " dead " + c.MainTrackMovementController.IsDeadState + " segs " + string.Join(",", main.m_segments.Select(s => s.SegmentNumber + ":" + s.SegmentType)) + " ev " + string.Join(",", ev.Raised));
        }
        foreach (string l in Scene.Log.Where(l => !l.Contains("CTNet"))) m_out.WriteLine(l);
    }
}
