/*
 * A run's boss, HUD labels, next friend score and info bar, driven from the start as a player
 * would: a boss event entered from its info page, a free run from the landing page.
 */
using System.Linq;
using System.Text.Json.Nodes;
using SonicDash;
using SonicDash.Boss;
using SonicDash.Events;
using SonicDash.FTUE;
using SonicDash.Gameplay;
using SonicDash.Objects;
using SonicDash.Player;
using SonicDash.Track;
using SonicDash.UI;
using SonicDash.UI.Content;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunHudBossTests
{
    private static Character Runner
    {
        get { return Team.Instance.CurrentCharacter; }
    }

    /// <summary>
    /// Passing true includes inactive children. First throws if none has the name.
    /// </summary>
    private static T Child<T>(Component parent, string name) where T : Component
    {
        return parent.GetComponentsInChildren<T>(true).First(child => child.name == name);
    }

    /// <summary>
    /// No profile is written, so the run starts with whatever state the boot leaves.
    /// </summary>
    private static void StartFreeRun()
    {
        Game.Boot();
        Game.Tap<OpenMenuPage>(page => page.OpenPage());
        Game.Until(() => Object.FindObjectOfType<LandingPage>() != null && MenuSystem.Instance.CanLeaveCurrentPage(), 300);
        Game.Tap<LandingPage>(page => page.StartGame());
        // Unlike the waits in the other tests, this one does not wait for input.
        Game.Until(() => GameFlow.Instance.RunInProgress, 600);
    }

    // The server gives its first event (Ring Rush) a boss; the player, past the given tutorials,
    // enters it from its info page.
    private static void StartBossEventRun(FTUEManager.Phase completed)
    {
        Game.Boot();
        // Each test passes in the phases it needs. The boss-mine test also completes
        // Tutorial_Boss.
        MonoSingleton<FTUEManager>.Instance.CompletePhase(completed, true);
        Game.OnServer(() =>
        {
            // The server's first event gets a boss parameter, and its events hash is changed along
            // with it.
            Game.Server.Events[0].Definition["Params"] = new JsonArray(new JsonObject { ["Key"] = "boss", ["Value"] = "Eggman" });
            Scene.Set(Game.Server, "m_eventsHash", "boss");
        });
        // The wait below holds until the client's copy of event 1 reports SpecialBoss "Eggman".
        ServerDispatch.ForceKeepAlive();
        EventsController events = MonoSingleton<EventsController>.Instance;
        // Each call scans every event and returns null when none has ID 1. The wait checks for
        // null before reading Def.
        System.Func<Event> ringRush = () => Enumerable.Range(0, events.GetNumEvents()).Select(events.GetEvent).FirstOrDefault(e => e.EventId == 1);
        Game.Until(() => ringRush() != null && ringRush().Def.SpecialBoss == "Eggman", 300);
        Game.Tap<OpenMenuPage>(page => page.OpenPage());
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.landing && MenuSystem.Instance.CanLeaveCurrentPage(), 300);
        // The event is set before the move, so the info page opens on Ring Rush.
        EventInfo.SetEvent(ringRush());
        MenuSystem.Instance.MoveToPage(MenuPageIdentifier.Events_Info);
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.Events_Info && MenuSystem.Instance.CanLeaveCurrentPage(), 300);
        Game.Tap<EventInfo>(info => info.StartEvent());
        Game.Until(() => GameFlow.Instance.RunInProgress, 600);
    }

    [Fact]
    public void ABossRunFollowsTheRunnerWithTheCameraAndShowsTheEventPanel()
    {
        StartBossEventRun(FTUEManager.Phase.Tutorial_Gameplay);

        // The boss must already be loaded once the run is in progress.
        Assert.True(BossLoader.Instance.IsBossLoaded());
        Game.Frames(2);
        Assert.True(SonicDash.Cameras.CameraStateMachine.Instance.IsInState(SonicDash.Cameras.CameraStates.Following));
        Assert.True(SonicDash.Cameras.CameraController.Instance.CameraEnabled);
        Game.Until(() => OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.ingame_event), 100);
        Game.Frames(1);
        // The panel's Name label must read the event's name.
        Assert.Equal("Ring Rush", Child<Text>(GuiPageRegistry.Instance.GetGuiPageIfLoaded<OverlayPage>((int)OverlayPageIdentifier.ingame_event), "Name").text);
        Assert.False(Game.ExceptionLogged());
    }

    [Fact]
    public void TheBossMineGoesOnTheTrackAsTheFiringStateEndsAndIsKnockedOutWithoutAFault()
    {
        StartBossEventRun(FTUEManager.Phase.Tutorial_Gameplay | FTUEManager.Phase.Tutorial_Boss);
        BossEggmanWeaponController weapon = BossLoader.Instance.CurrentBoss.EggmanWeaponController;
        // With a long fire interval and a hand-primed mine and lane, the TriggerFire call below is
        // the shot under test. The lane is the runner's own.
        Scene.Set(weapon, "m_fireInterval", 1000.0f);
        Scene.Set(weapon, "m_primedMine", weapon.transform.Find("InteractableMine").GetComponent<BossMine>());
        Scene.Set(weapon, "m_primedLane", Runner.CurrentLane.Value);
        // A mine counts as placed on the track only once it carries a TrackObject.
        System.Func<TrackObject> spawned = () => Object.FindObjectsOfType<BossMine>().Where(mine => mine.GetComponent<TrackObject>() != null).Select(mine => mine.GetComponent<TrackObject>()).FirstOrDefault();

        BossLoader.Instance.CurrentBoss.EggmanBehaviour.AnimationController.TriggerFire();
        // The mine must not appear within 10 frames of the trigger, but must appear within the
        // next 30.
        Game.Frames(10);
        Assert.Null(spawned());
        Game.Until(() => spawned() != null, 30);
        TrackObject knocked = spawned();
        Game.Until(() => knocked.IsBanished, 600);

        // Invincibility is not set, so this shows the knocked-out mine did not kill the runner.
        Assert.False(Runner.MainTrackMovementController.IsDeadState);
        Assert.False(Game.ExceptionLogged());
    }

    [Fact]
    public void TheRunHudShowsScoreRingsMultiplierDashAndTheMissionPanels()
    {
        StartFreeRun();
        GameplayHud hud = GuiPageRegistry.Instance.GetGuiPageIfLoaded<GameplayHud>((int)OverlayPageIdentifier.ingameHUD);
        OverlayPage missions = GuiPageRegistry.Instance.GetGuiPageIfLoaded<OverlayPage>((int)OverlayPageIdentifier.ingame_mission);
        // The wait is for the mission box itself. One more frame lets its labels catch up.
        Game.Until(() => missions.GetComponentInChildren<MissionBox>() != null, 100);
        Game.Frames(1);
        MissionBox box = missions.GetComponentInChildren<MissionBox>();
        Assert.NotEqual("", box.Description);
        Assert.Equal(box.Description, Child<Text>(box, "Description").text);
        // Exact float equality: the bar's fill must be the box's ProgressFactor itself.
        Assert.Equal(box.ProgressFactor, Child<Image>(box, "Progress").fillAmount);

        // The wait lasts until a ring has been collected, so the score and ring labels have
        // something to show.
        Game.Until(() => MonoSingleton<PlayerStats>.Instance.GetStat(PlayerStats.Stat.RingsCollected_Run) > 0, 600);
        Game.Frames(1);
        Assert.Equal(MonoSingleton<Scoring>.Instance.GetTotalScore().ToString(), Child<Text>(hud, "Score").text);
        Assert.Equal(MonoSingleton<Scoring>.Instance.CurrentHeldRings.ToString(), Child<Text>(hud, "Rings").text);
        Assert.Equal("x1", Child<Text>(hud, "Multiplier").text);
        Assert.Equal(MonoSingleton<Dashing>.Instance.GetChargeProgress(), Child<Image>(hud, "DashFill").fillAmount);
        Assert.False(Game.ExceptionLogged());
    }

    [Fact]
    public void TheInfoBarNamesACompletedMissionThenGoes()
    {
        StartFreeRun();
        SonicDash.Missions.Mission mission = MonoSingleton<SonicDash.Missions.MissionManager>.Instance.GetCurrentMission(true);
        MonoSingleton<SonicDash.Missions.MissionManager>.Instance.Completed(mission);
        // The mission name is read from the first Text under the info bar.
        Text name = InfoBar.Instance.GetComponentInChildren<Text>();

        // The name must be shown in the same frame as Completed.
        Assert.Equal(mission.Description, name.text);
        Game.Frames(120);
        // The bar must still show after 120 frames, then hide within 300 more.
        Assert.True(name.gameObject.activeInHierarchy);
        Game.Until(() => !name.gameObject.activeInHierarchy, 300);
        Assert.False(Game.ExceptionLogged());
    }

    [Fact]
    public void TheNextScoreToBeatMovesOnToTheNextFriendOncePassed()
    {
        Game.Boot();
        Game.Until(() => ServerDispatch.IsOnline, 300);
        Game.OnServer(() =>
        {
            // Two friends are added to the first server player: 2002 "Pal" with best score 100 and
            // 2003 "Chum" with 400.
            foreach (long id in new long[] { 2002, 2003 })
            {
                Game.Server.Players.Add(new ServerPlayer { PlayerId = id, Name = id == 2002 ? "Pal" : "Chum", BestScore = id == 2002 ? 100 : 400, DeviceId = "device" + id, Token = "token" + id });
                Game.Server.Players[0].CustomFriends.Add(id);
            }
        });
        using (PlayerStateWriter writer = new PlayerStateWriter("Test"))
        {
            // Only FTUE_Run_With_Second_Character is completed, through the writer.
            MonoSingleton<FTUEManager>.Instance.CompletePhaseImmediately(FTUEManager.Phase.FTUE_Run_With_Second_Character, writer);
        }
        Game.Tap<OpenMenuPage>(page => page.OpenPage());
        Game.Until(() => Object.FindObjectOfType<LandingPage>() != null && MenuSystem.Instance.CanLeaveCurrentPage(), 300);
        Game.Tap<LandingPage>(page => page.StartGame());
        Game.Until(() => OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.ingame_friend_score), 600);
        NextScoreHud hud = GuiPageRegistry.Instance.GetGuiPageIfLoaded<OverlayPage>((int)OverlayPageIdentifier.ingame_friend_score).GetComponentInChildren<NextScoreHud>();
        // Pal, at 100, is the lower score, so Pal must be named first.
        Game.Until(() => Child<Text>(hud, "Name").text == "Pal", 100);

        Game.Until(() => Child<Text>(hud, "Name").text == "Chum", 1200);
        Game.Frames(1);
        // With Chum named, Difference must read 400 minus the current total, for example 400 - 150
        // = 250.
        Assert.Equal((400 - MonoSingleton<Scoring>.Instance.GetTotalScore()).ToString(), Child<Text>(hud, "Difference").text);
        Assert.False(Game.ExceptionLogged());
    }

    // Error paths: a boss on a run without an event (the developer's switch) shows no event panel;
    // a boss run ending with a mine out unloads the boss, and the mine leaves without it.
    [Fact]
    public void ABossWithoutAnEventShowsNoEventPanelAndItsMinesOutliveItWithoutAFault()
    {
        Game.Boot();
        MonoSingleton<FTUEManager>.Instance.CompletePhase(FTUEManager.Phase.Tutorial_Gameplay | FTUEManager.Phase.Tutorial_Boss, true);
        // The EditorLoader is added on a new GameObject. m_forceBoss brings the boss into a free
        // run, with no event behind it.
        EditorLoader editor = new GameObject("EditorLoader").AddComponent<EditorLoader>();
        editor.m_forceBoss = true;
        Game.Tap<OpenMenuPage>(page => page.OpenPage());
        Game.Until(() => Object.FindObjectOfType<LandingPage>() != null && MenuSystem.Instance.CanLeaveCurrentPage(), 300);
        Game.Tap<LandingPage>(page => page.StartGame());
        Game.Until(() => GameFlow.Instance.RunInProgress, 600);
        Game.Frames(30);
        Assert.True(SonicDash.Cameras.CameraStateMachine.Instance.IsInState(SonicDash.Cameras.CameraStates.Following));
        Assert.False(OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.ingame_event));

        // The wait is for a mine that is already on the track, so one is out when the run ends.
        Game.Until(() => Object.FindObjectsOfType<BossMine>().Any(mine => mine.GetComponent<TrackObject>() != null), 300);
        BossMine spawned = Object.FindObjectsOfType<BossMine>().First(mine => mine.GetComponent<TrackObject>() != null);
        Runner.MainTrackMovementController.Die(true);
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.results, 300);
        // Reaching results must unload the boss even though the mine is still out.
        Assert.False(BossLoader.Instance.IsBossLoaded());

        // The next run's track takes the old mine away.
        editor.m_forceBoss = false;
        // The button named "landing" is pressed directly, without Game.Tap.
        Object.FindObjectsOfType<OpenMenuPage>().First(button => button.name == "landing").OpenPage();
        Game.Until(() => Object.FindObjectOfType<LandingPage>() != null && MenuSystem.Instance.CanLeaveCurrentPage(), 300);
        Game.Tap<LandingPage>(page => page.StartGame());
        // The old mine must go inactive once the next run has started.
        Game.Until(() => !spawned.gameObject.activeInHierarchy, 600);
        Assert.False(Game.ExceptionLogged());
    }
}
