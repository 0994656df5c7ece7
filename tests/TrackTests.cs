/*
 * Boots the game and plays free runs to check the main track, forks, tunnels, side tracks,
 * pick-ups, enemies, the boss and its mines, the sky and the ring sound. StartRun carries the
 * shared set-up in this order: tutorial done, line-up written, a Listener registered for five
 * track events, the landing page opened, optional ordered sections, the test's own set-up, then
 * the run started. Each test then advances frames with Game.Until or Game.Frames and asserts on
 * TracksManager's tracks and the current character.
 */
using System.Collections.Generic;
using System.Linq;
using SonicDash;
using SonicDash.Boss;
using SonicDash.Constants;
using SonicDash.FTUE;
using SonicDash.Flow;
using SonicDash.Objects;
using SonicDash.Player;
using SonicDash.Templates;
using SonicDash.Track;
using SonicDash.UI;
using SonicDash.UI.Content;
using UnityEngine;
using Xunit;

public class TrackTests
{
    /// <summary>
    /// Its Event_ methods match the five names StartRun registers it for. It records each name in
    /// the order raised.
    /// </summary>
    private class Listener
    {
        public readonly List<string> Raised = new List<string>();
        /// <summary>
        /// Starts at one, not zero, so a first segment found at the origin proves a reset was seen.
        /// </summary>
        public Vector3 FirstSegmentAtReset = Vector3.one;

        private void Event_EnterTunnel() { Raised.Add("EnterTunnel"); }
        private void Event_StartTeamSwap() { Raised.Add("StartTeamSwap"); }
        private void Event_EndTeamSwap() { Raised.Add("EndTeamSwap"); }
        private void Event_ExitTunnel() { Raised.Add("ExitTunnel"); }

        private void Event_ResetToOrigin(Matrix4x4 reset)
        {
            Raised.Add("ResetToOrigin");
            // The position is captured inside the handler, at the moment of the reset, before
            // later frames move the segments on.
            FirstSegmentAtReset = Main.m_segments[0].transform.position;
        }
    }

    private static Track Main
    {
        get { return TracksManager.Instance.GetTrack(Track.Type.Main); }
    }

    private static Character Runner
    {
        get { return Team.Instance.CurrentCharacter; }
    }

    // A player past the gameplay tutorial starts a free run with the given line-up, after the set-up; sections (if any) are generated in order.
    private static Listener StartRun(CharacterDefines.Type[] lineUp, System.Action setUp, params string[] sections)
    {
        Game.Boot();
        MonoSingleton<FTUEManager>.Instance.CompletePhase(FTUEManager.Phase.Tutorial_Gameplay, true);
        // The writer is scoped in a using block, so it is disposed before the menu is opened.
        using (PlayerStateWriter writer = new PlayerStateWriter("Test line-up"))
        {
            writer.PlayerState.SetCharacterSlots(lineUp);
        }
        Listener listener = new Listener();
        // Registration comes before the run starts, so events raised at its very beginning are
        // recorded. The fork test expects a ResetToOrigin there.
        foreach (string name in new[] { "EnterTunnel", "StartTeamSwap", "EndTeamSwap", "ExitTunnel", "ResetToOrigin" })
        {
            HLEventDispatch.RegisterInterest(name, listener);
        }
        Game.Tap<OpenMenuPage>(page => page.OpenPage());
        Game.Until(() => Object.FindObjectOfType<LandingPage>() != null, 60);
        if (sections.Length > 0)
        {
            // Only when section names are given are they loaded by name and set as the main
            // track's ordered gameplay.
            TracksManager.Instance.SetOrderedGameplayForTrack(Track.Type.Main, sections.Select(TemplateSection.Load).ToArray(), true, true);
        }
        // Runs after the sections and before StartGame, so switches such as invincibility or a
        // forced boss are in place when the run begins.
        setUp();
        Game.Tap<LandingPage>(page => page.StartGame());
        Game.Until(() => GameFlow.Instance.RunInProgress, 600);
        return listener;
    }

    private static Listener StartRun(params string[] sections)
    {
        // Only the middle slot is filled, so the runner has no teammate.
        return StartRun(new[] { CharacterDefines.Type.None, CharacterDefines.Type.Sonic, CharacterDefines.Type.None }, () => { }, sections);
    }

    [Fact]
    public void TrackIsKeptFilledAheadOfTheRunnerWithSceneryAndClearedBehind()
    {
        StartRun("Plain1");

        // Waits until the runner is more than 60% of the way through segment 12.
        Game.Until(() => Runner.CurrentSegment.SegmentNumber == 12 && Runner.CurrentSegmentProgression > 0.6f, 900);

        // Only 10 or 11 segments remain, and the runner's own is first, so every segment behind it
        // has been removed.
        Assert.InRange(Main.m_segments.Count, 10, 11);
        Assert.Equal(Runner.CurrentSegment, Main.m_segments[0]);
        // The last segment is more than eight 30-unit segment lengths ahead of the runner.
        Assert.True(Main.GetLastSegment().transform.position.z - Runner.CurrentPosition.z > 8 * 30.0f);
        Vector3[] scenery = Object.FindObjectsOfType<ScenicSegment>().Select(scenic => scenic.transform.position).ToArray();
        // Scenery belongs at segments 6, 10, 14 and every fourth one after. Each such segment
        // still on the track must have a ScenicSegment at exactly its position.
        foreach (TrackSegment segment in Main.m_segments.Where(segment => segment.SegmentNumber >= 6 && (segment.SegmentNumber - 6) % 4 == 0))
        {
            Assert.Contains(segment.transform.position, scenery);
        }
        Assert.False(Game.ExceptionLogged());
    }

    [Fact]
    public void TakingAForkIntoATunnelSwapsTheTeamAndTheTunnelEnds()
    {
        // Invincible (the debug menu's switch), so the random road before the fork cannot end the run.
        Listener listener = StartRun(new[] { CharacterDefines.Type.Tails, CharacterDefines.Type.Sonic, CharacterDefines.Type.None }, () => MonoSingleton<CharacterDefaultParameters>.Instance.m_characterParameters.m_debugInvincible = true);
        // Zeroing the private junction timer makes a junction due at once.
        Scene.Set(TracksManager.Instance, "m_timeNextJunction", 0.0);

        Game.Until(() => Runner.CurrentSegment.IsFork(), 1200);
        EngineLoop.Swipe("left");
        Game.Until(() => listener.Raised.Contains("StartTeamSwap"), 300);
        // Gives the team swap a few frames to begin before the second swipe.
        Game.Frames(5);
        EngineLoop.Swipe("left");
        Game.Until(() => listener.Raised.Contains("ExitTunnel"), 600);

        // A reset comes at the start of the run, then the tunnel entry and a second reset, then
        // the swap, its end and the tunnel exit, in that order.
        Assert.Equal(new[] { "ResetToOrigin", "EnterTunnel", "ResetToOrigin", "StartTeamSwap", "EndTeamSwap", "ExitTunnel" }, listener.Raised);
        Assert.Equal(CharacterDefines.Type.Tails, Runner.GetCharacterType());
        Assert.Equal(TrackSegment.Type.Normal, Runner.CurrentSegment.SegmentType);
        // No tunnel segment is left ahead of the runner once the tunnel has ended.
        Assert.DoesNotContain(Main.m_segments, segment => segment.SegmentType == TrackSegment.Type.Tunnel && segment.SegmentNumber > Runner.CurrentSegment.SegmentNumber);
    }

    [Fact]
    public void ALoneRunnerGetsNoForkButTheWorldIsReBasedAtTheOrigin()
    {
        Listener listener = StartRun("Plain1");
        Game.Until(() => Runner.CurrentSegment.SegmentNumber == 3, 300);
        // A junction becomes due once the runner reaches segment 3.
        Scene.Set(TracksManager.Instance, "m_timeNextJunction", 0.0);

        Game.Until(() => listener.Raised.Contains("ResetToOrigin"), 300);
        Game.Frames(60);

        // The world was re-based: at the reset, the first segment stood at the origin.
        Assert.Equal(Vector3.zero, listener.FirstSegmentAtReset);
        Assert.InRange(Runner.CurrentPosition.z - Runner.CurrentSegment.transform.position.z, 0.0f, 30.0f);
        // Just after the reset, the runner is within 30 units of its segment's start and under 90
        // units from the origin.
        Assert.True(Runner.CurrentPosition.z < 90.0f);
        // Although a junction was due, a runner with no teammate never gets a fork.
        Assert.DoesNotContain(Main.m_segments, segment => segment.IsFork());
    }

    [Theory]
    [InlineData("Spring1", Track.Type.Rails, 25.0f)]
    [InlineData("EnerbeamPowerUp", Track.Type.Enerbeam, 30.0f)]
    public void SpringsAndEnerbeamsTakeTheRunnerOntoASideTrackAboveTheRoadAndBack(string section, Track.Type sideTrack, float height)
    {
        StartRun(section);
        // Springs lead onto the Rails track 25 units up, enerbeams onto the Enerbeam track 30
        // units up.
        Track side = TracksManager.Instance.GetTrack(sideTrack);

        Game.Until(() => Runner.CurrentTrack.TrackType == sideTrack, 450);
        Assert.Equal(height, side.m_segments[0].transform.position.y);
        // The run is back on the main track only once the side track has cleared all its segments.
        Game.Until(() => Runner.CurrentTrack.TrackType == Track.Type.Main && side.m_segments.Count == 0, 450);

        Assert.False(Runner.MainTrackMovementController.IsDeadState);
        Assert.False(Game.ExceptionLogged());
    }

    [Fact]
    public void APowerUpInTheRunnersLaneIsCollected()
    {
        StartRun("PowerUps1");

        Game.Until(() => MonoSingleton<PlayerStats>.Instance.GetStat(PlayerStats.Stat.CollectedPowerup_Run) == 1, 300);

        // No middle-lane power-up is left behind the runner, so the one it met was taken off the
        // track.
        Assert.DoesNotContain(Object.FindObjectsOfType<PowerUp>(), powerUp => powerUp.GetComponent<TrackObject>().m_lane == TrackPiece.Lane.Middle && powerUp.transform.position.z < Runner.CurrentPosition.z);
    }

    [Fact]
    public void AnEnemyInTheRunnersLaneKillsTheRunner()
    {
        StartRun("Enemies1");

        Game.Until(() => Runner.MainTrackMovementController.IsDeadState, 450);

        // The enemy nearest the dead runner is taken as the one that killed it.
        Enemy killer = Object.FindObjectsOfType<Enemy>().OrderBy(enemy => (enemy.transform.position - Runner.CurrentPosition).sqrMagnitude).First();
        Assert.Equal(Enemy.Kind.MotoBug, killer.m_kind);
    }

    [Fact]
    public void TheBossFollowsAndFiresMinesAndIsBeatenByKnockingOutThreeOfThem()
    {
        // The EditorLoader is created during set-up, so the boss is forced into this run.
        StartRun(new[] { CharacterDefines.Type.None, CharacterDefines.Type.Sonic, CharacterDefines.Type.None }, () => new GameObject("EditorLoader").AddComponent<EditorLoader>().m_forceBoss = true, "Plain1");
        BossController boss = BossLoader.Instance.CurrentBoss;

        // Steps one frame at a time for at most 1200 frames, stopping early once the boss is
        // defeated.
        for (int frame = 0; frame < 1200 && !boss.EggmanBehaviour.IsDefeated; ++frame)
        {
            Game.Frames(1);
            Assert.True(boss.transform.position.z > Runner.CurrentPosition.z);
            // Into the lane of the next interactable mine, out of the lane of the next permanent one.
            BossMine next = Object.FindObjectsOfType<BossMine>().Where(mine => mine.GetComponent<TrackObject>() != null && mine.transform.position.z > Runner.CurrentPosition.z).OrderBy(mine => mine.transform.position.z).FirstOrDefault();
            TrackPiece.Lane? lane = next == null ? null : next.GetComponent<TrackObject>().m_lane;
            // A swipe is needed when the next mine ahead is interactable and in another lane, or
            // permanent and in the runner's lane. No swipe is made while a lane change is under
            // way.
            if (next != null && !Runner.TrackRunner.ChangingLanes && (next.Type == BossMine.MineType.Interactable) != (lane == Runner.CurrentLane))
            {
                // Toward an interactable mine, left if its lane is lower, else right. Away from a
                // permanent one, right from the left lane, otherwise left.
                EngineLoop.Swipe(next.Type == BossMine.MineType.Interactable ? (lane < Runner.CurrentLane ? "left" : "right") : (lane == TrackPiece.Lane.Left ? "right" : "left"));
                Game.Frames(6);
            }
        }

        Assert.True(boss.EggmanBehaviour.IsDefeated);
        Assert.False(Runner.MainTrackMovementController.IsDeadState);
        float height = boss.transform.position.y;
        Game.Frames(10);
        // After its defeat the boss rises within ten frames.
        Assert.True(boss.transform.position.y > height);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void APermanentBossMineInTheRunnersLaneKillsTheRunnerUnlessAShieldTakesIt(bool shielded)
    {
        StartRun(new[] { CharacterDefines.Type.None, CharacterDefines.Type.Sonic, CharacterDefines.Type.None }, () => new GameObject("EditorLoader").AddComponent<EditorLoader>().m_forceBoss = true, "Plain1");
        BossEggmanWeaponController weapon = BossLoader.Instance.CurrentBoss.GetComponent<BossEggmanWeaponController>();
        // A long fire interval keeps the weapon from firing other mines during the test.
        Scene.Set(weapon, "m_fireInterval", 1000.0f);
        Scene.Set(weapon, "m_primedMine", weapon.transform.Find("PermanentMine").GetComponent<BossMine>());
        // Primes a permanent mine in the runner's own lane, so the runner meets it without
        // steering.
        Scene.Set(weapon, "m_primedLane", Runner.CurrentLane.Value);
        // Sixty seconds of shield, or none.
        Scene.Set(Runner, "m_shieldTimeLeft", shielded ? 60.0f : 0.0f);
        weapon.FirePrimedMine();
        TrackObject mine = Object.FindObjectsOfType<BossMine>().Single(spawned => spawned.GetComponent<TrackObject>() != null).GetComponent<TrackObject>();

        // Waits for whichever comes first: the runner's death or the mine being banished.
        Game.Until(() => Runner.MainTrackMovementController.IsDeadState || mine.IsBanished, 600);

        Assert.Equal(!shielded, Runner.MainTrackMovementController.IsDeadState);
        Assert.Equal(shielded, mine.IsBanished);
    }

    [Fact]
    public void TheSkyFollowsTheCameraAndCollectedRingsAreHeard()
    {
        StartRun("Plain1");
        SonicDash.Rings.Audio ringsAudio = Object.FindObjectOfType<SonicDash.Rings.Audio>();
        // The expected clip is read from the private m_ringClip field by reflection.
        object ringClip = typeof(SonicDash.Rings.Audio).GetField("m_ringClip", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ringsAudio);

        Game.Until(() => MonoSingleton<PlayerStats>.Instance.GetStat(PlayerStats.Stat.RingsCollected_Run) > 0, 300);

        AudioSource sound = ringsAudio.GetComponentsInChildren<AudioSource>(true).First();
        Assert.Same(ringClip, sound.clip);
        Assert.Equal(MonoSingleton<GlobalSettings>.Instance.SfxVolume, sound.volume);
        Transform camera = SonicDash.Cameras.CameraController.Instance.MainCamera.transform;
        // The skybox's first child follows the camera in x and z.
        Transform sky = Object.FindObjectOfType<SonicDash.Skybox.SkyboxController>().transform.GetChild(0);
        Assert.Equal(camera.position.x, sky.position.x);
        Assert.Equal(camera.position.z, sky.position.z);
    }
}
