/*
 * A run: the next zone at the team swap, moving enemies and the bee's attack.
 */
using System.Linq;
using SonicDash;
using SonicDash.Cameras;
using SonicDash.Constants;
using SonicDash.Flow;
using SonicDash.Gameplay;
using SonicDash.Objects;
using SonicDash.Player;
using SonicDash.Templates;
using SonicDash.Track;
using SonicDash.UI;
using SonicDash.UI.Content;
using UnityEngine;
using Xunit;

public class RunZoneDashEnemyTests
{
    private static Character Runner
    {
        get { return Team.Instance.CurrentCharacter; }
    }

    // A profile past the tutorials with the line-up (middle slot leads), then a free run from the
    // landing page; the main track's sections (if any) are generated in order.
    private static void StartRun(CharacterDefines.Type[] slots, params string[] sections)
    {
        Game.Boot();
        using (PlayerStateWriter writer = new PlayerStateWriter("test profile"))
        {
            writer.PlayerState.SetActiveFTUEPhases(0);
            writer.PlayerState.SetCompletedFTUEPhases(-1);
            writer.PlayerState.SetCharacterUnlocks(-1);
            writer.PlayerState.SetCharacterSlots(slots);
        }
        Game.Tap<OpenMenuPage>(p => p.OpenPage());
        Game.Until(() => Object.FindObjectOfType<LandingPage>() != null, 60);
        if (sections.Length > 0)
        {
            TracksManager.Instance.SetOrderedGameplayForTrack(Track.Type.Main, sections.Select(TemplateSection.Load).ToArray(), true, true);
        }
        Game.Tap<LandingPage>(p => p.StartGame());
        Game.Until(() => GameFlow.Instance.RunInProgress && Runner.EnableInput, 600);
    }

    private static void StartRun(params string[] sections)
    {
        StartRun(new[] { CharacterDefines.Type.None, CharacterDefines.Type.Sonic, CharacterDefines.Type.None }, sections);
    }

    // Into the tunnel at a fork: the team swap's animation loads the next zone, and the run goes on
    // there with the team-mate picked.
    [Fact]
    public void TheNextZoneLoadsAtTheTeamSwap()
    {
        StartRun(new[] { CharacterDefines.Type.Tails, CharacterDefines.Type.Sonic, CharacterDefines.Type.None });
        MonoSingleton<CharacterDefaultParameters>.Instance.m_characterParameters.m_debugInvincible = true;
        Scene.Set(TracksManager.Instance, "m_timeNextJunction", 0.0);
        Game.Until(() => Runner.CurrentSegment.IsFork(), 1200);
        EngineLoop.Swipe(Runner.CurrentSegment.SegmentType == TrackSegment.Type.ForkRight ? "right" : "left");
        Assert.Equal("Zone1", TrackResourcesManager.Instance.CurrentZoneID);

        Game.Until(() => TrackResourcesManager.Instance.CurrentZoneID == "Zone2" && !TracksManager.Instance.IsLoading, 300);
        Assert.Equal(TrackSegment.Type.Tunnel, Runner.CurrentSegment.SegmentType);
        Game.Until(() => CameraStateMachine.Instance.IsInState(CameraStates.TeamSwapping), 300);
        Game.Frames(5);
        EngineLoop.Swipe("left");
        Game.Until(() => Runner.CurrentSegment.SegmentType == TrackSegment.Type.Normal, 600);
        float z = Runner.CurrentPosition.z;
        Game.Frames(30);

        Assert.Equal(CharacterDefines.Type.Tails, Team.Instance.CurrentCharacterType);
        Assert.True(Runner.CurrentPosition.z > z + 5.0f);
        Assert.Equal("Zone2", TrackResourcesManager.Instance.CurrentZoneID);
        Assert.False(Game.ExceptionLogged());
    }

    // Dashpads run over fill the meter; then two taps on the middle of the screen, as the host's
    // touch gives them, start the dash.
    [Fact]
    public void DashpadsFillTheMeterAndADoubleTapStartsTheDash()
    {
        StartRun(Enumerable.Repeat("Dash1", 10).ToArray());
        Game.Until(() => Dashing.Instance.GetChargeProgress() == 1.0f, 1500);
        Assert.False(Dashing.Instance.IsDashing);

        for (int i = 0; i < 2; ++i)
        {
            EngineLoop.Tap(new Vector2(Screen.width * 0.5f, Screen.height * 0.5f));
            Game.Frames(3);
        }

        Assert.True(Dashing.Instance.IsDashing);
    }

    // A MotoBug near enough plays its waking clip, whose event sets it moving along the track.
    [Fact]
    public void AMotoBugMovesOnceTheRunnerComesNear()
    {
        StartRun("Enemies1");
        Game.Until(() => Object.FindObjectsOfType<Enemy>().Any(enemy => enemy.m_kind == Enemy.Kind.MotoBug), 300);
        Enemy motoBug = Object.FindObjectsOfType<Enemy>().First(enemy => enemy.m_kind == Enemy.Kind.MotoBug);
        float z = motoBug.transform.position.z;

        Game.Until(() => motoBug.transform.position.z > z + 2.0f || Runner.MainTrackMovementController.IsDeadState, 450);

        Assert.True(motoBug.transform.position.z > z + 2.0f);
    }

    // The bee's attack, fired as the runner comes near, kills the runner before it reaches the bee.
    [Fact]
    public void TheBeesAttackKillsTheRunner()
    {
        StartRun("Plain1");
        Game.Frames(10);
        Enemy source = TrackResourcesManager.ObjectPools.GetPrefab("EnemyBeeWithAttack").GetComponent<Enemy>();
        Enemy bee = Enemy.Spawn(source, TrackResourcesManager.ObjectPools, Runner.CurrentSegment.transform);
        bee.transform.position = Runner.transform.position + Runner.transform.rotation * new Vector3(0.0f, 0.0f, 30.0f);

        Game.Until(() => Runner.MainTrackMovementController.IsDeadState, 150);

        Assert.True(bee.gameObject.activeSelf);
        Assert.True(bee.transform.position.z - Runner.CurrentPosition.z > 2.0f);
    }
}
