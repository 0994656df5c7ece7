/*
 * The run as a player plays it (runner, scoring, dash, abilities, hits, team swap, enerbeam,
 * cameras, music, pause). Each test boots, starts a free run from the landing page and drives it
 * with swipes, taps and the track objects the generator would place ahead of the runner.
 */
using SonicDash;
using SonicDash.AgeLimit;
using SonicDash.Audio;
using SonicDash.Cameras;
using SonicDash.Constants;
using SonicDash.Gameplay;
using SonicDash.Objects;
using SonicDash.Player;
using SonicDash.Templates;
using SonicDash.Track;
using SonicDash.UI;
using SonicDash.UI.Content;
using UnityEngine;
using Xunit;

public class GameplayTests
{
    private static Character Runner
    {
        get { return Team.Instance.CurrentCharacter; }
    }

    // A profile past the tutorials with the given line-up (middle slot leads), then a free run.
    private static void StartRun(params CharacterDefines.Type[] slots)
    {
        StartRun(1.0f, new string[0], slots);
    }

    // The main track's sections (if any) are generated in order.
    private static void StartRun(float globalMultiplier, string[] sections, params CharacterDefines.Type[] slots)
    {
        Game.Boot();
        using (PlayerStateWriter writer = new PlayerStateWriter("test profile"))
        {
            writer.PlayerState.SetGlobalMultiplier(globalMultiplier);
            writer.PlayerState.SetActiveFTUEPhases(0);
            writer.PlayerState.SetCompletedFTUEPhases(-1);
            writer.PlayerState.SetCharacterUnlocks(-1);
            if (slots.Length > 0)
            {
                writer.PlayerState.SetCharacterSlots(slots);
            }
        }
        Random.InitState(1);
        Game.Tap<OpenMenuPage>(p => p.OpenPage());
        Game.Frames(30);
        if (sections.Length > 0)
        {
            TracksManager.Instance.SetOrderedGameplayForTrack(Track.Type.Main, System.Array.ConvertAll(sections, TemplateSection.Load), true, true);
        }
        Game.Tap<LandingPage>(p => p.StartGame());
        Game.Until(() => GameFlow.Instance.RunInProgress && Runner.EnableInput, 600);
        // The intro cutscene (slow start, its own camera) ends in the follow camera.
        Game.Until(() => CameraStateMachine.Instance.IsInState(CameraStates.Following), 300);
    }

    private static void Swipe(string direction)
    {
        EngineLoop.Swipe(direction);
        Game.Frames(6);
    }

    private static void DoubleTap()
    {
        EngineLoop.Tap(new Vector2(100.0f, 100.0f));
        Game.Frames(3);
        EngineLoop.Tap(new Vector2(100.0f, 100.0f));
        Game.Frames(3);
    }

    // Places a track object (by its pool name) ahead of the runner, as the generator spawns one.
    private static GameObject PlaceAhead(string name, float ahead, float side = 0.0f)
    {
        TrackSegment segment = Runner.CurrentSegment;
        GameObject placed;
        TrackObstacle obstacle = TrackResourcesManager.TrackPools.GetPrefab(name) != null ? TrackResourcesManager.TrackPools.GetPrefab(name).GetComponent<TrackObstacle>() : null;
        if (obstacle != null)
        {
            placed = TrackObstacle.SpawnAndPlaceObstacleLike(obstacle, segment.gameObject, Vector3.zero, Quaternion.identity).gameObject;
        }
        else
        {
            GameObject prefab = TrackResourcesManager.ObjectPools.GetPrefab(name);
            placed = prefab.GetComponent<Enemy>() != null ? Enemy.Spawn(prefab.GetComponent<Enemy>(), TrackResourcesManager.ObjectPools, segment.transform).gameObject
                : PowerUp.Spawn(prefab.GetComponent<PowerUp>(), TrackResourcesManager.ObjectPools, segment.transform, true).gameObject;
        }
        placed.transform.position = Runner.transform.position + Runner.transform.rotation * new Vector3(side, 0.0f, ahead);
        return placed;
    }

    private static long Stat(PlayerStats.Stat stat)
    {
        return MonoSingleton<PlayerStats>.Instance.GetStat(stat);
    }

    [Fact]
    public void RunnerChangesLaneJumpsRollsAndDiesOnAnObstacle()
    {
        StartRun();
        Vector3 start = Runner.transform.position;
        Game.Frames(10);
        Assert.True(Runner.transform.position.z > start.z + 1.0f);
        Transform camera = CameraController.Instance.MainCamera.transform;
        Assert.True(CameraController.Instance.MainCamera.enabled);
        Assert.InRange(Runner.transform.position.z - camera.position.z, 2.0f, 30.0f);
        Assert.True(camera.position.y > Runner.transform.position.y);

        Swipe("right");
        Game.Frames(10);
        Assert.Equal(TrackPiece.Lane.Right, Runner.CurrentLane);
        Swipe("left");
        Game.Frames(10);
        Assert.Equal(TrackPiece.Lane.Middle, Runner.CurrentLane);

        Swipe("up");
        Assert.True(Runner.MainTrackMovementController.IsJumping);
        Game.Until(() => Runner.transform.position.y > 1.0f, 10);
        Game.Until(() => !Runner.MainTrackMovementController.IsJumping, 60);
        Assert.Equal(0.0f, Runner.transform.position.y, 3);

        Swipe("down");
        Assert.True(Runner.MainTrackMovementController.IsRolling);
        Game.Until(() => !Runner.MainTrackMovementController.IsRolling, 60);

        Assert.True(OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.ingame_floating_score));
        PlaceAhead("Block", 6.0f);
        Game.Until(() => Runner.MainTrackMovementController.IsDeadState, 30);
        Game.Until(() => !GameFlow.Instance.RunInProgress, 150);
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.results, 300);
        Assert.False(OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.ingame_floating_score));
        Assert.False(Game.ExceptionLogged());
    }

    [Fact]
    public void ScoreCountsDistanceAndRingsTimesTheMultiplierAndKeepsTheNewBest()
    {
        StartRun(2.0f, new string[0]);
        Game.Until(() => Scoring.Instance.CurrentHeldRings > 0, 300);
        Game.Frames(5);
        Scoring scoring = Scoring.Instance;
        Assert.Equal(Stat(PlayerStats.Stat.DistanceRun_Run) * 2, scoring.GetTotalScoreFromCriteria(Scoring.ScoreCriteria.DistanceCovered));
        Assert.Equal(Stat(PlayerStats.Stat.RingsCollected_Run) * 10 * 2, scoring.GetTotalScoreFromCriteria(Scoring.ScoreCriteria.RingsCollected));

        PlaceAhead("Block", 4.0f);
        Game.Until(() => !GameFlow.Instance.RunInProgress, 200);
        Assert.True(scoring.NewBestScore);
        Assert.Equal(scoring.GetTotalScore(), PlayerState.Instance.BestScore);
        Assert.Equal(Stat(PlayerStats.Stat.RingsBanked_Run), Stat(PlayerStats.Stat.RingsCollected_Run));
    }

    // A near miss scores and starts a combo, which breaks when no step follows within its window.
    [Fact]
    public void NearMissScoresAndStartsACombo()
    {
        StartRun();
        PlaceAhead("Block", 6.0f, -TrackPiece.LaneWidth);
        Game.Until(() => Stat(PlayerStats.Stat.NearMiss_Run) == 1, 60);
        Assert.Equal(1, Combo.Instance.ComboCount);
        Assert.Equal(25, Scoring.Instance.GetTotalScoreFromCriteria(Scoring.ScoreCriteria.NearMiss));
        Assert.Equal(20, Scoring.Instance.GetTotalScoreFromCriteria(Scoring.ScoreCriteria.Combo));
        Game.Until(() => Combo.Instance.ComboCount == 0, 40);
        Assert.Equal(1, Combo.Instance.MaxComboAmountThisRun);
    }

    [Fact]
    public void JumpingOverAnObstacleCountsAndSurvives()
    {
        StartRun();
        PlaceAhead("Low", 7.0f);
        Swipe("up");
        Game.Until(() => Stat(PlayerStats.Stat.JumpedObstacle_Run) == 1, 40);
        Assert.False(Runner.MainTrackMovementController.IsDeadState);
        Assert.Equal(0, Stat(PlayerStats.Stat.NearMiss_Run));
    }

    // A full meter and a double tap start the dash: faster, through obstacles, enemies ahead
    // smashed for rings, the dash camera; it drains over the dash time.
    [Fact]
    public void DashFromAFullMeterSmashesAheadAndEnds()
    {
        StartRun();
        Game.Frames(20);
        DoubleTap();
        Assert.False(Dashing.Instance.IsDashing);

        Dashing.Instance.IncreaseCharge(100.0f);
        Game.Frames(2);
        DoubleTap();
        Assert.True(Dashing.Instance.IsDashing);
        Assert.True(CameraStateMachine.Instance.IsInState(CameraStates.Dashing));
        Assert.Equal(1, Stat(PlayerStats.Stat.UsedDash_Run));

        int rings = Scoring.Instance.CurrentHeldRings;
        GameObject enemy = PlaceAhead("EnemyCrab", 12.0f);
        PlaceAhead("Block", 15.0f);
        Game.Frames(2);
        Assert.False(enemy.activeSelf);
        Assert.True(Scoring.Instance.CurrentHeldRings >= rings + 5);
        Assert.Equal(50, Scoring.Instance.GetTotalScoreFromCriteria(Scoring.ScoreCriteria.EnemiesDestroyed));
        Assert.Equal(1, Stat(PlayerStats.Stat.EnemiesDestroyed_Run));
        Game.Frames(30);
        Assert.False(Runner.MainTrackMovementController.IsDeadState);
        Assert.Equal(1, Stat(PlayerStats.Stat.SmashedObjectsDuringDash_Run));
        Assert.True(Combo.Instance.ComboCount >= 2);
        Assert.Equal(1.5f, Runner.MainTrackMovementController.SpeedMultiplier, 3);

        Game.Until(() => !Dashing.Instance.IsDashing, 150);
        Game.Frames(1);
        Assert.True(CameraStateMachine.Instance.IsInState(CameraStates.Following));
        Assert.Equal(1.0f, Runner.MainTrackMovementController.SpeedMultiplier, 3);
    }

    [Fact]
    public void PauseStopsTheRunResumeGoesOnQuitReturnsToSplash()
    {
        StartRun();
        Game.Tap<PauseButton>(p => p.Press());
        Vector3 paused = Runner.transform.position;
        Game.Frames(10);
        Assert.Equal(paused, Runner.transform.position);
        Assert.Equal((int)MenuPageIdentifier.pause, MenuSystem.Instance.CurrentPageID);
        Swipe("right");
        Assert.Equal(TrackPiece.Lane.Middle, Runner.CurrentLane);

        Game.Tap<RequestPause>(p => p.Unpause());
        Game.Until(() => MenuSystem.Instance.CurrentPageID == 0, 30);
        Assert.True(Runner.transform.position.z > paused.z);

        Game.Tap<PauseButton>(p => p.Press());
        Game.Tap<RequestPause>(p => p.Quit());
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.splash, 60);
        Assert.False(GameFlow.Instance.RunInProgress);
        Assert.False(PauseSystem.Instance.IsPaused);
        Assert.Equal(1.0f, Time.timeScale);
    }

    // At a fork the runner takes the lane into the tunnel: the held rings are banked, the
    // team-mates run in beside the runner, a swipe hands the run to the one on that side and the
    // tunnel's end closes the stage.
    [Fact]
    public void TeamSwapAtAStageChange()
    {
        StartRun(CharacterDefines.Type.Tails, CharacterDefines.Type.Sonic, CharacterDefines.Type.Knuckles);
        MonoSingleton<CharacterDefaultParameters>.Instance.m_characterParameters.m_debugInvincible = true;
        Scene.Set(TracksManager.Instance, "m_timeNextJunction", 0.0);
        Game.Until(() => Runner.CurrentSegment.SegmentType.ToString().StartsWith("Fork"), 1200);
        Swipe(Runner.CurrentSegment.SegmentType == TrackSegment.Type.ForkRight ? "right" : "left");
        int held = Scoring.Instance.CurrentHeldRings;
        Game.Until(() => Stat(PlayerStats.Stat.RingsBanked_Run) > 0, 150);
        Assert.Equal(held, Stat(PlayerStats.Stat.RingsBanked_Run));

        Game.Until(() => CameraStateMachine.Instance.IsInState(CameraStates.TeamSwapping), 150);
        Assert.False(Runner.EnableInput);
        Game.Frames(20);
        Swipe("right");
        Assert.Equal(CharacterDefines.Type.Knuckles, Team.Instance.CurrentCharacterType);

        Game.Until(() => Stat(PlayerStats.Stat.Stages_Run) == 1, 400);
        Assert.True(Runner.EnableInput);
        Assert.True(CameraStateMachine.Instance.IsInState(CameraStates.Following));
        Game.Frames(60);
        Assert.True(Scoring.Instance.GetCharacterScore(CharacterDefines.Type.Knuckles) > 0);
        Assert.False(Game.ExceptionLogged());
    }

    private static void PlacePowerUpAhead(PowerUp.Type type, float ahead)
    {
        Scene.Set(PlaceAhead("PowerUp", ahead).GetComponent<PowerUp>(), "m_powerUpType", type);
    }

    // A shield takes one hit; the short invincibility after it passes, and the next hit kills.
    [Fact]
    public void ShieldTakesOneHit()
    {
        StartRun();
        PlacePowerUpAhead(PowerUp.Type.Shield, 4.0f);
        PlaceAhead("Block", 10.0f);
        Game.Until(() => Stat(PlayerStats.Stat.CollectedPowerup_Run) == 1, 30);
        Game.Until(() => Runner.Invincibility.Invincible, 30);
        Assert.False(Runner.MainTrackMovementController.IsDeadState);
        Game.Until(() => !Runner.Invincibility.Invincible, 200);
        PlaceAhead("Block", 4.0f);
        Game.Until(() => Runner.MainTrackMovementController.IsDeadState, 30);
    }

    // Sticks' ability: the first death revives, with a spell of invincibility; the second ends the run.
    [Fact]
    public void BonusReviveBringsSticksBackOnce()
    {
        StartRun(CharacterDefines.Type.None, CharacterDefines.Type.Sticks, CharacterDefines.Type.None);
        PlaceAhead("Block", 4.0f);
        Game.Until(() => Stat(PlayerStats.Stat.FreeCharacterAbilityRevive_Run) == 1, 150);
        Assert.True(Runner.Invincibility.Invincible);
        Game.Until(() => !Runner.Invincibility.Invincible && !Runner.MainTrackMovementController.IsResurrecting(), 300);
        Assert.True(GameFlow.Instance.RunInProgress);
        PlaceAhead("Block", 4.0f);
        Game.Until(() => !GameFlow.Instance.RunInProgress, 150);
    }

    // Knuckles' slam (swipe down in a jump) knocks out the enemies around him, in any lane.
    [Fact]
    public void KnucklesSlamKnocksOutEnemiesAround()
    {
        StartRun(CharacterDefines.Type.None, CharacterDefines.Type.Knuckles, CharacterDefines.Type.None);
        GameObject near = PlaceAhead("EnemyBee", 14.0f, TrackPiece.LaneWidth);
        GameObject far = PlaceAhead("EnemyBee", 45.0f, -TrackPiece.LaneWidth);
        Swipe("up");
        Swipe("down");
        Game.Until(() => Runner.MainTrackMovementController.IsRolling, 30);
        Game.Until(() => !near.activeSelf, 30);
        Assert.True(far.activeSelf);
        Assert.Equal(1, Stat(PlayerStats.Stat.EnemiesDestroyed_Run));
    }

    // Three rings in the lane, from ahead of the runner on, as the generator lays a streak.
    private static LightWeightRingStreak PlaceRings(TrackPiece.Lane lane, float ahead)
    {
        nwPrefabPool pools = TrackResourcesManager.ObjectPools;
        LightWeightRingStreak streak = pools.Spawn(pools.GetPool("RingStreak")).GetComponent<LightWeightRingStreak>();
        TrackSegment segment = Runner.CurrentSegment;
        streak.transform.SetParent(segment.transform, false);
        streak.Place(segment, lane, Runner.CurrentSegmentProgression + ahead / segment.Length, 3);
        return streak;
    }

    // Rings in another lane are passed by; Tails pulls them in while he dashes, and the magnet
    // power-up pulls them in for anyone.
    [Fact]
    public void TailsDashAndTheMagnetPullInRingsFromOtherLanes()
    {
        StartRun(CharacterDefines.Type.None, CharacterDefines.Type.Tails, CharacterDefines.Type.None);
        LightWeightRingStreak passed = PlaceRings(TrackPiece.Lane.Left, 5.0f);
        Game.Frames(30);
        Assert.Equal(3, passed.GetNumOfActiveRings());

        Dashing.Instance.IncreaseCharge(100.0f);
        Game.Frames(2);
        DoubleTap();
        LightWeightRingStreak dashed = PlaceRings(TrackPiece.Lane.Left, 10.0f);
        Game.Until(() => dashed.GetNumOfActiveRings() == 0, 30);
        Game.Until(() => !Dashing.Instance.IsDashing, 150);

        PlacePowerUpAhead(PowerUp.Type.Magnet, 4.0f);
        LightWeightRingStreak pulled = PlaceRings(TrackPiece.Lane.Right, 12.0f);
        Game.Until(() => pulled.GetNumOfActiveRings() == 0, 30);
    }

    // A mine in the left lane, on the segment it lies on, as the generator places one.
    private static TrackObstacle PlaceMine(float ahead)
    {
        TrackObstacle mine = PlaceAhead("Mine", ahead, -TrackPiece.LaneWidth).GetComponent<TrackObstacle>();
        TrackSegment segment = Runner.CurrentSegment;
        float along = Runner.CurrentSegmentProgression * segment.Length + ahead;
        while (along > segment.Length)
        {
            along -= segment.Length;
            segment = Runner.CurrentTrack.GetNextSegment(segment);
        }
        mine.transform.SetParent(segment.transform, true);
        segment.AddPlaceable(mine);
        return mine;
    }

    // Shadow's slam sends out a wave that blows up the mines and enemies it reaches; a mine blown
    // up sets off the mines near it.
    [Fact]
    public void ShadowSlamSweepsAwayMinesAndEnemies()
    {
        StartRun(CharacterDefines.Type.None, CharacterDefines.Type.Shadow, CharacterDefines.Type.None);
        TrackObstacle near = PlaceMine(12.0f);
        TrackObstacle chained = PlaceMine(26.0f);
        GameObject enemy = PlaceAhead("EnemyBee", 14.0f, TrackPiece.LaneWidth);
        Swipe("up");
        Swipe("down");
        Game.Until(() => !near.gameObject.activeSelf && !enemy.activeSelf, 40);
        Assert.True(chained.gameObject.activeSelf);
        Game.Until(() => !chained.gameObject.activeSelf, 40);
        Assert.Equal(2, Stat(PlayerStats.Stat.MinesDestroyed_Run));
        Assert.Equal(1, Stat(PlayerStats.Stat.EnemiesDestroyed_Run));
    }

    // Running into a low obstacle is a stumble, not a death: it breaks the combo, but not Amy's.
    [Theory]
    [InlineData(CharacterDefines.Type.Sonic, 0)]
    [InlineData(CharacterDefines.Type.Amy, 1)]
    public void AStumbleBreaksTheComboButNotAmys(CharacterDefines.Type character, int combo)
    {
        StartRun(CharacterDefines.Type.None, character, CharacterDefines.Type.None);
        PlaceAhead("Block", 6.0f, -TrackPiece.LaneWidth);
        Game.Until(() => Combo.Instance.ComboCount == 1, 60);
        PlaceAhead("Low", 3.0f);
        Game.Until(() => Runner.Invincibility.Invincible, 20);
        Assert.False(Runner.MainTrackMovementController.IsDeadState);
        Assert.Equal(combo, Combo.Instance.ComboCount);
    }

    // The landing page's turbo charger: a rewarded advert adds the first prize of the sequence (+2)
    // to the score multiplier, and the next run scores with it; with no advert to show, no prize.
    [Fact]
    public void TurboChargerAdvertBoostsTheNextRun()
    {
        MoPub.HasFill = true;
        try
        {
            Game.Boot();
            MonoSingleton<AgeLimitManager>.Instance.SetPlayersAge(20);
            Game.Tap<OpenMenuPage>(p => p.OpenPage());
            Game.Frames(30);
            Game.Tap<OpenDialogPage>(p => p.OpenPage());
            Game.Until(() => DialogSystem.Instance.IsPageOpen(DialogPageIdentifier.turbo_charger), 100);
            Game.Tap<TurboChargerDialog>(d => d.TriggerTurboChargeAd());
            Assert.Equal(2.0f, TurboCharger.Instance.GetCurrentTurboChargeAdditionalMultiplier());
            Assert.Equal("x3", Object.FindObjectOfType<TurboChargerHelper>().BoostedGlobalMultiplierString);

            MoPub.HasFill = false;
            Game.Tap<TurboChargerDialog>(d => d.TriggerTurboChargeAd());
            Assert.Equal(1, Stat(PlayerStats.Stat.TurboChargeRewarded_TotalProfile));
        }
        finally
        {
            MoPub.HasFill = false;
        }
        Game.Tap<TurboChargerDialog>(d => d.Close());
        Game.Tap<LandingPage>(p => p.StartGame());
        Game.Until(() => GameFlow.Instance.RunInProgress, 600);
        Game.Frames(30);
        Assert.Equal(Stat(PlayerStats.Stat.DistanceRun_Run) * 3, Scoring.Instance.GetTotalScoreFromCriteria(Scoring.ScoreCriteria.DistanceCovered));
        Assert.False(Game.ExceptionLogged());
    }

    // The menus play the menu music; the run's HUD fades over to the zone music.
    [Fact]
    public void MusicChangesFromMenusToTheRun()
    {
        Game.Boot();
        AudioSource music = MonoSingleton<MusicManager>.Instance.GetComponent<AudioSource>();
        Assert.False(music.isPlaying);
        Game.Tap<OpenMenuPage>(p => p.OpenPage());
        Game.Frames(30);
        AudioClip menuMusic = music.clip;
        Assert.NotNull(menuMusic);
        Assert.True(music.isPlaying);

        Game.Tap<LandingPage>(p => p.StartGame());
        Game.Until(() => GameFlow.Instance.RunInProgress, 600);
        Game.Frames(40);
        Assert.NotNull(music.clip);
        Assert.NotSame(menuMusic, music.clip);
        Assert.True(music.isPlaying && music.loop);
        Assert.Equal(1.0f, music.volume);
    }

    // The enerbeam power-up the track places: the runner jumps up to the beam, rides it on the beam
    // camera and drops back onto the main track at its end.
    [Fact]
    public void EnerbeamRideAndBack()
    {
        StartRun(1.0f, new[] { "EnerbeamPowerUp" });
        MonoSingleton<CharacterDefaultParameters>.Instance.m_characterParameters.m_debugInvincible = true;
        Game.Until(() => Runner.MainTrackMovementController.IsJumpingToEnerbeam(), 1200);
        Game.Until(() => Runner.isOnEnerbeam(), 60);
        Assert.True(CameraStateMachine.Instance.IsInState(CameraStates.EnerBeamFollowing));
        Game.Frames(30);
        Assert.True(Runner.transform.position.y > 5.0f);
        Assert.True(Stat(PlayerStats.Stat.EnerbeamDistance_Run) > 0);

        Game.Until(() => !Runner.isOnEnerbeam(), 400);
        Assert.True(CameraStateMachine.Instance.IsInState(CameraStates.Following));
        Game.Until(() => !Runner.MainTrackMovementController.IsFallingState, 90);
        Assert.Equal(Track.Type.Main, Runner.CurrentTrack.TrackType);
        Assert.Equal(0.0f, Runner.transform.position.y, 3);
        Assert.True(GameFlow.Instance.RunInProgress);
    }
}
