/*
 * Runs the game's client against a test server reached through Game's static members: GameServer,
 * Server, Me and OnServer. Each test boots a client, waits with Game.Until on client state, and
 * reads or edits the server's players and events through OnServer and Me. Recorder takes game
 * events a test registers it for and keeps them as strings in arrival order.
 * BootNewDeviceOnThisServer copies server.json into a fresh folder so a second client meets the
 * edited server. Send invokes a CTNet command sender by type name and waits for the status it
 * reports.
 */
#define BUILD_DEVELOPMENT // a development build, as the game's: calls to the debug helpers compile in
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using AlleLor;
using CTNetTypes;
using Lorsalio;
using Lorsalio.Localisation;
using SocialSignIn;
using SonicDash;
using SonicDash.AgeLimit;
using SonicDash.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

// The server session, cloud save, friends, events, live strings, A/B file, other server
// commands, native plug-ins, tracking, asset bundles and the debug helpers.
public class NetTests
{
    /// <summary>
    /// Handler names pair an Event_ prefix with the names the tests register through
    /// HLEventDispatch.RegisterInterest; nothing here calls them directly, and each appends one
    /// line to Calls.
    /// </summary>
    private class Recorder
    {
        public readonly List<string> Calls = new List<string>();

        private void Event_LorsalioPlugIns_InitialisedOnGame() { Calls.Add("InitialisedOnGame"); }
        private void Event_ProvideContent(string file, int transactionId, ProvideContentSource source, string productId, string transaction,
            string signature, string publicKey, string productType, long expiry, string productSet)
        {
            // Signature and public key are left out, so the test's ten-field store message records
            // as file,7,source,rsr.pack,txn-1,consumable,0,set with sig and key missing.
            Calls.Add(string.Join(",", file, transactionId, source, productId, transaction, productType, expiry, productSet));
        }
        private void Event_PaymentFailed(string productId, PaymentErrorCode error) { Calls.Add("PaymentFailed " + productId + " " + (int)error); }
        private void Event_RestorePurchasesComplete(int flags) { Calls.Add("Restored " + flags); }
        private void Event_RestorePurchasesFailed() { Calls.Add("RestoreFailed"); }
        private void Event_AdIncentivisedVideoComplete(string provider) { Calls.Add("Watched"); }
        private void Event_AdInactive(string provider) { Calls.Add("AdInactive"); }
        private void Event_EnterEventResponse(CTNet.EventEnterResult result) { Calls.Add("Enter " + result); }
        /// <summary>
        /// Only the id of the first EventDatas entry is recorded.
        /// </summary>
        private void Event_EventDataUpdated(EventDataResponse response) { Calls.Add("Data " + response.EventDatas[0].EventId); }
        private void Event_ChangeNameResponse(CheckNameResponse response) { Calls.Add("Name"); }
    }

    private static ServerDispatch Dispatch
    {
        get { return MonoSingleton<ServerDispatch>.Instance; }
    }

    private static void BootOnline()
    {
        Game.Boot();
        Game.Until(ServerDispatch.IsServerOnline, 300);
    }

    // Another player on the server, as another device would have made one.
    private static ServerPlayer AddPlayer(long playerId, string name, string facebookId = "")
    {
        // The friend code is the name upper-cased, so the friend tests reach a player added by
        // name through the upper-case code; the device id is built from the player id.
        var player = new ServerPlayer { PlayerId = playerId, DeviceId = "device" + playerId, Name = name, FriendCode = name.ToUpperInvariant(), FacebookId = facebookId };
        OnServer(() => Server.Players.Add(player));
        return player;
    }

    // After a first device is online, a second device starts on the server as the change leaves it.
    private static void BootNewDeviceOnThisServer(Action change)
    {
        BootOnline();
        // The new folder holds only the copied server.json, so the second boot has no local save
        // but meets the server as the change left it.
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        lock (Server)
        {
            change();
            // Saving must come before the copy, or the copied server.json would lack the change;
            // all three steps run while holding the lock on Server.
            Server.Save();
            File.Copy(Path.Combine(Game.SaveFolder, "server.json"), Path.Combine(folder, "server.json"));
        }
        Game.Boot(folder);
        Game.Until(ServerDispatch.IsServerOnline, 300);
    }

    private static void WaitForSaveUploaded()
    {
        // All three must hold: the server has a stored version above zero, no player state
        // transactions are pending, and synchronisation is idle.
        Game.Until(() => Me.StateVersion > 0 && !MonoSingleton<PlayerStateManager>.Instance.HasTransactionsPending
            && Dispatch.GetSynchState() == ServerDispatch.SynchState.Idle, 600);
    }

    // Runs a command sender that nothing in the game calls yet; returns the status it reports.
    private static int Send(string sender, object request)
    {
        // The sender type is found by name in CTNet's assembly; its static send takes the request
        // and a callback and returns an IEnumerator, run here as a coroutine on the dispatch
        // object.
        MethodInfo send = typeof(CTNet).Assembly.GetType(sender).GetMethod("send");
        int status = -1;
        Action<int, object> done = (result, reply) => status = result;
        // CreateDelegate rebuilds the lambda as the delegate type of send's second parameter, so
        // one lambda serves every sender; -1 marks no reply yet, so the wait ends on the first
        // status reported.
        Delegate callback = Delegate.CreateDelegate(send.GetParameters()[1].ParameterType, done.Target, done.Method);
        Dispatch.StartCoroutine((IEnumerator)send.Invoke(null, new[] { request, callback }));
        Game.Until(() => status != -1, 300);
        return status;
    }

    [Fact]
    public void LoginHandshakeOpensASessionAndResumingKeepsItAlive()
    {
        BootOnline();
        Assert.Equal(ServerDispatch.ConnectionState.Connected, ServerDispatch.GetConnectionState());
        // After the handshake the client's token and friend code match the server's record of the
        // local player.
        Assert.Equal(Me.Token, CTNet.AuthenticationToken);
        Assert.Equal(Me.FriendCode, ServerDispatch.FriendCode);

        // The rank changes only on the server; sending OnApplicationPause with false, as on
        // resuming, brings the new rank into ServerDispatchEvents.
        OnServer(() => Me.Rank = 2);
        EngineLoop.SendApplicationMessage("OnApplicationPause", false);
        Game.Until(() => MonoSingleton<ServerDispatchEvents>.Instance.PlayerRank == 2, 300);
    }

    [Fact]
    public void ServerOutageBacksOffLongerOnRepeatedErrorsThenLogsInAgain()
    {
        BootOnline();
        // The port is kept so the server can start again at the same address.
        int port = new Uri(CTNet.BaseURL).Port;
        GameServer.Stop();
        // ForceKeepAlive makes the client contact the stopped server now; its status then begins
        // InError5 and the state is Connecting.
        ServerDispatch.ForceKeepAlive();
        Game.Until(() => !ServerDispatch.IsServerOnline(), 300);
        Assert.Equal(ServerDispatch.ConnectionState.Connecting, ServerDispatch.GetConnectionState());
        Assert.StartsWith("InError5 ", ServerDispatch.GetDebugStatusString());

        // With timeouts of 0 then 30 the next failure waits 30 seconds before logging in; the
        // string reads 30, or 29 if a second has passed.
        Scene.Set(Dispatch, "m_errorTimeouts", new[] { 0, 30 });
        Game.Until(() => ServerDispatch.GetDebugStatusString().StartsWith("InErrorLogin"), 300);
        Assert.Matches("^InErrorLogin(30|29) ", ServerDispatch.GetDebugStatusString());

        // A single zero timeout removes the wait, so once the server is back on the same port and
        // save the client logs in again and keeps its token.
        Scene.Set(Dispatch, "m_errorTimeouts", new[] { 0 });
        GameServer.Start(port, Path.Combine(Game.SaveFolder, "server.json"));
        Game.Until(ServerDispatch.IsServerOnline, 300);
        Assert.Equal(Me.Token, CTNet.AuthenticationToken);
    }

    [Theory]
    [InlineData(false, LanguageStringIdentifier.NO_INTERNET_TITLE)]
    [InlineData(true, LanguageStringIdentifier.NO_SERVER_TITLE)]
    public void ConnectionWarningNamesTheProblemAndCallsBack(bool serverDown, LanguageStringIdentifier title)
    {
        BootOnline();
        // While connected the call returns true and needs no callback; without a connection it
        // returns false and shows a dialog titled for the cause.
        Assert.True(ServerDispatch.EnsureConnectionNotifyUser(null));
        try
        {
            if (serverDown)
            {
                GameServer.Stop();
                ServerDispatch.ForceKeepAlive();
                Game.Until(() => !ServerDispatch.IsServerOnline(), 300);
            }
            else
            {
                Application.internetReachability = NetworkReachability.NotReachable;
            }
            bool confirmed = false;
            Assert.False(ServerDispatch.EnsureConnectionNotifyUser(() => confirmed = true));
            Game.Frames(1);
            DialogGeneralInformation dialog = (DialogGeneralInformation)DialogSystem.Instance.CurrentPage;
            Assert.Equal(HLLanguage.Strings.GetString(title), dialog.Title);

            // The dialog's positive button runs the callback that was passed in.
            Game.Tap<DialogGeneralInformation>(page => page.PositiveButton());
            Assert.True(confirmed);
        }
        finally
        {
            // Reachability is restored in finally, so a failed assertion does not leave later
            // tests offline.
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    [Fact]
    public void SaveIsPostedAndAnotherDevicesNewerSaveIsFetchedOnRestart()
    {
        BootOnline();
        MonoSingleton<AgeLimitManager>.Instance.SetPlayersAge(30);
        // Setting the age changes the save, which is posted; the server's copy is polled until
        // playersAge is 30, and its free red star ring count matches the device's.
        Game.Until(() => OnServer(() => (string)Me.State?["playersAge"]) == "30", 600);
        WaitForSaveUploaded();
        Assert.Equal(PlayerState.Instance.RedStarRingsFree.ToString(), OnServer(() => (string)Me.State["redStarRingsFree"]));

        // Loading a player whose age is known changes nothing, so the newer save is fetched without a conflict.
        OnServer(() =>
        {
            // Raising StateVersion makes the server's save newer than the device's, and
            // Server.Save writes it to the server.json that the reboot from the same folder reads.
            Me.State["rings"] = "4321";
            Me.StateVersion++;
            Me.StateMarker = 1;
            Server.Save();
        });
        Game.Boot(Game.SaveFolder);
        Game.Until(() => PlayerState.Instance.Rings == 4321, 300);
        Assert.NotEqual((int)DialogPageIdentifier.cloud_conflict, DialogSystem.Instance.CurrentPageID);
    }

    [Fact]
    public void ConflictWithTheServersSaveShowsTheDialogAndDebugKeepsTheDevicesSave()
    {
        BootOnline();
        MonoSingleton<AgeLimitManager>.Instance.SetPlayersAge(20);
        WaitForSaveUploaded();
        OnServer(() =>
        {
            // The server's version jumps by 5 with another ring count, then the device changes its
            // own save with a new age, so both sides hold changes and the conflict dialog opens.
            Me.State["rings"] = "999";
            Me.StateVersion += 5;
        });
        MonoSingleton<AgeLimitManager>.Instance.SetPlayersAge(30);
        Game.Until(() => DialogSystem.Instance.CurrentPageID == (int)DialogPageIdentifier.cloud_conflict, 600);

        // Keeping the device's save leaves the server with age 30 and 0 rings; the server's 999
        // never reaches the device.
        Dispatch.DebugAutoSelectDeviceInConflict();
        Game.Until(() => OnServer(() => (string)Me.State["playersAge"]) == "30", 600);
        Assert.Equal("0", OnServer(() => (string)Me.State["rings"]));
        Assert.Equal(0, PlayerState.Instance.Rings);
    }

    [Fact]
    public void SocialSignInSyncsFriendsWhoPlayAndNamesThem()
    {
        BootOnline();
        // Of the two social friends only one has a server account, so ActiveFriends holds just
        // that player, named and marked as a social network relation, while the other is the
        // single InactiveFriends entry.
        ServerPlayer bea = AddPlayer(5001, "Bea", "fb-bea");
        var account = new SocialAccount("fb-me", "Me");
        account.Friends.Add(new SocialAccount("fb-bea", "Bea"));
        account.Friends.Add(new SocialAccount("fb-cal", "Cal"));
        SocialAccounts.MakeAvailable("Facebook", account);
        try
        {
            SocialAccounts.SignIn("Facebook");
            ServerDispatchFriends friends = ServerDispatch.FriendsDispatch;
            Game.Until(() => friends.ActiveFriends != null, 900);
            Assert.Equal(new[] { bea.PlayerId }, friends.ActiveFriends.Select(f => f.PlayerId));
            Assert.Equal("Bea", friends.GetFriendName(bea.PlayerId));
            Assert.Equal(SLSocialNetworkType.Facebook, friends.GetSocialRelationship(bea.PlayerId));
            Assert.Equal("Cal", friends.InactiveFriends.Single().name);
            Assert.Equal("fb-me", Me.FacebookId);
        }
        finally
        {
            // Signing out sits in finally so it runs even when an assertion fails; afterwards
            // ActiveFriends is null again.
            SocialAccounts.SignOut("Facebook");
        }
        Assert.Null(ServerDispatch.FriendsDispatch.ActiveFriends);
    }

    [Fact]
    public void SigningInToAnotherPlayersAccountSwitchesToItsSave()
    {
        BootOnline();
        MonoSingleton<AgeLimitManager>.Instance.SetPlayersAge(30);
        Game.Until(() => Me.State != null, 300);
        ServerPlayer bea = AddPlayer(5001, "Bea", "fb-bea");
        OnServer(() =>
        {
            // The other account gets a deep copy of the local save with 777 rings at version 3, so
            // the switch shows in PlayerState.Rings.
            bea.State = (JsonObject)Me.State.DeepClone();
            bea.State["rings"] = "777";
            bea.StateVersion = 3;
        });
        SocialAccounts.MakeAvailable("Facebook", new SocialAccount("fb-bea", "Bea"));
        try
        {
            SocialAccounts.SignIn("Facebook");
            Game.Until(() => PlayerState.Instance.Rings == 777, 600);
            // Signing in with that account's social id moves the device to that player:
            // LocalPlayerID changes and the account_changed dialog is shown.
            Assert.Equal(bea.PlayerId, ServerDispatch.LocalPlayerID);
            Assert.Equal((int)DialogPageIdentifier.account_changed, DialogSystem.Instance.CurrentPageID);
        }
        finally
        {
            SocialAccounts.SignOut("Facebook");
        }
    }

    [Fact]
    public void FriendCodeAddsAFriendUntilRemovedAndAnUnknownCodeIsRefused()
    {
        BootOnline();
        ServerPlayer bea = AddPlayer(5001, "Bea");
        FriendRequestManager requests = MonoSingleton<FriendRequestManager>.Instance;
        // Both requests go out together; the wait is on the unknown code, after which the known
        // code is expected to be Accepted already.
        requests.AddRequest("BEA");
        requests.AddRequest("NOBODY");
        Func<string, FriendRequestManager.RequestStatus> status = code => PlayerState.Instance.FriendsRequests.First(r => r.FriendCode == code).RequestCurrentStatus;
        Game.Until(() => status("NOBODY") == FriendRequestManager.RequestStatus.Error_NotFound, 900);
        Assert.Equal(FriendRequestManager.RequestStatus.Accepted, status("BEA"));
        Assert.Equal(new[] { bea.PlayerId }, ServerDispatch.FriendsDispatch.ActiveFriends.Select(f => f.PlayerId));
        // The friendship runs both ways: the local id is also in the other player's CustomFriends
        // on the server.
        Assert.Contains(ServerDispatch.LocalPlayerID, OnServer(() => bea.CustomFriends.ToList()));

        Assert.True(Dispatch.RequestRemoveCustomFriend(bea.PlayerId));
        Game.Until(() => ServerDispatch.FriendsDispatch.ActiveFriends.Length == 0, 300);
    }

    [Fact]
    public void FriendLimitStopsAddingUntilAFriendIsRemoved()
    {
        BootOnline();
        OnServer(() =>
        {
            // Fifty custom friends, ids 6000 to 6049, are put on the server first, so the next
            // request is refused with Error_Limit.
            for (int i = 0; i < 50; i++)
            {
                Me.CustomFriends.Add(AddPlayer(6000 + i, "Friend" + i).PlayerId);
            }
        });
        AddPlayer(5001, "Bea");
        MonoSingleton<FriendRequestManager>.Instance.AddRequest("BEA");
        Game.Until(() => PlayerState.Instance.FriendsRequests[0].RequestCurrentStatus == FriendRequestManager.RequestStatus.Error_Limit, 900);
        Assert.False(ServerDispatch.IsAddFriendAvailable());

        // Removing id 6000 frees a slot at once: IsAddFriendAvailable is true without waiting on
        // the server.
        Dispatch.RequestRemoveCustomFriend(6000);
        Assert.True(ServerDispatch.IsAddFriendAvailable());
    }

    [Theory]
    [InlineData("Runner", true, "Runner")]
    [InlineData("Bea", true, "-")]
    [InlineData("Runner", false, "-")]
    public void NameChangeIsKeptOnlyWhenTheServerAcceptsIt(string name, bool serverUp, string expected)
    {
        BootOnline();
        AddPlayer(5001, "Bea");
        if (!serverUp)
        {
            GameServer.Stop();
        }
        var recorder = new Recorder();
        HLEventDispatch.RegisterInterest("ChangeNameResponse", recorder);
        // CustomName takes the requested name at once; after the single ChangeNameResponse it
        // stays only if the server accepts it and reads - otherwise, as for a name an existing
        // player holds or a stopped server.
        Assert.True(ServerDispatch.RequestChangeName(name));
        Assert.Equal(name, ServerDispatch.CustomName);
        Game.Until(() => recorder.Calls.Count == 1, 300);
        HLEventDispatch.UnregisterAllInterests(recorder);
        Assert.Equal(expected, ServerDispatch.CustomName);
    }

    [Fact]
    public void PushNotificationReachesTheFriendsNamed()
    {
        BootOnline();
        ServerPlayer bea = AddPlayer(5001, "Bea");
        var message = new PostNotificationMessage { RecipientIds = new[] { bea.PlayerId }, Message = "You were overtaken" };
        // Recipients are named by player id, and the second argument is null; the server keeps the
        // text in that player's Notifications.
        Dispatch.DoPostNotification(new[] { message }, null);
        Game.Until(() => OnServer(() => bea.Notifications.Contains("You were overtaken")), 300);
    }

    [Fact]
    public void LiveStringsOverrideTheTextAndOutlastARestart()
    {
        BootOnline();
        // Once online, the server's live strings replace NO_SERVER_TITLE; after a pause and a boot
        // from the same folder, before the server is reached, the replaced text still shows, so it
        // was kept on the device.
        Game.Until(() => HLLanguage.Strings.GetString(LanguageStringIdentifier.NO_SERVER_TITLE) == "Server down for maintenance", 300);
        EngineLoop.SendApplicationMessage("OnApplicationPause", true);

        Game.Boot(Game.SaveFolder);
        Assert.False(ServerDispatch.IsServerOnline());
        Assert.Equal("Server down for maintenance", HLLanguage.Strings.GetString(LanguageStringIdentifier.NO_SERVER_TITLE));
    }

    [Fact]
    public void EventsOpenOrStartingWithinADayAreListedAndOnlyOpenOnesCanBeEntered()
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        BootNewDeviceOnThisServer(() =>
        {
            // Server.Events[1] starts in 23 hours, Server.Events[2] ended an hour ago, and a new
            // event, id 4, starts in 25 hours; only ids 1 and 2 reach the client's list.
            Server.Events[1].StartTime = now + 23 * 3600;
            Server.Events[2].EndTime = now - 3600;
            var later = (JsonObject)Server.Events[0].Definition.DeepClone();
            later["EventId"] = 4;
            Server.Events.Add(new ServerEvent { Definition = later, EventId = 4, StartTime = now + 25 * 3600, EndTime = now + 48 * 3600 });
        });
        ServerDispatchEvents events = MonoSingleton<ServerDispatchEvents>.Instance;
        Game.Until(() => events.EventDefinitions.Count > 0, 300);
        Assert.Equal(new[] { 1, 2 }, events.EventDefinitions.Select(e => e.EventId));

        var recorder = new Recorder();
        HLEventDispatch.RegisterInterest("EnterEventResponse", recorder);
        HLEventDispatch.RegisterInterest("EventDataUpdated", recorder);
        // Entering 2 gives one Failed response; entering 1 gives Ok and a data update, so the
        // count reaches 3; the fetch adds the fourth, and the server then holds a score for the
        // local player in Server.Events[0].
        events.EnterEvent(2);
        Game.Until(() => recorder.Calls.Count == 1, 300);
        events.EnterEvent(1);
        Game.Until(() => recorder.Calls.Count == 3, 300);
        events.EventDataFetch(1);
        Game.Until(() => recorder.Calls.Count == 4, 300);
        HLEventDispatch.UnregisterAllInterests(recorder);
        Assert.Equal(new[] { "Enter Failed", "Enter Ok", "Data 1", "Data 1" }, recorder.Calls);
        Assert.True(OnServer(() => Server.Events[0].Scores.ContainsKey(ServerDispatch.LocalPlayerID)));
    }

    [Fact]
    public void ABTestFileOfThePlayersCohortIsFetchedDecryptedAndParsed()
    {
        BootNewDeviceOnThisServer(() => { });
        // A new device on an unchanged server falls in cohort B; the updater yields one setting
        // with value 2, and the decrypt component gives the cohort B file's text beginning with
        // that setting.
        Assert.Equal("B", Me.Cohort);
        Game.Until(() => ABFileUpdater.Objects != null && ABFileUpdater.Objects.Length == 1 && ABFileUpdater.Objects[0].Value == "2", 300);
        Assert.Equal("ExampleSetting", ABFileUpdater.Objects[0].Name);
        Assert.StartsWith("ExampleSetting=2\0", new GameObject("Dev").AddComponent<DEV_ABTestingFileDecrypt>().Decrypt(Server.ABTestFile("B")));
    }

    [Fact]
    public void OtherCommandsReachTheServer()
    {
        BootOnline();
        ServerPlayer bea = AddPlayer(5001, "Bea");
        // The same promo code returns 0 the first time and 2 when redeemed again.
        Assert.Equal(0, Send("CTNetRedeemPromoCode", "WELCOME"));
        Assert.Equal(2, Send("CTNetRedeemPromoCode", "WELCOME"));
        Assert.Equal(0, Send("CTNetPostDOBCurrency", new PostDOBCurrencyRequest { DateOfBirth = "2000-01-31", Currency = "GBP" }));
        Assert.Equal(0, Send("CTNetPostException", new PostExceptionRequest { ExceptionLog = "boom" }));
        Assert.Equal(0, Send("CTNetPostInvite", new PostTrackInviteRequest { Type = 0, FriendId = "fb-cal" }));
        Assert.Equal(0, Send("CTNetPostMessage", new PostMessageRequest { RecipientId = bea.PlayerId, Message = "hi" }));

        ServerPlayer me = Me;
        // The server keeps date of birth, currency, the exception text and the invite as type and
        // friend id joined by a colon, and the message lands in the recipient's inbox.
        Assert.Equal("2000-01-31 GBP boom 0:fb-cal", me.DateOfBirth + " " + me.Currency + " " + me.Exceptions.Single() + " " + me.Invites.Single());
        Assert.Equal("hi", (string)bea.Inbox.Single()["Text"]);
    }

    [Fact]
    public void PlugInsStartAndNativeStoreAndAdCallbacksBecomeGameEvents()
    {
        var recorder = new Recorder();
        foreach (string name in new[] { "LorsalioPlugIns_InitialisedOnGame", "ProvideContent", "PaymentFailed", "RestorePurchasesComplete",
            "RestorePurchasesFailed", "AdIncentivisedVideoComplete", "AdInactive" })
        {
            // Interest is registered before Game.Boot, so the plug-in initialisation event is
            // caught as the first call.
            HLEventDispatch.RegisterInterest(name, recorder);
        }
        try
        {
            Game.Boot();
            AlleLorController controller = AlleLorController.Instance;
            Assert.Same(UnityEngine.Object.FindObjectOfType<AlleLorController>(), controller);
            controller.ProvideContent("file\n7\n1\nrsr.pack\ntxn-1\nsig\nkey\nconsumable\n0\nset");
            // Native messages are newline-separated fields: a failed transaction carries product
            // and error code, a restore with first field 1 reports the flags after it while 0
            // reports failure, and a rewarded video ending true gives Watched then AdInactive,
            // false only AdInactive.
            controller.StoreTransactionFailed("rsr.pack\n2");
            controller.StoreRestoreComplete("1\n3");
            controller.StoreRestoreComplete("0\n0");
            controller.RewardedVideoEnded("true");
            controller.RewardedVideoEnded("false");
            Assert.Equal(new[]
            {
                "InitialisedOnGame", "file,7," + (ProvideContentSource)1 + ",rsr.pack,txn-1,consumable,0,set", "PaymentFailed rsr.pack 2",
                "Restored 3", "RestoreFailed", "Watched", "AdInactive", "AdInactive"
            }, recorder.Calls);

            // A settings value of 1 turns on the tickets-refilled notification.
            controller.UserRegisteredNotificationSettings("1");
            Assert.True(PlayerState.Instance.IsNotificationEnabled(NotificationManager.NotificationType.TicketsRefilled));
        }
        finally
        {
            HLEventDispatch.UnregisterAllInterests(recorder);
        }
    }

    [Theory]
    [InlineData(25, true)]
    [InlineData(10, false)]
    public void AdsStartOnlyOnceTheAgeGateLetsThemIn(int age, bool started)
    {
        // Resetting ads first makes Initialised start false; five frames show ads do not start
        // before an age is set, then age 25 starts them and 10 does not.
        Ads.OnApplicationQuit();
        Game.Boot();
        Game.Frames(5);
        Assert.False(Ads.Initialised);
        MonoSingleton<AgeLimitManager>.Instance.SetPlayersAge(age);
        Game.Frames(2);
        Assert.Equal(started, Ads.Initialised);
    }

    [Fact]
    public void LoginIsTrackedWithThePlayersIds()
    {
        // The tracked events are cleared first so Single finds this boot's one login event;
        // playerAge is -1 because no age was set.
        AppsFlyer.Events.Clear();
        BootOnline();
        Assert.Equal("YOUR_APPSFLYER_DEV_KEY", AppsFlyer.DevKey);
        string login = AppsFlyer.Events.Single(e => e.StartsWith("af_login "));
        Assert.Contains("deviceID=" + Utils.GetDeviceId() + ",", login);
        Assert.Contains("playerID=" + ServerDispatch.LocalPlayerID + ", playerAge=-1", login);
    }

    [Fact]
    public void BundleLoadsAfterTheBundleItRequiresFromTheServersAddress()
    {
        BootOnline();
        var catalog = ScriptableObject.CreateInstance<AssetBundleCatalog>();
        catalog.Bundles.Add(new AssetBundleCatalog.AssetBundleData("common", -1, 1, true, "", "", "", true));
        catalog.Bundles.Add(new AssetBundleCatalog.AssetBundleData("zone", 2, 0xAB, false, "", "", "common", false));
        // Version 2 of zone requires common, and the name zone_2_ finds the same entry that the
        // base name zone returns.
        Assert.Equal(1, catalog.GetAssetBundlesForBaseName("zone", out List<AssetBundleCatalog.AssetBundleData> zones));
        AssetBundleHandle zone = AssetBundleManager.GetBundle(catalog, catalog.GetAssetBundleDataForBundleName("zone_2_"));
        Assert.Same(zones[0], catalog.GetAssetBundleDataForBundleName("zone_2_"));

        // Loading zone also loads the common bundle it requires; the load runs as a coroutine on
        // the dispatch object.
        Dispatch.StartCoroutine(zone.Load());
        Game.Until(() => zone.IsReady, 300);
        Assert.True(zone.IsLatest && AssetBundleManager.Contents["common"].IsLoaded);
        // The debug helper writes each bundle's state into its Text within two frames, and the CRC
        // 0xAB prints as AB.
        Text debug = new GameObject("BundleDebug", typeof(Text), typeof(AssetBundleDebugHelper)).GetComponent<Text>();
        Game.Frames(2);
        Assert.Contains("zone_2_\n\t- CRC : AB .. isReady : True\n", debug.text);

        // Unload(true) unloads both the zone and the common bundle it required.
        zone.Unload(true);
        Assert.False(zone.IsLoaded || AssetBundleManager.Contents["common"].IsLoaded);
    }

    [Fact]
    public void DebugOutputIsFrameNumberedAndInvalidValuesAreReported()
    {
        // A reset and one frame give a known frame count: Log lines carry Time.frameCount,
        // NotInvalid stays silent for a valid transform, and it logs Error: with the message for a
        // NaN location or an infinite rotation part.
        Scene.Reset();
        EngineLoop.RunFrame();
        HLOutput.Log("Hit");
        HLAssert.NotInvalid(new LightweightTransform(Vector3.one, Quaternion.identity), "fine");
        HLAssert.NotInvalid(new LightweightTransform(new Vector3(float.NaN, 0, 0), Quaternion.identity), "bad transform");
        HLAssert.NotInvalid(new Quaternion(0, float.PositiveInfinity, 0, 1), "bad rotation");
        Assert.Equal(new[] { Time.frameCount + ": Hit", "Error: bad transform", "Error: bad rotation" }, Scene.Log);
    }

    [Fact]
    public void LightweightTransformStepsTowardsATargetWithoutOvershooting()
    {
        var current = new LightweightTransform(Vector3.zero, Quaternion.identity);
        var target = new LightweightTransform(new Vector3(0, 0, 10), Quaternion.Euler(0, 90, 0));
        // With these arguments, 2 moves z from 0 to 2 with no turn; 20 with 8 left stops at 10
        // without overshoot, 30 turns y to 30 of the 90, and true then sets the target's
        // orientation.
        current.SmoothTowards(target, 2, 0, false);
        Assert.Equal(new Vector3(0, 0, 2), current.Location);
        Assert.Equal(Quaternion.identity, current.Orientation);

        current.SmoothTowards(target, 20, 30, false);
        Assert.Equal(new Vector3(0, 0, 10), current.Location);
        Assert.Equal(30, current.Orientation.eulerAngles.y, 3);

        current.SmoothTowards(target, 0, 0, true);
        Assert.Equal(target.Orientation, current.Orientation);
    }
}
