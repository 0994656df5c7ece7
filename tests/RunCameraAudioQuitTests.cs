/*
 * In a run the camera blends between its views, the music and sounds follow the
 * run and the pages, quitting stops the runner and forgets the event, the results give the next
 * distance target in km, and the jump tutorial rewinds a runner who trips.
 */
using System.Linq;
using SonicDash;
using SonicDash.Audio;
using SonicDash.Cameras;
using SonicDash.Constants;
using SonicDash.Events;
using SonicDash.FTUE;
using SonicDash.Objects;
using SonicDash.Player;
using SonicDash.Track;
using SonicDash.UI;
using SonicDash.UI.Content;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunCameraAudioQuitTests
{
    /// <summary>
    /// Counts camera blends that finish while it is registered. Nothing in this class calls the
    /// handler. The count rises only when a CameraTransitionComplete event reaches it after
    /// HLEventDispatch.RegisterInterest, so it starts at zero for each test.
    /// </summary>
    private class Listener
    {
        public int BlendsDone;

        private void Event_CameraTransitionComplete(CameraStateMachine.Transitions transition)
        {
            BlendsDone++;
        }
    }

    private static Character Runner
    {
        get { return Team.Instance.CurrentCharacter; }
    }

    private static AudioSource Music
    {
        get { return MonoSingleton<MusicManager>.Instance.GetComponent<AudioSource>(); }
    }

    /// <summary>
    /// Reads a non-public instance field by reflection, looking it up on the object's runtime type.
    /// If no such field is found, GetField returns null and the GetValue call throws
    /// NullReferenceException.
    /// </summary>
    private static object Field(object target, string name)
    {
        return target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);
    }

    // Boots to the landing page, with the tutorials to do or done (then with the line-up given, if any).
    private static void BootToLanding(bool tutorialsDone, params CharacterDefines.Type[] slots)
    {
        Game.Boot();
        if (tutorialsDone)
        {
            // The state is written inside the using block, before the menu opens, so the landing
            // page is built from the new profile.
            using (PlayerStateWriter writer = new PlayerStateWriter("test profile"))
            {
                // Passing -1 sets every bit, so the completed-phase mask and the unlock mask cover
                // everything. No tutorial phase is left active.
                writer.PlayerState.SetActiveFTUEPhases(0);
                writer.PlayerState.SetCompletedFTUEPhases(-1);
                writer.PlayerState.SetCharacterUnlocks(-1);
                // An empty params array keeps the profile's own line-up.
                if (slots.Length > 0)
                {
                    writer.PlayerState.SetCharacterSlots(slots);
                }
            }
        }
        Game.Tap<OpenMenuPage>(page => page.OpenPage());
        // The wait needs both the landing page ID and CanLeaveCurrentPage, so the next tap does
        // not arrive while the page is still changing.
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.landing && MenuSystem.Instance.CanLeaveCurrentPage(), 300);
    }

    private static void StartRun()
    {
        Game.Tap<LandingPage>(landing => landing.StartGame());
        // The run counts as started only once the runner also accepts input, so the swipes sent
        // later are not dropped.
        Game.Until(() => GameFlow.Instance.RunInProgress && Runner.EnableInput, 900);
    }

    private static Text PageText(int page, string name)
    {
        // Passing true includes inactive children. First throws if no Text has that name.
        return GuiPageRegistry.Instance.GetGuiPageIfLoaded<GuiPage>(page).GetComponentsInChildren<Text>(true).First(text => text.name == name);
    }

    // At a fork into the tunnel: the camera swings round the team and then says so; the junction
    // music plays until a team-mate takes over, then the zone music comes back.
    [Fact]
    public void AtAJunctionTheCameraSwingsRoundTheTeamToTheJunctionMusic()
    {
        // This line-up gives the runner team-mates, which the swap at the fork needs.
        BootToLanding(true, CharacterDefines.Type.Tails, CharacterDefines.Type.Sonic, CharacterDefines.Type.Knuckles);
        StartRun();
        AudioClip zoneMusic = Music.clip;
        // Invincibility keeps the runner alive on the way to the fork, which may take up to 1200.
        MonoSingleton<CharacterDefaultParameters>.Instance.m_characterParameters.m_debugInvincible = true;
        // The private junction timer is zeroed so a fork is expected within the wait below.
        Scene.Set(TracksManager.Instance, "m_timeNextJunction", 0.0);
        Listener listener = new Listener();
        // The listener is registered only after the run has started, so blends from the start of
        // the run are not counted. The zero asserted below depends on this.
        HLEventDispatch.RegisterInterest("CameraTransitionComplete", listener);
        Game.Until(() => Runner.CurrentSegment.SegmentType.ToString().StartsWith("Fork"), 1200);
        // The swipe goes to the fork's side. Any fork other than ForkRight gets "left".
        EngineLoop.Swipe(Runner.CurrentSegment.SegmentType == TrackSegment.Type.ForkRight ? "right" : "left");

        Game.Until(() => CameraStateMachine.Instance.IsInState(CameraStates.TeamSwapping), 300);
        // One frame into TeamSwapping, the camera must be blending but must not yet have reported
        // a finished blend.
        Game.Frames(1);
        Assert.True(CameraController.Instance.isCameraTransitioning());
        Assert.Equal(0, listener.BlendsDone);
        // Exactly one finished blend is expected within 60.
        Game.Until(() => listener.BlendsDone == 1, 60);
        // Assert.Same compares references, so the clip playing must be the very object held in the
        // manager's private field.
        Assert.Same(Field(MonoSingleton<MusicManager>.Instance, "m_junctionMusic"), Music.clip);

        // The runner is already at the swap, so this swipe picks the team-mate.
        EngineLoop.Swipe("right");
        // The check uses exact float equality, so the zone music must be back at volume 1.0
        // exactly, not just close to it.
        Game.Until(() => Music.clip == zoneMusic && Music.volume == 1.0f, 60);
        // Unregistering stops the listener from outliving the test.
        HLEventDispatch.UnregisterAllInterests(listener);
        Assert.False(Game.ExceptionLogged());
    }

    // Page buttons click with their sound; the bee's beam hums while it is on and not paused; a
    // mission done lowers the music for a while.
    [Fact]
    public void ButtonsClickTheBeeHumsAndAMissionLowersTheMusic()
    {
        BootToLanding(true);
        CommonAudio common = MonoSingleton<CommonAudio>.Instance;
        // The button is clicked directly with null event data. The click sound must be playing in
        // the same frame, before any wait.
        GuiPageRegistry.Instance.LoadPage<MenuPage>((int)MenuPageIdentifier.landing).transform.Find("settings").GetComponent<Button>().OnPointerClick(null);
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), source => source.clip == common.GetClip(CommonAudio.AudioType.ButtonPositive) && source.isPlaying);
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.settings && MenuSystem.Instance.CanLeaveCurrentPage(), 60);
        Object.FindObjectOfType<OpenPreviousMenuPage>().GetComponent<Button>().OnPointerClick(null);
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), source => source.clip == common.GetClip(CommonAudio.AudioType.ButtonNegative) && source.isPlaying);
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.landing && MenuSystem.Instance.CanLeaveCurrentPage(), 60);

        StartRun();
        MonoSingleton<CharacterDefaultParameters>.Instance.m_characterParameters.m_debugInvincible = true;
        // Invincibility is set before the bee appears, so the test can watch the hum without the
        // run ending.
        Enemy bee = Enemy.Spawn(TrackResourcesManager.ObjectPools.GetPrefab("EnemyBeeWithAttack").GetComponent<Enemy>(), TrackResourcesManager.ObjectPools, Runner.CurrentSegment.transform);
        // The offset is in the runner's frame: one lane to the side and 60 ahead. Multiplying by
        // the rotation turns it into a world offset.
        bee.transform.position = Runner.transform.position + Runner.transform.rotation * new Vector3(TrackPiece.LaneWidth, 0.0f, 60.0f);
        AudioSource hum = bee.GetComponent<AudioSource>();
        Game.Frames(2);
        // Two frames after spawning, the bee must still be silent. The hum has to start later,
        // within 120.
        Assert.False(hum.isPlaying);
        Game.Until(() => hum.isPlaying, 120);
        Assert.Equal(MonoSingleton<GlobalSettings>.Instance.SfxVolume, hum.volume);
        // The hum must stop within one frame of the pause and restart within one frame of the
        // unpause.
        PauseSystem.Instance.RequestPause(false);
        Game.Frames(1);
        Assert.False(hum.isPlaying);
        PauseSystem.Instance.RequestUnpause();
        Game.Frames(1);
        Assert.True(hum.isPlaying);
        // The hum then ends with no pause involved.
        Game.Until(() => !hum.isPlaying, 120);

        // The music must be at full volume first, so the drop to 0.3 below can only come from the
        // completed mission.
        Game.Until(() => Music.volume == 1.0f, 60);
        SonicDash.Missions.MissionManager missions = MonoSingleton<SonicDash.Missions.MissionManager>.Instance;
        missions.Completed(missions.GetCurrentMission(true));
        Game.Frames(10);
        // The third argument sets the precision, so 0.3 is compared to 3 decimal places.
        Assert.Equal(0.3f, Music.volume, 3);
        Game.Until(() => Music.volume == 1.0f, 120);
        Assert.False(Game.ExceptionLogged());
    }

    // After an event run, a free run is no event run: its pause page shows no event, and quitting
    // from it stops the runner.
    [Fact]
    public void QuittingAFreeRunAfterAnEventRunStopsTheRunnerAndShowsNoEvent()
    {
        BootToLanding(true);
        System.Collections.Generic.List<Event> events = new System.Collections.Generic.List<Event>();
        // The list is cleared before each attempt, so the count comes from a single
        // GetVisibleEvents call.
        Game.Until(() => { events.Clear(); EventsController.Instance.GetVisibleEvents(events); return events.Count > 0; }, 300);
        EventEnterDialog.EventCommence(events[0]);
        Game.Until(() => GameFlow.Instance.RunInProgress && Runner.EnableInput, 900);
        Game.Frames(30);
        Runner.MainTrackMovementController.Die(true);
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.results && MenuSystem.Instance.CanLeaveCurrentPage(), 600);
        // The finished event must be the same object that was entered.
        Assert.Same(events[0], EventsController.Instance.EventRunEnded);
        Game.Tap<OpenMenuPage>(page => page.OpenPage());
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.landing && MenuSystem.Instance.CanLeaveCurrentPage(), 300);

        StartRun();
        // Starting a free run must clear the ended event straight away.
        Assert.Null(EventsController.Instance.EventRunEnded);
        Game.Tap<PauseButton>(button => button.Press());
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.pause, 60);
        Assert.Null(EventsController.Instance.LastActiveEvent);
        Assert.Equal("", PageText((int)MenuPageIdentifier.pause, "Label").text);
        Game.Tap<RequestPause>(pause => pause.Quit());
        // The position is taken right after Quit. Any movement in the next 30 frames fails the
        // test.
        Vector3 stopped = Runner.transform.position;
        Game.Frames(30);
        Assert.Equal(stopped, Runner.transform.position);
        Assert.False(Game.ExceptionLogged());
    }

    // The results page gives the next distance target in kilometres.
    [Fact]
    public void ResultsGiveTheNextTargetInKilometres()
    {
        BootToLanding(true);
        StartRun();
        Runner.MainTrackMovementController.Die(true);
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.results && MenuSystem.Instance.CanLeaveCurrentPage(), 600);
        Game.Frames(60);
        // The pattern is anchored at both ends. A whole number must sit directly before "km", with
        // no decimals and no space.
        Assert.Matches("^Next target: [0-9]+km$", PageText((int)MenuPageIdentifier.results, "Target").text);
    }

    // A trip at the jump prompt takes the runner back before the prompt, which shows again with the
    // same message; the tutorial completes after the jump is cleared.
    [Fact]
    public void ATripInTheJumpTutorialRewindsToThePromptUntilTheJumpIsCleared()
    {
        // Tutorials are left to do, so the run starts the gameplay tutorial with its jump prompt.
        BootToLanding(false);
        StartRun();
        // LoadPage gives the overlay's transform up front, so its message can be checked each time
        // the prompt opens.
        Transform prompt = GuiPageRegistry.Instance.LoadPage<OverlayPage>((int)OverlayPageIdentifier.gesture_up).transform;
        Game.Until(() => OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.gesture_up), 600);
        Assert.True(prompt.Find("MessageA").gameObject.activeSelf);
        // Progress is saved while the prompt is showing, so the rewind can be shown to land before
        // it.
        float promptAt = Runner.CurrentSegmentProgression;

        // No swipe is sent, so the runner trips. The waits check the order: the rewind starts, the
        // prompt closes during it, then the rewind ends.
        Game.Until(() => Runner.IsRewinding, 300);
        Game.Until(() => !OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.gesture_up), 30);
        Game.Until(() => !Runner.IsRewinding, 60);
        Assert.True(Runner.CurrentSegmentProgression < promptAt);
        Assert.False(FTUEManager.Instance.IsPhaseComplete(FTUEManager.Phase.Tutorial_Gameplay));
        Game.Until(() => OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.gesture_up), 60);
        Assert.True(prompt.Find("MessageA").gameObject.activeSelf);

        // The jump is swiped only once progress passes 0.45.
        Game.Until(() => Runner.CurrentSegmentProgression > 0.45f, 300);
        EngineLoop.Swipe("up");
        Game.Until(() => FTUEManager.Instance.IsPhaseComplete(FTUEManager.Phase.Tutorial_Gameplay), 300);
        Assert.False(Game.ExceptionLogged());
    }

    // Error paths: a rewind cut short by quitting the run leaves the runner where it stopped.
    [Fact]
    public void AQuitDuringTheRewindLeavesTheRunnerStopped()
    {
        BootToLanding(false);
        StartRun();
        // Without any input the runner trips, so a rewind is expected within 900.
        Game.Until(() => Runner.IsRewinding, 900);
        Game.Tap<PauseButton>(button => button.Press());
        Game.Tap<RequestPause>(pause => pause.Quit());
        Vector3 stopped = Runner.transform.position;
        Game.Frames(60);
        Assert.Equal(stopped, Runner.transform.position);
        // Besides the unchanged position, the movement controller itself must be switched off.
        Assert.False(Runner.MainTrackMovementController.Enabled);
        Assert.False(Game.ExceptionLogged());
    }
}
