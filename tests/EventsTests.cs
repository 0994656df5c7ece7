/*
 * Timed events - the list kept in step with the server's definitions, event runs,
 * leaderboards and leagues, rewards and promotions through the server's inbox, notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using SonicDash;
using SonicDash.Events;
using SonicDash.Inventory;
using SonicDash.UI;
using SonicDash.UI.Content;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>
/// Every fact starts from BootOnline. GetEvent and CalcRewardIndexFromRank work with positions and
/// ranks, HasEvent and HasEnteredEvent with event ids, and Server.Events is indexed by position on
/// the server side.
/// </summary>
public class EventsTests
{
    private static EventsController Controller
    {
        get { return MonoSingleton<EventsController>.Instance; }
    }

    private static void BootOnline()
    {
        Game.Boot();
        // Exactly three events, the count these facts start from; any other count would not meet
        // the wait.
        Game.Until(() => Controller.GetNumEvents() == 3, 300);
    }

    private static int[] EventIds()
    {
        // Positions 0 to count-1 are mapped to ids, so the array shows the controller's order, not
        // the server's.
        return Enumerable.Range(0, Controller.GetNumEvents()).Select(i => Controller.GetEvent(i).EventId).ToArray();
    }

    // Another player who entered the event with the score.
    private static void AddEntrant(long playerId, string name, int eventId, long score)
    {
        OnServer(() =>
        {
            // DeviceId is built from the player id, so each added player gets its own. List.Find
            // returns null for an unknown event id, and the indexer on Scores then throws.
            Server.Players.Add(new ServerPlayer { PlayerId = playerId, DeviceId = "device" + playerId, Name = name });
            Server.Events.Find(e => e.EventId == eventId).Scores[playerId] = score;
            // The lambda returns 0 only to give OnServer a value; nothing here reads it.
            return 0;
        });
    }

    // The server publishes its changed event list (a new hash) and the game hears of it at the next keep-alive.
    private static void PublishEvents()
    {
        // A new GUID each time, so the hash always differs from any earlier one.
        OnServer(() => { Scene.Set(Server, "m_eventsHash", Guid.NewGuid().ToString("N")); return 0; });
        ServerDispatch.ForceKeepAlive();
    }

    // From the landing page: the event's info page, then its run button.
    private static void StartFromInfoPage(Event theEvent)
    {
        Game.Tap<OpenMenuPage>(page => page.OpenPage());
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.landing && MenuSystem.Instance.CanLeaveCurrentPage(), 300);
        // SetEvent comes before MoveToPage so the page opens on this event.
        EventInfo.SetEvent(theEvent);
        MenuSystem.Instance.MoveToPage(MenuPageIdentifier.Events_Info);
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.Events_Info && MenuSystem.Instance.CanLeaveCurrentPage(), 300);
        Game.Tap<EventInfo>(info => info.StartEvent());
    }

    private static void QuitRun()
    {
        Game.Tap<PauseButton>(button => button.Press());
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.pause && MenuSystem.Instance.CanLeaveCurrentPage(), 100);
        // Callers check the end of the run themselves; this helper does not wait after Quit.
        Game.Tap<RequestPause>(pause => pause.Quit());
    }

    [Fact]
    public void EventsFollowTheServersDefinitionsInTypeOrderAndAreKeptForAnOfflineStart()
    {
        BootOnline();
        Assert.Equal(new[] { 1, 2, 3 }, EventIds());
        Assert.Equal("Rank0", Controller.GetEvent(1).RankIcon.name);
        using (PlayerStateWriter writer = new PlayerStateWriter("Test"))
        {
            // The writer's using block ends before the server is changed, so the entry in event 3
            // is on record before the server drops that event.
            writer.PlayerState.AddEnteredEvent(3);
        }

        OnServer(() =>
        {
            Server.Events.RemoveAll(e => e.EventId == 3);
            Server.Events[0].Definition["Title"] = "Ring Rush II";
            var daily = (JsonObject)Server.Events[0].Definition.DeepClone();
            daily["EventId"] = 4;
            daily["Type"] = 2;
            // The copy keeps the first event's definition, start and end, and differs only in id 4
            // and type 2.
            Server.Events.Add(new ServerEvent { Definition = daily, EventId = 4, StartTime = Server.Events[0].StartTime, EndTime = Server.Events[0].EndTime });
            return 0;
        });
        PublishEvents();
        Game.Until(() => Controller.HasEvent(4), 300);
        // Id 4 was appended last on the server but comes first here, and id 3 is gone. GetEvent(1)
        // is by position, so in 4, 1, 2 it is event 1, the renamed one. The entered record for the
        // dropped event 3 is cleared.
        Assert.Equal(new[] { 4, 1, 2 }, EventIds());
        Assert.Equal(1, Controller.GetNewEventCount());
        Assert.Equal("Ring Rush II", Controller.GetEvent(1).Title);
        Assert.False(Controller.HasEnteredEvent(3));

        EngineLoop.SendApplicationMessage("OnApplicationQuit", null);
        Game.Boot(Game.SaveFolder);
        // The server is stopped right after the second boot, and the list and title must still
        // match what was published before the quit.
        GameServer.Stop();
        Assert.Equal(new[] { 4, 1, 2 }, EventIds());
        Assert.Equal("Ring Rush II", Controller.GetEvent(1).Title);
    }

    [Fact]
    public void EventRunStartedFromTheInfoPageIsScoredForTheEvent()
    {
        BootOnline();
        Event league = Controller.GetEvent(1);
        StartFromInfoPage(league);
        Game.Until(() => GameFlow.Instance.RunInProgress, 900);
        Assert.True(league.Enrolled);
        Assert.Equal(0, PlayerState.Instance.Tickets);
        // GetEvent(1) is event id 2, hence eventID=2 in the one start line. Entering also used up
        // the one ticket.
        Assert.Single(Scene.Log, line => line.Contains("A15_RankingEvent eventID=2 action=Event Start"));

        // The event's overlay comes up after the run's intro.
        Game.Until(() => OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.ingame_event), 400);
        QuitRun();
        // A run ended by quitting still counts: the run is marked ended for this event, enrolment
        // ends and event 2 is recorded as entered.
        Assert.Same(league, Controller.EventRunEnded);
        Assert.False(league.Enrolled);
        Assert.True(Controller.HasEnteredEvent(2));
        // The score reaches the server after the run; once it is there, the event's Progress and
        // the local score must both equal it.
        Game.Until(() => OnServer(() => Server.Events[1].Scores[ServerDispatch.LocalPlayerID]) > 0, 300);
        Assert.Equal(OnServer(() => Server.Events[1].Scores[ServerDispatch.LocalPlayerID]), league.Progress);
        Assert.Equal(league.Progress, league.GetLocalPlayerScore());
    }

    [Fact]
    public void RankingLeaderboardPlacesThePlayerAmongTheEntrantsAndShowsTheirLeague()
    {
        BootOnline();
        AddEntrant(2002, "Amy", 2, 900);
        AddEntrant(2003, "Cream", 2, 50);
        // Entrants with 900 and 50 and a server rank of 4 for the local player; the rank icon
        // shows that rank once the list is published again.
        OnServer(() => Me.Rank = 4);
        PublishEvents();
        Event league = Controller.GetEvent(1);
        Game.Until(() => league.RankIcon.name == "Rank4", 300);

        StartFromInfoPage(league);
        Game.Until(() => league.GetNumEntriesInLeaderboard() == 3, 300);
        int rank;
        int entries;
        league.LocalPlayerRanking(out rank, out entries);
        // Third of three entries, so the local player's score is below both 900 and 50.
        Assert.Equal(3, rank);
        Assert.Equal("Amy", league.GetLeaderboard().GetUserName(0));
        Assert.Equal(3, league.GetPromotionRank());
        // Rewards: first place, then places 2-3; none below.
        Assert.Equal(new[] { -1, 0, 1, 1, 2 }, new[] { 0, 1, 2, 3, 4 }.Select(league.CalcRewardIndexFromRank));
    }

    [Fact]
    public void EndOfEventRewardAndPromotionReachTheClosedEventThroughTheInboxOnce()
    {
        BootOnline();
        Event league = Controller.GetEvent(1);
        AddEntrant(2002, "Amy", 2, 50);
        OnServer(() =>
        {
            Server.Events[1].Scores[ServerDispatch.LocalPlayerID] = 300;
            Server.Events[1].EndTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1;
            return 0;
        });
        // The event dialog's button asks for the event's data; the server has closed it.
        Controller.DelayedRefreshEventData(2, 0.0f);
        // DelayedRefreshEventData takes the event id, 2, and no delay. The wait on IsOpen shows
        // the refreshed data arrived with the event closed.
        Game.Until(() => !league.IsOpen, 300);

        ServerDispatch.ForceKeepAlive();
        Game.Until(() => league.PromotionConfirmed, 300);
        // The keep-alive brings the end-of-event result: the promotion is confirmed, the latest
        // reward is the red star ring product, the player's rank becomes 1, and exactly one end
        // line is logged.
        Assert.Equal("RedStarRing", league.LatestReward);
        Assert.Equal(1, MonoSingleton<ServerDispatchEvents>.Instance.PlayerRank);
        Assert.Single(Scene.Log, line => line.Contains("A15_RankingEvent eventID=2 action=Event End"));

        // The reward (with the promotion) waits in the inbox until collected; the claim goes to the server with the prize.
        int redStarRings = PlayerState.Instance.RedStarRings;
        // Two items wait in the inbox, the reward and the promotion. Claiming both adds 5 red star
        // rings, so a count of 10 becomes 15, and leaves the inbox empty.
        Assert.Equal(2, MonoSingleton<InboxManager>.Instance.NumItems);
        MonoSingleton<InboxManager>.Instance.ClaimAllItems();
        Assert.Equal(redStarRings + 5, PlayerState.Instance.RedStarRings);
        Assert.Equal(0, MonoSingleton<InboxManager>.Instance.NumItems);
        // The server must mark its own message for that product as claimed; the wait reads this
        // back on the server side.
        Game.Until(() => OnServer(() => Me.Inbox.Exists(m => (string)m["GiftProductId"] == "RedStarRing" && (bool)m["Claimed"])), 600);

        // The whole inbox comes again at the next start; its messages were dealt with already.
        List<ServerDispatchMessages.MessageEntry> before = ServerDispatchMessages.Messages;
        EngineLoop.SendApplicationMessage("OnApplicationQuit", null);
        Game.Boot(Game.SaveFolder);
        Game.Until(() => ServerDispatchMessages.Messages != before, 300);
        // Once the fresh messages are in, no ranking-event telemetry line appears, so a second end
        // is not logged for messages already handled.
        Assert.DoesNotContain(Scene.Log, line => line.Contains("A15_RankingEvent"));
    }

    [Fact]
    public void EnteredLongProgressEventSchedulesItsEndingNotificationOnceAllowed()
    {
        BootOnline();
        // Notifications are allowed before the event is entered.
        MonoSingleton<NotificationManager>.Instance.NotificationResult(true);
        // Position 0 is event id 1, as the tag EventId_1 below shows.
        Event ringRush = Controller.GetEvent(0);
        StartFromInfoPage(ringRush);
        Game.Until(() => GameFlow.Instance.RunInProgress, 900);
        QuitRun();
        Game.Until(() => MonoSingleton<NotificationManager>.Instance.ScheduledNotifications.Count > 0, 300);

        NotificationManager.LocalNotification ending = Assert.Single(MonoSingleton<NotificationManager>.Instance.ScheduledNotifications);
        Assert.Equal(NotificationManager.NotificationType.EventIsEnding, ending.Type);
        Assert.Equal("EventId_1", ending.Tag);
        // The ending notice is set an hour and a half before the event's expiry: an expiry of
        // 18:00 gives 16:30.
        Assert.Equal(ringRush.Def.Expiry.AddHours(-1.5), ending.Date);
        Assert.Contains("Ring Rush", ending.Message);
    }
}
