/*
 * The UI content screens, driven as a player would from the start (landing, menu HUD,
 * in-run HUD, XP and the ladder, character info, event info, friends leaderboard).
 */
using System.Collections.Generic;
using System.Linq;
using SonicDash;
using SonicDash.Constants;
using SonicDash.Events;
using SonicDash.Gameplay;
using SonicDash.Inventory;
using SonicDash.UI;
using SonicDash.UI.Content;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test boots the game afresh through BootToLanding and then drives it as a player would: it
/// taps live components, steps frames and waits on conditions. Each wait has a bound, so a screen
/// that never reaches the expected state ends the wait instead of hanging the run. The helpers
/// share the MenuSystem, DialogSystem and OverlaySystem singletons, so their order of calls follows
/// the order in which the pages open.
/// </summary>
public class ScreensTests
{
    // Boots and taps through to the landing page.
    private static void BootToLanding()
    {
        // The game must be booted before the tap, because Game.Tap looks for a live OpenMenuPage
        // component to press.
        Game.Boot();
        OpenPage(MenuPageIdentifier.landing);
    }

    // Taps the open page's button that opens the next page and waits until that page is up.
    private static void OpenPage(MenuPageIdentifier page)
    {
        // The page this reaches depends on which OpenMenuPage button the current page exposes.
        // That is why tests chain calls in the order the pages link, such as landing, then
        // settings, then debug.
        Game.Tap<OpenMenuPage>(button => button.OpenPage());
        WaitForPage(page);
    }

    private static void WaitForPage(MenuPageIdentifier page)
    {
        // Both conditions must hold: the page ID alone could match while the page is still
        // animating in. The second argument to Game.Until bounds the wait.
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)page && MenuSystem.Instance.CurrentState == MenuSystem.State.Open, 200);
    }

    private static void Back()
    {
        // Escape acts as the back button for menus and dialogs alike.
        EngineLoop.PressKey(KeyCode.Escape);
        // Two frames pass first so the Open check runs after the key press has been handled, not
        // against the page that was open before it.
        Game.Frames(2);
        Game.Until(() => MenuSystem.Instance.CurrentState == MenuSystem.State.Open, 200);
    }

    private static T Page<T>(int id) where T : GuiPage
    {
        // This returns the page only if it has been loaded, so callers fetch it after the page is
        // up or while it is opening.
        return GuiPageRegistry.Instance.GetGuiPageIfLoaded<T>(id);
    }

    private static bool Shown(Component page, string child)
    {
        // The true argument includes inactive children, so a hidden object is still found and
        // reports false. First throws when no child has that name, so a renamed object fails the
        // test with an exception. activeSelf reads only the object's own flag, not whether its
        // parents are active.
        return page.GetComponentsInChildren<Transform>(true).First(t => t.name == child).gameObject.activeSelf;
    }

    private static List<SonicDash.Events.Event> VisibleEvents()
    {
        List<SonicDash.Events.Event> events = new List<SonicDash.Events.Event>();
        // The list is cleared on each poll so events from earlier polls are not counted twice. The
        // wait ends as soon as at least one visible event exists.
        Game.Until(() => { events.Clear(); MonoSingleton<EventsController>.Instance.GetVisibleEvents(events); return events.Count > 0; }, 300);
        return events;
    }

    // An event button's part: the info page shows that event.
    private static SonicDash.Events.Event OpenEventInfo(EventDefinition.Classification classification)
    {
        // First throws if no visible event has the requested classification.
        SonicDash.Events.Event shown = VisibleEvents().First(e => e.EventClassification == classification);
        // The event is set before the move so the info page has it when it opens.
        EventInfo.SetEvent(shown);
        MenuSystem.Instance.MoveToPage(MenuPageIdentifier.Events_Info);
        WaitForPage(MenuPageIdentifier.Events_Info);
        return shown;
    }

    private static ServerPlayer AddServerFriend(long id, string name, long bestScore)
    {
        ServerCommands server = GameServer.Current.Commands;
        // The wait comes first so the server's player list exists and answers are flowing before a
        // friend is added.
        Game.Until(() => ServerDispatch.IsOnline, 300);
        // The device and token strings are built from the id, which keeps them distinct for each
        // friend added.
        ServerPlayer friend = new ServerPlayer { PlayerId = id, Name = name, BestScore = bestScore, DeviceId = "device" + id, Token = "token" + id };
        server.Players.Add(friend);
        // The new id is linked into the custom friends of the first server player. Later
        // leaderboard answers then include this player.
        server.Players[0].CustomFriends.Add(id);
        return friend;
    }

    private static LeaderboardUIEntry[] Rows(Component list)
    {
        // Rows are sorted by their Position value, not by their order in the hierarchy, so index 0
        // is the top-ranked row.
        return list.GetComponentsInChildren<LeaderboardUIEntry>().OrderBy(row => row.Position).ToArray();
    }

    [Fact]
    public void LandingShowsTheTeamAndStartsAFreeRun()
    {
        BootToLanding();
        LandingPage landing = Page<LandingPage>((int)MenuPageIdentifier.landing);
        CharacterSlotSpecificContent[] slots = landing.GetComponentsInChildren<CharacterSlotSpecificContent>();

        // A fresh boot fills only the middle of the three slots, with Sonic.
        Assert.Equal(new[] { CharacterDefines.Type.None, CharacterDefines.Type.Sonic, CharacterDefines.Type.None }, slots.Select(slot => slot.GetCharacter()));
        Assert.True(Shown(slots[1], "CharacterSonic"));
        // The empty first slot has no valid character.
        Assert.False(slots[0].ValidCharacterSelected);

        Game.Tap<LandingPage>(page => page.StartGame());
        Game.Until(() => MonoSingleton<GameFlow>.Instance.RunInProgress, 400);
        Assert.True(OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.ingameHUD));
        Assert.True(OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.ingame_mission));
        Assert.False(Game.ExceptionLogged());
    }

    [Fact]
    public void MenuHudShowsTheCurrenciesAndTheInboxBadge()
    {
        BootToLanding();
        MenuHud hud = Page<MenuHud>((int)OverlayPageIdentifier.event_nav);
        Assert.True(OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.event_nav));
        // After a fresh boot the HUD holds 0 rings, 5 red star rings and 1 ticket, in that order.
        Assert.Equal(new[] { 0, 5, 1 }, new[] { hud.Rings, hud.RedStarRings, hud.Tickets });
        // With an empty inbox the badge starts hidden.
        Assert.False(Shown(hud, "Badge"));

        // A tester's button adds inbox rewards; the badge and its callout come up.
        MenuSystem.Instance.MoveToPage(MenuPageIdentifier.debug_popups);
        WaitForPage(MenuPageIdentifier.debug_popups);
        Game.Tap<SonicDash.DebugMenu.DebugAddInboxRewards>(button => button.Click());
        Game.Frames(2);
        // Two frames after the debug button, the inbox notification counts the new items.
        Assert.True(hud.GetComponentInChildren<InboxNotification>().NumInboxItems > 0);
        Assert.True(Shown(hud, "Badge") && Shown(hud, "Callout"));

        // Claiming every item empties the inbox. The badge and callout go, and the claimed rewards
        // raise the ring count.
        MonoSingleton<InboxManager>.Instance.ClaimAllItems();
        Game.Frames(2);
        Assert.False(Shown(hud, "Badge") || Shown(hud, "Callout"));
        Assert.True(hud.Rings > 0);
    }

    [Fact]
    public void InRunHudFollowsTheRunAndClosesItsOverlaysAtTheEnd()
    {
        BootToLanding();
        Game.Tap<LandingPage>(page => page.StartGame());
        GameplayHud hud = Page<GameplayHud>((int)OverlayPageIdentifier.ingameHUD);
        // The wait lasts until more than 30 distance units have been run, so score, rings and
        // distance all have live values.
        Game.Until(() => MonoSingleton<PlayerStats>.Instance.GetStat(PlayerStats.Stat.DistanceRun_Run) > 30, 600);
        // One extra frame lets the HUD copy the latest stats before they are compared.
        Game.Frames(1);

        Assert.Equal(MonoSingleton<Scoring>.Instance.GetTotalScore(), hud.CurrentScore);
        Assert.Equal(MonoSingleton<Scoring>.Instance.CurrentHeldRings, hud.CurrentRings);
        // The distance label is the run stat with an "m" suffix, such as 42 giving "42m".
        Assert.Equal(MonoSingleton<PlayerStats>.Instance.GetStat(PlayerStats.Stat.DistanceRun_Run) + "m", hud.GetComponentInChildren<DistanceRunLabel>().Distance);
        Assert.Equal("x1", hud.UpdatedGlobalMultiplier);

        // A mission done in the run is named on the HUD and on the info bar.
        SonicDash.Missions.Mission mission = MonoSingleton<SonicDash.Missions.MissionManager>.Instance.GetCurrentMission(true);
        // The mission is completed directly rather than by play, so the HUD text can be checked at
        // once.
        MonoSingleton<SonicDash.Missions.MissionManager>.Instance.Completed(mission);
        Assert.Equal(mission.Description, hud.MissionText);
        Assert.Equal(mission.Description, InfoBar.Instance.GetComponentInChildren<Text>().text);

        // The runner crashes: the results come up and the in-run overlays go.
        MonoSingleton<SonicDash.Player.Team>.Instance.CurrentCharacter.MainTrackMovementController.Die(true);
        WaitForPage(MenuPageIdentifier.results);
        // Once the results page is open, neither in-run overlay stays open.
        Assert.False(OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.ingame_mission));
        Assert.False(OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.ingameHUD));
        Assert.False(Game.ExceptionLogged());
    }

    [Fact]
    public void LevelUpOpensTheLadderRaisesTheMultiplierAndUnlocksTheLevelsFeature()
    {
        BootToLanding();
        OpenPage(MenuPageIdentifier.settings);
        OpenPage(MenuPageIdentifier.debug);
        // The debug XP button sets up a pending level-up, which the wait confirms.
        Game.Tap<SonicDash.DebugMenu.DebugModifyXP>(button => button.Click());
        Game.Until(() => XPProgressManager.Instance.LevelUpPending, 100);

        // The two backs go from debug to settings and then toward landing. The pending level turns
        // that move into the ladder instead.
        Back();
        Back();

        // Going back to landing with a level pending shows the ladder, which takes the level on.
        Assert.Equal((int)MenuPageIdentifier.progressLadder, MenuSystem.Instance.CurrentPageID);
        Assert.Equal(PlayerState.Instance.XP, PlayerState.Instance.ProgressLadderAnimatedXPAmount);
        // Reaching level 2 raises the global multiplier to 1.25.
        Assert.Equal(1.25f, PlayerState.Instance.GlobalMultiplier);
        Assert.True(SonicDash.FTUE.FTUEManager.Instance.IsPhaseActive(SonicDash.FTUE.FTUEManager.Phase.FTUE_Sprite_Get_First_Drop));
        // Five frames give the ladder time to apply the level and clear the pending flag.
        Game.Frames(5);
        Assert.False(XPProgressManager.Instance.LevelUpPending);
        Assert.Equal("2", Page<ProgressLadder>((int)MenuPageIdentifier.progressLadder).GetComponentsInChildren<Text>().First(t => t.name == "Level").text);

        // The level's interstitial goes first.
        Back();
        // The second Back waits until the level's dialogs have all closed. Otherwise it would
        // close a dialog rather than leave the ladder.
        Game.Until(() => DialogSystem.Instance.Empty, 100);
        Back();
        Assert.Equal((int)MenuPageIdentifier.landing, MenuSystem.Instance.CurrentPageID);
    }

    [Fact]
    public void CharacterInfoShowsTheCostsAndBuysTheCharacter()
    {
        BootToLanding();
        OpenPage(MenuPageIdentifier.settings);
        OpenPage(MenuPageIdentifier.debug);
        // The debug handler adds currency before the purchase and the ability upgrade are checked.
        Game.Tap<SonicDash.DebugMenu.DebugGainRingsHandler>(button => button.Click());
        MenuSystem.Instance.MoveToPage(MenuPageIdentifier.characterselect);
        WaitForPage(MenuPageIdentifier.characterselect);
        CharacterSelectedInfo.Instance.SelectedCharacter(CharacterDefines.Type.Tails);
        DialogSystem.Instance.ShowPage(DialogPageIdentifier.character_select_info);
        Game.Frames(5);
        DialogPage info = Page<DialogPage>((int)DialogPageIdentifier.character_select_info);

        // Tails costs "10", and the score bonus of its first level starts at "+0%".
        Assert.Equal("10", CharacterSelectedInfo.Instance.PurchaseCharacterCost);
        Assert.Equal("+0%", CharacterSelectedInfo.Instance.ScoreBonusValueLevels[0]);
        Assert.True(Shown(info, "PurchaseCharacter"));
        Assert.False(Shown(info, "UpgradeAbility"));

        Game.Tap<CharacterSelectedInfoDisplay>(display => display.PurchaseCharacter());
        Assert.True(CharacterUnLocks.Instance.GetIsUnlocked(CharacterDefines.Type.Tails));
        // This is the red star ring balance left after the purchase.
        Assert.Equal(5, PlayerState.Instance.RedStarRings);

        // Shown again, the panel offers the next ability level at its ring cost.
        Game.Tap<CharacterSelectedInfoDisplay>(display => display.DialogShutdown());
        // The panel is shut and reopened, so it rebuilds its buttons from the new unlocked state.
        DialogSystem.Instance.CloseCurrentPage();
        Game.Frames(5);
        DialogSystem.Instance.ShowPage(DialogPageIdentifier.character_select_info);
        Game.Frames(5);
        Assert.False(Shown(info, "PurchaseCharacter"));
        Assert.True(Shown(info, "UpgradeAbility"));
        // With Tails unlocked, the panel shows the next ability level at 500 instead of the
        // purchase.
        Assert.Equal("500", CharacterSelectedInfo.Instance.UpgradeAbilityCost);
    }

    [Fact]
    public void EventInfoShowsTheEventAndEntersItWithATicket()
    {
        BootToLanding();
        SonicDash.Events.Event ringRush = OpenEventInfo(EventDefinition.Classification.Progress);
        EventInfo info = EventInfo.Instance;

        // The progress event shown is named "Ring Rush", and its time text ends in "left".
        Assert.Equal("Ring Rush", info.Label.GetComponent<Text>().text);
        Assert.EndsWith("left", info.TimeLeft.GetComponent<Text>().text);
        Assert.Equal("1", info.GetComponentsInChildren<Text>().First(t => t.name == "RunCost").text);
        // The event offers two prize boxes, with prizes 0 and 1.
        Assert.Equal(new[] { 0, 1 }, info.GetComponentsInChildren<EventPrizebox>().Select(box => box.Prize));
        Assert.True(info.RunButton.activeSelf);

        // The first entry asks the server, then the event run starts on the player's one ticket.
        Game.Tap<EventInfo>(page => page.StartEvent());
        // The enter dialog appears first, while the server is asked.
        Assert.Equal((int)DialogPageIdentifier.event_enter, DialogSystem.Instance.CurrentPageID);
        Game.Until(() => MonoSingleton<GameFlow>.Instance.RunInProgress, 600);
        // The starting single ticket is spent, leaving 0.
        Assert.Equal(0, PlayerState.Instance.Tickets);
        // Assert.Same checks the controller keeps the very event object that was shown, not an
        // equal copy.
        Assert.Same(ringRush, MonoSingleton<EventsController>.Instance.LastActiveEvent);

        // In the run the event's panel comes in with its name.
        Game.Until(() => OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.ingame_event), 300);
        IngameEvent panel = Page<OverlayPage>((int)OverlayPageIdentifier.ingame_event).GetComponentInChildren<IngameEvent>();
        Assert.Equal("Ring Rush", panel.EventName);
        Assert.True(Shown(panel, "Event"));
        Assert.False(Game.ExceptionLogged());
    }

    [Fact]
    public void EventInfoWithoutEnoughTicketsOffersTickets()
    {
        BootToLanding();
        using (PlayerStateWriter writer = new PlayerStateWriter("Test"))
        {
            // Spending the starting ticket leaves 0, which is less than the event's run cost of 1.
            MonoSingleton<TicketManager>.Instance.SpendTickets(writer, 1);
        }
        SonicDash.Events.Event ringRush = OpenEventInfo(EventDefinition.Classification.Progress);

        // Without tickets the run button is hidden, yet StartEvent still opens the tickets dialog.
        Assert.False(EventInfo.Instance.RunButton.activeSelf);
        Game.Tap<EventInfo>(page => page.StartEvent());
        Game.Frames(5);
        Assert.Equal((int)DialogPageIdentifier.tickets, DialogSystem.Instance.CurrentPageID);
        // No enter request is logged, so the server is not asked when tickets are short.
        Assert.False(Game.Logged("CTNetEventEnter"));
    }

    // Only one event container shows, by the kind of event.
    [Theory]
    [InlineData(EventDefinition.Classification.Progress, "Progress")]
    [InlineData(EventDefinition.Classification.Ranking, "Leaderboard")]
    [InlineData(EventDefinition.Classification.Global, "Global")]
    public void EventInfoShowsTheContainerOfTheEventsKind(EventDefinition.Classification classification, string container)
    {
        BootToLanding();
        OpenEventInfo(classification);
        EventInfo info = EventInfo.Instance;

        // "Daily" never matches any case, so each case also checks that the daily container stays
        // hidden.
        string[] containers = { "Progress", "Leaderboard", "Global", "Daily" };
        Assert.Equal(containers.Select(name => name == container), containers.Select(name => Shown(info, name)));
        // The progress area shows for every kind except Ranking.
        Assert.Equal(classification != EventDefinition.Classification.Ranking, Shown(info, "ProgressArea"));
    }

    [Fact]
    public void FriendsLeaderboardListsFriendsAndRefreshesOnPull()
    {
        BootToLanding();
        AddServerFriend(2002, "Pal", 7000);
        MenuSystem.Instance.MoveToPage(MenuPageIdentifier.leaderboards);
        WaitForPage(MenuPageIdentifier.leaderboards);
        LeaderboardUIController list = LeaderboardsMenu.Instance.m_leaderboardUIController;
        // The wait lasts until the server's answer includes the new friend's row.
        Game.Until(() => Rows(list).Any(row => row.UserName == "Pal"), 300);

        LeaderboardUIEntry[] rows = Rows(list);
        // Scores run high to low. The friend's 7000 is third and the player's 0 is last.
        Assert.Equal(new long[] { 60000, 25000, 7000, 5000, 0 }, rows.Select(row => row.Score));
        Assert.Equal(EventLeaderboardScore.LeaderboardEntryType.Friend, rows[2].EntryType);
        Assert.Equal(EventLeaderboardScore.LeaderboardEntryType.Player, rows[4].EntryType);

        // A friend made since shows after a pull down.
        AddServerFriend(2003, "Chum", 30000);
        Game.Tap<LeaderboardUIController>(controller => controller.RefreshLeaderbaord());
        Game.Until(() => Rows(list).Any(row => row.UserName == "Chum"), 300);
        // Chum's 30000 now ranks second, between 60000 and 25000.
        Assert.Equal(new[] { "Amy", "Chum", "Knuckles", "Pal", "Tails" }, Rows(list).Take(5).Select(row => row.UserName));
    }

    [Fact]
    public void ProgressLadderPlacesTheFriendsByTheirXP()
    {
        BootToLanding();
        // PlayerData1 carries 300 in its high 32 bits, which the ladder reads as the friend's XP,
        // as asserted below.
        AddServerFriend(2002, "Pal", 7000).BestSnapshot = new System.Text.Json.Nodes.JsonObject { ["PlayerData1"] = 300L << 32, ["PlayerData2"] = 0 };
        MenuSystem.Instance.MoveToPage(MenuPageIdentifier.leaderboards);
        // The ladder is fetched while the leaderboards page opens, and it is filled from the same
        // leaderboard answer.
        ProgressLadder ladder = Page<ProgressLadder>((int)MenuPageIdentifier.progressLadder);
        Game.Until(() => ladder.GetComponentsInChildren<ProgressLadderFriendItem>(true).Any(marker => marker.UserLabel == "Pal"), 300);

        // Each marker sits in the friends container above its level's panel, at the height of its XP.
        Dictionary<string, ProgressLadderFriendItem> markers = ladder.GetComponentsInChildren<ProgressLadderFriendItem>(true).ToDictionary(marker => marker.UserLabel ?? "");
        Assert.Equal(300, markers["Pal"].XP);
        // Two levels up from a marker is its level panel. 300 XP lands in Level4, and the player's
        // XP lands in Level2.
        Assert.Equal("Level4", markers["Pal"].transform.parent.parent.name);
        Assert.Equal("Level2", markers["Your score"].transform.parent.parent.name);
        Assert.True(markers["Pal"].transform.position.y > markers["Your score"].transform.position.y);

        // Each later answer (a pull down) places the player's marker again and leaves no copy of it behind.
        AddServerFriend(2003, "Chum", 30000);
        Game.Tap<LeaderboardUIController>(controller => controller.RefreshLeaderbaord());
        Game.Until(() => ladder.GetComponentsInChildren<ProgressLadderFriendItem>(true).Any(marker => marker.UserLabel == "Chum"), 300);
        // Assert.Single confirms the refresh moved the player's marker rather than adding a second
        // one.
        Assert.Single(ladder.GetComponentsInChildren<ProgressLadderFriendItem>(true), marker => marker.UserLabel == "Your score");
    }

    [Fact]
    public void NextScoreHudShowsTheFriendsScoreToBeatInTheRun()
    {
        BootToLanding();
        AddServerFriend(2002, "Pal", 1000);
        using (PlayerStateWriter writer = new PlayerStateWriter("Test"))
        {
            SonicDash.FTUE.FTUEManager.Instance.CompletePhaseImmediately(SonicDash.FTUE.FTUEManager.Phase.FTUE_Run_With_Second_Character, writer);
        }
        Game.Tap<LandingPage>(page => page.StartGame());

        // After the mission panels the nearest score above the player's comes up: the friend's.
        Game.Until(() => OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.ingame_friend_score), 400);
        NextScoreHud hud = Page<OverlayPage>((int)OverlayPageIdentifier.ingame_friend_score).GetComponentInChildren<NextScoreHud>();
        Text name = hud.GetComponentsInChildren<Text>().First(t => t.name == "Name");
        // The wait lasts until the friend's name fills in. One more frame then lets the difference
        // text update.
        Game.Until(() => name.text == "Pal", 100);
        Game.Frames(1);
        Assert.True(hud.m_showFriendName);
        // The difference is the friend's 1000 minus the current total, such as a score of 200
        // giving "800".
        Assert.Equal((1000 - MonoSingleton<Scoring>.Instance.GetTotalScore()).ToString(), hud.GetComponentsInChildren<Text>().First(t => t.name == "Difference").text);
    }
}
