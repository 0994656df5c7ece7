/*
 * The UI widgets as the engine calls them, a low-end start against a high-end one, the
 * debug pages and their handlers, the strings the code formats into, the friends told of an
 * overtake, and the player's own row on a leaderboard.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Lorsalio.Localisation;
using SocialSignIn;
using SonicDash;
using SonicDash.DebugMenu;
using SonicDash.Track;
using SonicDash.UI;
using SonicDash.UI.Content;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WidgetsGatingDebugTests
{
    /// <summary>
    /// Waits for the server, then adds the friend as a server player. Only a friend with neither a
    /// Facebook nor a GameCenter id is added to the player's custom friends; the others must be
    /// found through a signed-in network.
    /// </summary>
    private static ServerPlayer AddFriend(long id, string name, long bestScore, string facebookId = "", string gamecenterId = "")
    {
        Game.Until(() => ServerDispatch.IsOnline, 300);
        ServerPlayer friend = new ServerPlayer { PlayerId = id, Name = name, BestScore = bestScore, DeviceId = "device" + id, FacebookId = facebookId, GamecenterId = gamecenterId };
        Game.OnServer(() =>
        {
            Game.Server.Players.Add(friend);
            if (facebookId.Length == 0 && gamecenterId.Length == 0)
            {
                Game.Me.CustomFriends.Add(id);
            }
        });
        return friend;
    }

    // Taps the button on the object of that name, as the host's "tap <Component>.<Method> <object>" does.
    private static void TapNamed<T>(string name, System.Action<T> handler) where T : MonoBehaviour
    {
        // Hands the handler the first component whose object has that name, then runs one frame so
        // the tap takes effect.
        handler(System.Array.Find(Object.FindObjectsOfType<T>(), button => button.name == name));
        Game.Frames(1);
    }

    private static LeaderboardUIEntry[] OpenLeaderboard(int rows)
    {
        TapNamed<OpenMenuPage>(MenuPageIdentifier.leaderboards.ToString(), button => button.OpenPage());
        // Waits for the leaderboard page and the exact row count, then three more frames before
        // the rows are read.
        Game.Until(() => PagesTests.OnPage(MenuPageIdentifier.leaderboards) && LeaderboardsMenu.Instance.m_leaderboardUIController.GetComponentsInChildren<LeaderboardUIEntry>().Length == rows, 300);
        Game.Frames(3);
        // Rows are sorted by Position, not by child order.
        return LeaderboardsMenu.Instance.m_leaderboardUIController.GetComponentsInChildren<LeaderboardUIEntry>().OrderBy(row => row.Position).ToArray();
    }

    [Fact]
    public void TheLeaderboardDrawsOnlyTheRowsInItsView()
    {
        PagesTests.BootToLanding();
        for (int i = 0; i < 6; i++)
        {
            // Six friends, scoring 1000 to 6000.
            AddFriend(2000 + i, "Pal" + i, 1000 * (i + 1));
        }
        LeaderboardUIEntry[] rows = OpenLeaderboard(10);

        // Rows a hundred high stack down from the top of a view five hundred high; the sixth touches its edge.
        Assert.Equal(Enumerable.Range(0, 10).Select(i => i < 6), rows.Select(row => row.GetComponent<Image>().enabled));
        // At rest the list is not pulled down.
        Assert.Equal(0.0f, LeaderboardsMenu.Instance.m_leaderboardUIController.GetComponentInChildren<PullDownRefresh>().ProgressScrolledForRefresh);
        Assert.False(Game.ExceptionLogged());
    }

    [Fact]
    public void ALowEndStartLeavesOutTheTracksideDetailAndBringsTheFogNearer()
    {
        try
        {
            // Runs the whole start twice, booting afresh each time: once at 512 memory and once at
            // 4096. The asserts split the two at 1024.
            foreach (int memory in new[] { 512, 4096 })
            {
                SystemInfo.systemMemorySize = memory;
                PagesTests.BootToLanding();
                Game.Tap<LandingPage>(landing => landing.StartGame());
                Game.Until(() => GameFlow.Instance.RunInProgress, 600);
                Game.Frames(60);
                TrackPiece[] pieces = TracksManager.Instance.GetComponentsInChildren<TrackPiece>();
                Assert.NotEmpty(pieces);
                // Every track piece has a Detail child only on the high-end pass.
                Assert.All(pieces, piece => Assert.Equal(memory > 1024, piece.transform.Find("Detail") != null));
                Assert.Equal(memory > 1024, Object.FindObjectOfType<DistanceRunLabel>().GetComponent<Lorsalio.UI.BetterShadow>() != null);
                // The fog starts at 60 on the high-end pass and at 30 on the low-end one.
                Assert.Equal(memory > 1024 ? 60.0f : 30.0f, GlobalBendShader.Instance.FogStartDistance);
            }
        }
        finally
        {
            // Puts the memory back to 4096 even when an assert fails, so later tests boot as
            // high-end.
            SystemInfo.systemMemorySize = 4096;
        }
        Assert.False(Game.ExceptionLogged());
    }

    [Fact]
    public void DebugLinksGoByNameAndTheHandlersCrashNotifyAndShowTheBundles()
    {
        PagesTests.BootToLanding();
        // The friend who should receive the debug push notification.
        ServerPlayer target = AddFriend(10000002, "Target", 0);
        TapNamed<OpenMenuPage>(MenuPageIdentifier.settings.ToString(), open => open.OpenPage());
        Game.Until(() => PagesTests.OnPage(MenuPageIdentifier.settings), 100);
        // The first OpenMenuPage found on the settings page leads to the debug page.
        Game.Tap<OpenMenuPage>(open => open.OpenPage());
        Game.Until(() => PagesTests.OnPage(MenuPageIdentifier.debug), 100);

        Object.FindObjectOfType<TriggerPushNotificationDebugHandler>().GetComponent<Button>().onClick.Invoke();
        Object.FindObjectOfType<TriggerNotificationDebugHandler>().GetComponent<Button>().onClick.Invoke();
        // Exactly one local notification is scheduled, with this message.
        Assert.Equal("Test Notification!", NotificationManager.Instance.ScheduledNotifications.Single().Message);
        // The push arrives at the target on the server side.
        Game.Until(() => Game.OnServer(() => target.Notifications.Contains("Test push notification")), 300);
        Assert.StartsWith("1710131500\n", Object.FindObjectOfType<AssetBundleDebugHelper>().GetComponent<Text>().text);
        // Checked before the crash button is pressed, because that handler logs an exception on
        // purpose.
        Assert.False(Game.ExceptionLogged());

        Object.FindObjectOfType<DebugCrash>().GetComponent<Button>().onClick.Invoke();
        // The crash shows up as a logged exception line carrying the handler's message.
        Assert.Contains(Scene.Log, line => line.StartsWith("Exception") && line.Contains("Debug crash test"));

        TapNamed<OpenMenuPage>(MenuPageIdentifier.debug_popups.ToString(), link => link.OpenPage());
        Game.Until(() => PagesTests.OnPage(MenuPageIdentifier.debug_popups), 100);
    }

    [Fact]
    public void TheTicketsDialogCountsDownAndTheEventsButtonTellsItsUnlockLevel()
    {
        PagesTests.BootToLanding();
        // The events button on the landing page tells the level at which events unlock.
        Assert.Equal("Events unlock at level 5", MenuSystem.Instance.CurrentPage.transform.Find("events/Unlock").GetComponent<Text>().text);

        Game.Tap<MenuHud>(hud => hud.BuyTickets());
        Game.Until(() => DialogSystem.Instance.IsPageOpen(DialogPageIdentifier.tickets), 100);
        Game.Frames(2);
        Text countdown = DialogSystem.Instance.CurrentPage.transform.Find("NextTicket").GetComponent<Text>();
        // Minutes, then " : ", then two-digit seconds, on the line after the heading.
        Assert.Matches(new Regex(@"^Next ticket in:\n\d+ : \d\d$"), countdown.text);
    }

    [Fact]
    public void AnOvertakeTellsEachFriendOnceOnTheNetworkTheyShare()
    {
        Game.Boot();
        // Bea is reachable only through Facebook, Cal only through GameCenter, so each friend
        // shares exactly one network with the player.
        ServerPlayer bea = AddFriend(5001, "Bea", 100, facebookId: "fb-bea");
        ServerPlayer cal = AddFriend(5002, "Cal", 200, gamecenterId: "gc-cal");
        SocialAccount facebook = new SocialAccount("fb-me", "Me"), gameCenter = new SocialAccount("gc-me", "Me");
        facebook.Friends.Add(new SocialAccount("fb-bea", "Bea"));
        gameCenter.Friends.Add(new SocialAccount("gc-cal", "Cal"));
        SocialAccounts.MakeAvailable("Facebook", facebook);
        SocialAccounts.MakeAvailable("GameCenter", gameCenter);
        try
        {
            SocialAccounts.SignIn("Facebook");
            SocialAccounts.SignIn("GameCenter");
            // Waits until both friends are active and Cal is known through GameCenter.
            Game.Until(() => ServerDispatch.FriendsDispatch.ActiveFriends != null && ServerDispatch.FriendsDispatch.ActiveFriends.Length == 2
                && ServerDispatch.FriendsDispatch.GetSocialRelationship(cal.PlayerId) == SLSocialNetworkType.GameCenter, 900);
            LeaderboardController leaderboard = MonoSingleton<LeaderboardController>.Instance;
            leaderboard.RequestFetchFriendsLeaderboard(0.0f);
            // The first fetch gives six entries, before the player has a winning score.
            Game.Until(() => leaderboard.ScoreLeaderboard.GetNumEntries() == 6, 300);

            using (PlayerStateWriter writer = new PlayerStateWriter("Test"))
            {
                // 1000 beats both friends' best scores, 100 and 200.
                writer.PlayerState.SetBestScore(1000, null);
            }
            // The second fetch is the one that sees the overtake.
            leaderboard.RequestFetchFriendsLeaderboard(0.0f);
            Game.Until(() => Game.OnServer(() => bea.Notifications.Count > 0 && cal.Notifications.Count > 0), 300);
            // Thirty more frames let any duplicate notification arrive before the counts are
            // checked.
            Game.Frames(30);
            Assert.Equal(new[] { 1, 1 }, Game.OnServer(() => new[] { bea.Notifications.Count, cal.Notifications.Count }));
        }
        finally
        {
            // Both networks are signed out even when the test fails.
            SocialAccounts.SignOut("Facebook");
            SocialAccounts.SignOut("GameCenter");
        }
    }

    [Fact]
    public void ThePlayersOwnRowReadsAsTheirScoreUntilTheyHaveAName()
    {
        PagesTests.BootToLanding();
        // Logged in: the server has told the player's name ("-", none yet).
        Game.Until(() => ServerDispatch.CustomName != null, 300);
        // The leaderboard shows four rows, exactly one of which is the player's own.
        LeaderboardUIEntry player = OpenLeaderboard(4).Single(row => row.EntryType == SonicDash.Events.EventLeaderboardScore.LeaderboardEntryType.Player);
        // With no name yet, the player's own row shows the localised "your score" label in place
        // of a name.
        Assert.Equal(HLLanguage.Strings.GetString(LanguageStringIdentifier.LABEL_YOUR_SCORE), player.UserName);
    }
}
