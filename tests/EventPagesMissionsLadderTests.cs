/*
 * Event pages (prize boxes, theme, the global total, the advert's way in), missions completed in a
 * run, league promotions through the inbox, and the progress ladder's rewards, reached from the
 * start by the pages' buttons as the host taps them.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using SonicDash;
using SonicDash.Events;
using SonicDash.Inventory;
using SonicDash.Progress;
using SonicDash.UI;
using SonicDash.UI.Content;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

/// <summary>
/// Every fact starts from Boot or BootWithAdvert. Event ids and list positions are both in use:
/// HasEvent, OpenEvent and EventInfo.Event work with ids, GetEvent takes a position, and the
/// server's Events list is indexed by position.
/// </summary>
public class EventPagesMissionsLadderTests
{
    /// <summary>
    /// Read through MonoSingleton on every access rather than kept in a field, so after a second
    /// Boot it returns whatever instance the singleton holds at that time.
    /// </summary>
    private static EventsController Controller
    {
        get { return MonoSingleton<EventsController>.Instance; }
    }

    /// <summary>
    /// Needs CanLeaveCurrentPage as well as the matching id, so a wait on it ends only once the
    /// page reports it can be left, not on the frame the id changes.
    /// </summary>
    private static bool OnPage(MenuPageIdentifier page)
    {
        return MenuSystem.Instance.CurrentPageID == (int)page && MenuSystem.Instance.CanLeaveCurrentPage();
    }

    /// <summary>
    /// The dialog counterpart of OnPage, with the same two conditions checked on DialogSystem.
    /// </summary>
    private static bool DialogOpen(DialogPageIdentifier dialog)
    {
        return DialogSystem.Instance.CurrentPageID == (int)dialog && DialogSystem.Instance.CanLeaveCurrentPage();
    }

    // Taps the handler on the object of that name, as the host's "tap <Component>.<Method> <object>" does.
    private static void TapOn<T>(string name, Action<T> handler) where T : MonoBehaviour
    {
        // First throws InvalidOperationException when no live component of type T has that name,
        // so a renamed scene object fails here instead of tapping something else. The one frame
        // after the handler runs lets the tap take effect before the caller goes on.
        handler(UnityEngine.Object.FindObjectsOfType<T>().First(component => component.name == name));
        Frames(1);
    }

    private static void ToLanding()
    {
        Tap<OpenMenuPage>(page => page.OpenPage());
        Until(() => OnPage(MenuPageIdentifier.landing), 300);
    }

    // From the landing page, the events page's button for the event, to its info page.
    private static EventInfo OpenEvent(int eventId)
    {
        // The event must be known before the events page opens, because the button search below
        // needs a button whose event carries this id.
        Until(() => Controller.HasEvent(eventId), 300);
        TapOn<OpenMenuPage>("events", page => page.OpenPage());
        Until(() => OnPage(MenuPageIdentifier.events), 300);
        // The button is chosen by the event its Index leads to, and only its name is kept, since
        // both taps below find their component by name. First throws when no button shows the
        // event.
        string button = UnityEngine.Object.FindObjectsOfType<EventButton>().First(b => Controller.GetEvent(b.Index).EventId == eventId).name;
        // OnClick runs before OpenPage on the same object, so whatever the button does for its
        // event is done before the info page opens.
        TapOn<EventButton>(button, b => b.OnClick());
        TapOn<OpenMenuPage>(button, page => page.OpenPage());
        Until(() => OnPage(MenuPageIdentifier.Events_Info), 300);
        return EventInfo.Instance;
    }

    private static Text Label(Component page, string path)
    {
        // Transform.Find returns null for a path that is not there, so a missing child fails here
        // with a NullReferenceException rather than an assertion message.
        return page.transform.Find(path).GetComponent<Text>();
    }

    [Fact]
    public void EventInfoShowsThePrizeBoxesWithTheirPartsInItsTheme()
    {
        Boot();
        ToLanding();
        EventInfo info = OpenEvent(1);

        // GetComponentsInChildren returns the boxes in hierarchy order, so boxes[0] and boxes[1]
        // are the first and second boxes under EventRewardParent.
        EventPrizebox[] boxes = info.EventRewardParent.GetComponentsInChildren<EventPrizebox>();
        Assert.Equal(2, boxes.Length);
        Assert.Equal("25%", Label(boxes[0], "Percentage").text);
        Assert.Equal("0/500", Label(boxes[0], "Progress").text);
        Assert.Equal("2", Label(boxes[1], "Locked/Number").text);
        Assert.True(boxes[0].transform.Find("Locked").gameObject.activeSelf);
        Assert.False(boxes[0].transform.Find("Unlocked").gameObject.activeSelf);
        // The second box's prize text must match what PrizeManager gives for that product, so both
        // sides change together.
        Assert.Equal(MonoSingleton<PrizeManager>.Instance.ProductIdToPrizeText("RedStarRing"), Label(boxes[1], "PrizeText").text);
        // The default theme has no logo: the header shows the prize in its place.
        Assert.False(info.transform.Find("Header/Logo").gameObject.activeSelf);
        Assert.True(info.transform.Find("Header/Prize").gameObject.activeSelf);
        Assert.False(ExceptionLogged());
    }

    [Fact]
    public void GlobalEventBarShowsEveryonesTotal()
    {
        Boot();
        Until(() => Controller.HasEvent(3), 300);
        // The second player and the 60000 score are written and saved on the server before the
        // game quits and boots again from its save folder.
        OnServer(() =>
        {
            Server.Players.Add(new ServerPlayer { PlayerId = 2002, DeviceId = "device2002", Name = "Amy" });
            Server.Events.Find(e => e.EventId == 3).Scores[2002] = 60000;
            Server.Save();
        });
        // At the next start the known events' data is fetched, the global total with it.
        EngineLoop.SendApplicationMessage("OnApplicationQuit", null);
        Boot(SaveFolder);
        ToLanding();
        // With the events in the order 1, 2, 3, event id 3 sits at position 2, which is why
        // GetEvent(2) is polled here while OpenEvent is given 3.
        Until(() => Controller.GetEvent(2).GlobalProgress >= 60000, 300);
        EventInfo info = OpenEvent(3);

        EventProgress bar = info.Global.GetComponent<EventProgress>();
        // 60000 of 100000 gives 0.6. The upper bound of 0.7, together with checking only the
        // text's first digit and its "/100000" ending, leaves room for a total above the added
        // 60000.
        Assert.InRange(bar.ProgressValue, 0.6f, 0.7f);
        Assert.StartsWith("6", bar.ProgressText);
        Assert.EndsWith("/100000", bar.ProgressText);
    }

    // The ranking event shows its advert on the landing page.
    private static void BootWithAdvert()
    {
        // A fresh folder under the temp path, named by a new GUID, gives this boot its own server
        // file and save data.
        string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        System.IO.Directory.CreateDirectory(folder);
        GameServer.Start(0, System.IO.Path.Combine(folder, "server.json"));
        // The server event at position 1, which the checks below show is event id 2, gets params
        // asking for an interstitial with the event_advert content. Save comes before Boot so they
        // are on file before the game starts.
        GameServer.Current.Commands.Events[1].Definition["Params"] = JsonNode.Parse("[{\"Key\":\"showinterstitial\",\"Value\":\"true\"},{\"Key\":\"contentid\",\"Value\":\"event_advert\"}]");
        GameServer.Current.Commands.Save();
        Boot(folder);
        Until(() => Controller.HasEvent(2), 300);
        ToLanding();
        // The helper returns with the advert up; it does not tap it.
        Until(() => DialogOpen(DialogPageIdentifier.event_advert), 300);
    }

    [Fact]
    public void EventAdvertLeadsToItsEventWhichIsEnteredFromThere()
    {
        BootWithAdvert();
        Tap<EventDialogUIButton>(button => button.ShowEventInfo());
        Until(() => OnPage(MenuPageIdentifier.Events_Info), 300);
        // The advert dialog has gone by the time the info page can be left.
        Assert.True(DialogSystem.Instance.Empty);
        Assert.Equal(2, EventInfo.Event.EventId);

        Tap<EventInfo>(page => page.StartEvent());
        Until(() => GameFlow.Instance.RunInProgress, 900);
        // GetEvent(1) is taken by position and is event id 2, the event the advert opened, so the
        // run is counted for that event.
        Assert.Same(Controller.GetEvent(1), Controller.LastActiveEvent);
    }

    [Fact]
    public void EnterDialogHearsAnAnswerThatCameWhileAnotherDialogClosed()
    {
        BootWithAdvert();
        // The run is asked for while the advert is up; the server answers before the advert has faded.
        EventInfo.SetEvent(Controller.GetEvent(1));
        // StartEvent is called directly on the loaded info page, not tapped, so the request goes
        // out while the advert is still on top.
        GuiPageRegistry.Instance.GetGuiPageIfLoaded<EventInfo>((int)MenuPageIdentifier.Events_Info).StartEvent();
        // Half a second of real time passes before the next frame is asked for, so the server can
        // answer first. One frame later the advert is still the current dialog, and the last wait
        // checks that the run starts all the same.
        System.Threading.Thread.Sleep(500);
        Frames(1);
        Assert.Equal((int)DialogPageIdentifier.event_advert, DialogSystem.Instance.CurrentPageID);
        Until(() => GameFlow.Instance.RunInProgress, 900);
    }

    [Fact]
    public void MissionCompletedInARunBringsUpMissionCompleteUntilTheRunEnds()
    {
        Boot();
        ToLanding();
        Tap<LandingPage>(page => page.StartGame());
        Until(() => GameFlow.Instance.RunInProgress, 900);
        // 2000 distance is added straight to the stats rather than run, which completes a mission
        // during the run; the results overlay then holds a MissionComplete page with ChainA set.
        PlayerStats.Instance.IncreaseStatBy(PlayerStats.GenericStat.DistanceRun, 2000);
        Until(() => OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.info_results), 100);
        Assert.True(GuiPageRegistry.Instance.GetGuiPageIfLoaded<MissionComplete>((int)OverlayPageIdentifier.info_results).ChainA);

        // The character dies while the overlay is still up, and by the time the results page is
        // reached the overlay must be closed.
        MonoSingleton<SonicDash.Player.Team>.Instance.CurrentCharacter.MainTrackMovementController.Die(true);
        Until(() => OnPage(MenuPageIdentifier.results), 900);
        Assert.False(OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.info_results));
        Assert.False(ExceptionLogged());
    }

    [Fact]
    public void LeaguePromotionComesAsAnInboxItemThatShowsTheNewRank()
    {
        Boot();
        // HasEvent is awaited with id 2, but the league is read by position with GetEvent(1),
        // which is the same event.
        Until(() => Controller.HasEvent(2), 300);
        Event league = Controller.GetEvent(1);
        Assert.Equal("Rank0", league.RankIcon.name);
        OnServer(() =>
        {
            // A score of 300 and an end time one second in the past close the event with a result;
            // ForceKeepAlive is what brings that change to the game here.
            Server.Events[1].Scores[ServerDispatch.LocalPlayerID] = 300;
            Server.Events[1].EndTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1;
        });
        ServerDispatch.ForceKeepAlive();
        Until(() => league.PromotionConfirmed, 300);

        // The rank icon follows the new rank; the inbox holds the promotion with it.
        Assert.Equal("Rank1", league.RankIcon.name);
        // Assert.Single fails on zero items or on several, so the promotion must be the only item
        // in the inbox.
        InboxManager.InboxItem promotion = Assert.Single(PlayerState.Instance.LocalInboxItems);
        Assert.Equal(1, promotion.NewRank);
        // Claiming opens the league ranking dialog, which must show the same rank icon and the
        // inbox item's description, and leaves the inbox empty.
        MonoSingleton<InboxManager>.Instance.ClaimAllItems();
        Until(() => DialogOpen(DialogPageIdentifier.league_ranking), 100);
        // The cast throws if some other dialog is on top at that moment.
        LeagueRankingDialog dialog = (LeagueRankingDialog)DialogSystem.Instance.CurrentPage;
        Assert.Equal("Rank1", dialog.transform.Find("RankIcon").GetComponent<Image>().sprite.name);
        Assert.Equal(promotion.DescriptionString, Label(dialog, "Info").text);
        Assert.Empty(PlayerState.Instance.LocalInboxItems);
    }

    [Fact]
    public void NewLadderLevelsGiveTheirPrizeBoxAndQueueTheirInterstitials()
    {
        Boot();
        ToLanding();
        // Settings is opened by its named button and the debug page by an unnamed OpenMenuPage
        // tap, so the order of these two waits matters.
        TapOn<OpenMenuPage>("settings", page => page.OpenPage());
        Until(() => OnPage(MenuPageIdentifier.settings), 300);
        Tap<OpenMenuPage>(page => page.OpenPage());
        Until(() => OnPage(MenuPageIdentifier.debug), 300);
        // Nine XP clicks on the debug page; the checks below expect four ladder levels from them.
        for (int i = 0; i < 9; i++)
        {
            Tap<SonicDash.DebugMenu.DebugModifyXP>(button => button.Click());
        }
        // Back to the landing page: the ladder comes up with the four levels reached.
        EngineLoop.PressKey(KeyCode.Escape);
        Until(() => OnPage(MenuPageIdentifier.settings), 300);
        EngineLoop.PressKey(KeyCode.Escape);
        Until(() => OnPage(MenuPageIdentifier.progressLadder), 300);

        // Only one of the four levels puts an item in the inbox, the bronze box; the other levels
        // show only an interstitial.
        InboxManager.InboxItem box = Assert.Single(PlayerState.Instance.LocalInboxItems);
        Assert.Equal("BronzeBox", box.ProductID);
        var shown = new System.Collections.Generic.List<LevelUpInterstitialDialog.InterstitialRewardType>();
        // Each interstitial is read, closed with Escape and given two frames so the next queued
        // one can come up. The order is checked as a whole afterwards, so a mismatch reports the
        // full list.
        for (int i = 0; i < 4; i++)
        {
            Until(() => DialogOpen(DialogPageIdentifier.level_up_interstitial), 100);
            shown.Add(((LevelUpInterstitialDialog)DialogSystem.Instance.CurrentPage).Info.m_type);
            EngineLoop.PressKey(KeyCode.Escape);
            Frames(2);
        }
        Assert.Equal(new[] { LevelUpInterstitialDialog.InterstitialRewardType.Feature, LevelUpInterstitialDialog.InterstitialRewardType.Character,
            LevelUpInterstitialDialog.InterstitialRewardType.Feature, LevelUpInterstitialDialog.InterstitialRewardType.PrizeBox }, shown);
        Until(() => DialogSystem.Instance.Empty, 100);

        // The box opens into one of its prizes.
        MonoSingleton<InboxManager>.Instance.ClaimAllItems();
        // The claim goes through the vendor, and the log line shows one bronze box given.
        Assert.True(Logged("Vendor: gave 1 x BronzeBox"));

        // Levels already taken on give nothing again.
        EngineLoop.PressKey(KeyCode.Escape);
        Until(() => OnPage(MenuPageIdentifier.landing), 300);
        // This time the ladder is opened by its landing-page button rather than by the level-up,
        // and it must come up with no dialog and an empty inbox.
        TapOn<OpenMenuPage>("progressLadder", page => page.OpenPage());
        Until(() => OnPage(MenuPageIdentifier.progressLadder), 300);
        Assert.True(DialogSystem.Instance.Empty);
        Assert.Empty(PlayerState.Instance.LocalInboxItems);
        Assert.False(ExceptionLogged());
    }

    [Fact]
    public void AnEventThatHasEndedIsNotEntered()
    {
        BootWithAdvert();
        // Server event at position 1 is event id 2, the advert's event; it is closed before the
        // advert's button is tapped.
        OnServer(() => Server.Events[1].EndTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1);
        // The advert's button asks for the event's data: the server has closed it, so the page offers no run.
        Tap<EventDialogUIButton>(button => button.ShowEventInfo());
        // IsOpen is awaited together with the page because the page can be settled before the
        // refreshed data marks the event closed. The extra frame lets the run button follow.
        Until(() => OnPage(MenuPageIdentifier.Events_Info) && !EventInfo.Event.IsOpen, 300);
        Frames(1);
        Assert.False(EventInfo.Instance.RunButton.activeSelf);

        // Asked anyway, the server refuses the entry: the entry dialog closes, the ticket is kept.
        Tap<EventInfo>(page => page.StartEvent());
        // Checked immediately after the tap: the entry dialog is up before any answer has been
        // handled.
        Assert.Equal((int)DialogPageIdentifier.event_enter, DialogSystem.Instance.CurrentPageID);
        Until(() => DialogSystem.Instance.Empty, 300);
        // Thirty more frames give a late run start time to show before the checks.
        Frames(30);
        Assert.False(GameFlow.Instance.RunInProgress);
        // One ticket remains, whereas an accepted entry in
        // EventRunStartedFromTheInfoPageIsScoredForTheEvent leaves none.
        Assert.Equal(1, PlayerState.Instance.Tickets);
        Assert.True(OnPage(MenuPageIdentifier.Events_Info));
    }
}
