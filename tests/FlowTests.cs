/*
 * The run flow (start, intro cutscene, end, force quit), lighting, localised and live
 * text, UI effects, the back key, event interstitials, device gating and telemetry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lorsalio.Localisation;
using SonicDash.Cameras;
using SonicDash.Player;
using SonicDash.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FlowTests
{
    /// <summary>
    /// Counts CutscenesFinished events for the cutscene fact.
    /// </summary>
    private class Listener
    {
        public int CutscenesFinished;

        /// <summary>
        /// Private and called nowhere in this file. The cutscene fact's count reaching 1 after
        /// RegisterInterest with "CutsceneFinished" depends on the dispatcher calling this method.
        /// </summary>
        private void Event_CutsceneFinished()
        {
            CutscenesFinished++;
        }
    }

    private static bool OnPage(MenuPageIdentifier page)
    {
        return MenuSystem.Instance.CurrentPageID == (int)page && MenuSystem.Instance.CanLeaveCurrentPage();
    }

    private static bool DialogOpen(DialogPageIdentifier dialog)
    {
        return DialogSystem.Instance.CurrentPageID == (int)dialog && DialogSystem.Instance.CanLeaveCurrentPage();
    }

    // Leaves the splash page for the landing page, as the player's tap does.
    private static void GoToLanding()
    {
        Game.Tap<OpenMenuPage>(page => page.OpenPage());
        Game.Until(() => OnPage(MenuPageIdentifier.landing), 300);
    }

    private static void StartFreeRun()
    {
        // Does not boot; every caller runs Game.Boot first.
        GoToLanding();
        Game.Tap<SonicDash.UI.Content.LandingPage>(landing => landing.StartGame());
        Game.Until(() => GameFlow.Instance.RunInProgress, 600);
    }

    // Waits for the server's events to arrive.
    private static List<SonicDash.Events.Event> VisibleEvents()
    {
        List<SonicDash.Events.Event> events = new List<SonicDash.Events.Event>();
        // The list is cleared before each poll so no entries from an earlier poll remain. The wait
        // ends on the first non-empty answer, and that list is returned.
        Game.Until(() => { events.Clear(); SonicDash.Events.EventsController.Instance.GetVisibleEvents(events); return events.Count > 0; }, 300);
        return events;
    }

    // Runs the action with the console captured (the tracking plug-in's stand-in writes there).
    private static string Console(Action action)
    {
        // Console.Out is swapped for a StringWriter and put back in finally, so a failing action
        // or a wait inside it still restores the console before the exception leaves.
        TextWriter previous = System.Console.Out;
        StringWriter output = new StringWriter();
        System.Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            System.Console.SetOut(previous);
        }
        return output.ToString();
    }

    [Fact]
    public void FreeRunStartsBehindTheSwipeOverlayAndPlaysTheIntroCutscene()
    {
        Game.Boot();
        Listener listener = new Listener();
        HLEventDispatch.RegisterInterest("CutsceneFinished", listener);
        GoToLanding();
        Game.Tap<SonicDash.UI.Content.LandingPage>(landing => landing.StartGame());

        // Checked right after the tap, before any frame has run: the swipe overlay is up and the
        // landing page takes no input.
        Assert.True(OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.game_swipe));
        Assert.False(MenuSystem.Instance.CurrentPage.IsInteractable);
        Game.Until(() => GameFlow.Instance.RunInProgress, 600);
        Assert.False(OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.game_swipe));
        Assert.True(OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.ingameHUD));
        Assert.True(MenuSystem.Instance.Empty);
        Assert.NotNull(Team.Instance.CurrentCharacter);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<Cutscene>());
        // During the intro the camera is in some state other than Following.
        Assert.False(CameraStateMachine.Instance.IsInState(CameraStates.Following));

        // The count must be exactly 1 when polled.
        Game.Until(() => listener.CutscenesFinished == 1, 120);
        // One frame after the finish, the cutscene object is gone and the camera follows.
        Game.Frames(1);
        Assert.Null(UnityEngine.Object.FindObjectOfType<Cutscene>());
        Assert.True(CameraStateMachine.Instance.IsInState(CameraStates.Following));
        // Unregistering stops the dispatcher from holding this listener beyond the fact.
        HLEventDispatch.UnregisterAllInterests(listener);
    }

    [Fact]
    public void DeathEndsTheRunWithTelemetryATrackingEventAndTheResultsPage()
    {
        Game.Boot();
        StartFreeRun();
        // The death and the wait for the run's end happen inside Console, so the tracking line
        // written at the end of the run is in the captured text.
        string console = Console(() =>
        {
            Team.Instance.CurrentCharacter.MainTrackMovementController.Die(true);
            Game.Until(() => !GameFlow.Instance.RunInProgress, 300);
        });

        Assert.True(Game.Logged("Telemetry: A4_EndRun runType=FreeRun reason=Died"));
        // Only a leading part and one later field of the tracked line are checked.
        Assert.Contains("AppsFlyer event sd_pve_runend {characterID=sonic, characterLevel=1,", console);
        Assert.Contains("endState=died,", console);
        Game.Until(() => OnPage(MenuPageIdentifier.results), 300);
        Assert.False(OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.ingameHUD));
        Assert.False(Game.ExceptionLogged());
    }

    [Fact]
    public void AnEventRunEndedOfflineAsksToTryAgainBeforeTheResults()
    {
        Game.Boot();
        List<SonicDash.Events.Event> events = VisibleEvents();
        GoToLanding();
        // EventCommence is called directly for event id 1, without the entry dialog's button.
        SonicDash.UI.Content.EventEnterDialog.EventCommence(events.Find(e => e.EventId == 1));
        Game.Until(() => GameFlow.Instance.RunInProgress, 600);
        // The game goes offline only after the run has started, so the entry itself happened
        // online. The finally block restores reachability even when an assertion fails, so later
        // facts run online.
        Application.internetReachability = NetworkReachability.NotReachable;
        try
        {
            Team.Instance.CurrentCharacter.MainTrackMovementController.Die(true);
            Game.Until(() => DialogOpen(DialogPageIdentifier.general_information), 300);
            Assert.Equal("No internet connection", ((DialogGeneralInformation)DialogSystem.Instance.CurrentPage).Title);
            // The end-of-run telemetry is logged even though the connection is down.
            Assert.True(Game.Logged("Telemetry: A4_EndRun runType=Event reason=Died"));
            // Retrying while still offline brings the same dialog back, and the results page stays
            // out of the stack.
            Game.Tap<DialogGeneralInformation>(dialog => dialog.PositiveButton());
            Game.Until(() => DialogOpen(DialogPageIdentifier.general_information), 300);
            Assert.False(MenuSystem.Instance.IsPageInStack((int)MenuPageIdentifier.results));

            // With the connection back, the same retry leads on to the results.
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Game.Tap<DialogGeneralInformation>(dialog => dialog.PositiveButton());
            Game.Until(() => OnPage(MenuPageIdentifier.results), 300);
        }
        finally
        {
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    [Fact]
    public void QuitFromPauseGoesToSplashAndTheNextRunPlaysTheShortIntro()
    {
        Game.Boot();
        StartFreeRun();
        Game.Tap<PauseButton>(button => button.Press());
        Game.Until(() => OnPage(MenuPageIdentifier.pause), 100);
        Game.Tap<RequestPause>(pause => pause.Quit());

        // The run is over immediately after Quit, before any frame, and telemetry carries the
        // force-quit reason.
        Assert.False(GameFlow.Instance.RunInProgress);
        Assert.True(Game.Logged("Telemetry: A4_EndRun runType=FreeRun reason=Force Quit"));
        Game.Until(() => OnPage(MenuPageIdentifier.splash), 100);
        Assert.False(OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.ingameHUD));
        // Quitting must also undo the pause: pause is off and the time scale is back to 1.
        Assert.False(PauseSystem.Instance.IsPaused);
        Assert.Equal(1.0f, Time.timeScale);

        // The first intro lasts 3 s; later ones skip the 2 s opening shot.
        StartFreeRun();
        // After 32 frames the shortened intro is over and no cutscene object remains.
        Game.Frames(32);
        Assert.Null(UnityEngine.Object.FindObjectOfType<Cutscene>());
    }

    [Fact]
    public void ZoneLightingForThisDeviceComesInOnRunStartAndTunnelLightingInTunnels()
    {
        Game.Boot();
        Color zone = new Color(0.2f, 0.6f, 1.0f);
        // One bit per device type: a type of 3 gives 1 << 3 = 8. The first entry's mask, ~device,
        // has every bit except this one and carries red. The second has only this bit and carries
        // the zone colour, so seeing the zone colour shows the device was matched.
        int device = 1 << (int)SonicDash.SupportedDevices.getCurrentDeviceType();
        LightingManager.Instance.LoadZoneLighting(ZoneLighting(~device, Color.red, device, zone));
        // Ambient starts black so the wait cannot pass on a colour left from before.
        RenderSettings.ambientLight = Color.black;
        StartFreeRun();
        Game.Until(() => Near(RenderSettings.ambientLight, zone) && Near(RenderSettings.fogColor, zone), 60);

        // The tunnel event alone moves ambient to the tunnel colour.
        HLEventDispatch.GenerateEvent("EnterTunnel");
        Game.Until(() => Near(RenderSettings.ambientLight, new Color(0.4f, 0.4f, 0.45f)), 60);
        // The tunnel has loaded the next zone, whose lighting comes in after the swap.
        HLEventDispatch.GenerateEvent("TeamSwapCharacterSelected");
        // After the swap, the colour is the next zone's, not the one loaded above.
        Game.Until(() => Near(RenderSettings.ambientLight, new Color(1.0f, 0.85f, 0.7f)), 60);
    }

    private static bool Near(Color a, Color b)
    {
        // Sums the absolute red, green and blue differences and ignores alpha: errors of 0.0004 in
        // red and 0.0005 in blue sum to 0.0009 and pass.
        return Mathf.Abs(a.r - b.r) + Mathf.Abs(a.g - b.g) + Mathf.Abs(a.b - b.b) < 0.001f;
    }

    // A zone lighting prefab whose entries pair a device mask with a light colour.
    private static ZoneLighting ZoneLighting(int mask1, Color light1, int mask2, Color light2)
    {
        GameObject prefab = new GameObject("ZoneLighting");
        // The object is made inactive before AddComponent, so the component's Awake and OnEnable
        // do not run while its fields are filled in by reflection.
        prefab.SetActive(false);
        ZoneLighting lighting = prefab.AddComponent<ZoneLighting>();
        // LightingData is a private nested type reached by reflection; CreateInstance with true
        // allows its non-public constructor.
        Type dataType = typeof(ZoneLighting).GetNestedType("LightingData", System.Reflection.BindingFlags.NonPublic);
        Array entries = Array.CreateInstance(dataType, 2);
        for (int i = 0; i < 2; i++)
        {
            object data = Activator.CreateInstance(dataType, true);
            // Entry 0 takes the first mask and colour, entry 1 the second; ambient and fog get the
            // same colour.
            Scene.Set(data, "m_supportedDevices", new SonicDash.Utils.BitFlags32(i == 0 ? mask1 : mask2));
            Scene.Set(data, "m_ambientLightColor", i == 0 ? light1 : light2);
            Scene.Set(data, "m_fogLightColor", i == 0 ? light1 : light2);
            entries.SetValue(data, i);
        }
        Scene.Set(lighting, "m_lightingData", entries);
        return lighting;
    }

    [Theory]
    [InlineData(PlatformSpecificEnabler.Platform.Android, true, true)]
    [InlineData(PlatformSpecificEnabler.Platform.Android, false, false)]
    [InlineData(PlatformSpecificEnabler.Platform.iOS, true, false)]
    [InlineData(PlatformSpecificEnabler.Platform.iOS | PlatformSpecificEnabler.Platform.AmazonUnderground, false, true)]
    public void PlatformSpecificObjectsShowOnlyOnTheirPlatform(PlatformSpecificEnabler.Platform platform, bool enabled, bool shown)
    {
        Scene.Reset();
        GameObject target = new GameObject("PlatformOnly");
        target.SetActive(false);
        PlatformSpecificEnabler enabler = target.AddComponent<PlatformSpecificEnabler>();
        // Both fields are set while the object is inactive, so the enabler sees them when
        // activation runs it.
        Scene.Set(enabler, "m_platform", platform);
        Scene.Set(enabler, "m_enabled", enabled);
        target.SetActive(true);
        // The four cases show that m_enabled false inverts the rule. Android with true is shown
        // and with false hidden, iOS with true is hidden, and the two-platform flag without
        // Android, set false, is shown.
        Assert.Equal(shown, target.activeSelf);
    }

    [Fact]
    public void BackKeyClosesTheTopDialogThenGoesBackAPage()
    {
        Game.Boot();
        GoToLanding();
        Game.Tap<OpenMenuPage>(page => page.OpenPage());
        Game.Until(() => OnPage(MenuPageIdentifier.settings), 100);
        DialogGeneralInformationHelper.OpenDialogGeneralInformation(new DialogGeneralInformation.DisplayProperties(), true);
        Game.Until(() => DialogOpen(DialogPageIdentifier.general_information), 100);

        // The first Escape only closes the dialog and leaves settings current; the second goes
        // back to the landing page.
        EngineLoop.PressKey(KeyCode.Escape);
        Game.Until(() => DialogSystem.Instance.Empty, 100);
        Assert.True(OnPage(MenuPageIdentifier.settings));
        EngineLoop.PressKey(KeyCode.Escape);
        Game.Until(() => OnPage(MenuPageIdentifier.landing), 100);
    }

    [Fact]
    public void AnEventWithAnInterstitialShowsItOnceASessionOnTheLandingPage()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        GameServer.Start(0, Path.Combine(folder, "server.json"));
        System.Text.Json.Nodes.JsonObject definition = GameServer.Current.Commands.Events[1].Definition;
        // The same setup as BootWithAdvert in EventPagesMissionsLadderTests: the server event at
        // position 1 gets the interstitial params before the game boots.
        definition["Params"] = System.Text.Json.Nodes.JsonNode.Parse("[{\"Key\":\"showinterstitial\",\"Value\":\"true\"},{\"Key\":\"contentid\",\"Value\":\"event_advert\"}]");
        GameServer.Current.Commands.Save();
        Game.Boot(folder);
        VisibleEvents();
        Game.Frames(5);
        // With the events in, five frames bring no dialog while the game is still off the landing
        // page.
        Assert.True(DialogSystem.Instance.Empty);

        GoToLanding();
        Game.Until(() => DialogOpen(DialogPageIdentifier.event_advert), 100);
        // The advert belongs to event id 2, the server event changed above.
        Assert.Equal(2, ((SonicDash.UI.Content.DialogContentController)DialogSystem.Instance.CurrentPage).CurrentEvent.EventId);
        DialogSystem.Instance.CloseCurrentPage();
        Game.Tap<OpenMenuPage>(page => page.OpenPage());
        Game.Until(() => OnPage(MenuPageIdentifier.settings), 100);
        MenuSystem.Instance.MoveToPreviousPage();
        Game.Until(() => OnPage(MenuPageIdentifier.landing), 100);
        Game.Frames(5);
        // Closed once, then left for settings and returned to: the landing page brings no second
        // advert within five frames.
        Assert.True(DialogSystem.Instance.Empty);
    }

    [Fact]
    public void ServerLiveStringsOverrideTheStringsFileAndAreKeptForTheNextStart()
    {
        Game.Boot();
        GameObject label = new GameObject("Label", typeof(Text));
        label.SetActive(false);
        // The string id is set while the object is inactive, so it is in place when the component
        // wakes; the first text comes from the strings file.
        Scene.Set(label.AddComponent<HLLocalisedString>(), "m_stringId", LanguageStringIdentifier.NO_SERVER_TITLE);
        label.SetActive(true);
        Assert.Equal("Server unavailable", label.GetComponent<Text>().text);
        // The wait ends when live text from the server replaces the file's text, and that text is
        // kept for the check after the restart.
        Game.Until(() => label.GetComponent<Text>().text != "Server unavailable", 300);
        string live = label.GetComponent<Text>().text;

        EngineLoop.SendApplicationMessage("OnApplicationQuit", null);
        Game.Boot(Game.SaveFolder);
        // After quitting and booting again, the language strings return the live text as soon as
        // Boot returns.
        Assert.Equal(live, HLLanguage.Strings.GetString(LanguageStringIdentifier.NO_SERVER_TITLE));
        GameObject unlock = new GameObject("Unlock", typeof(Text));
        unlock.SetActive(false);
        FormatFeatureUnlockString format = unlock.AddComponent<FormatFeatureUnlockString>();
        Scene.Set(format, "m_targetString", unlock.GetComponent<Text>());
        Scene.Set(format, "m_sourceStringID", LanguageStringIdentifier.CHARACTER_UNLOCK_REQUIREMENTS);
        Scene.Set(format, "m_featureName", "Events");
        // The feature name and source id are set before activation; the expected text is the
        // events feature's unlock requirement.
        unlock.SetActive(true);
        Assert.Equal("Reach level 5 to unlock", unlock.GetComponent<Text>().text);
    }

    [Theory]
    [InlineData(3, "3d 4h left")]
    [InlineData(1, "1d 4h left")]
    [InlineData(0, "04:05:06 left")]
    public void TimeRemainingIsShownInDaysOrAsAClock(int days, string shown)
    {
        Scene.Reset();
        // After Scene.Reset, a language strings object is created so the formatter has strings to
        // read.
        new GameObject("Language", typeof(HLLanguageStrings));
        // With a day or more, only days and hours are shown: 3 days, 4 hours, 5 minutes and 6
        // seconds gives "3d 4h left". Under a day the full clock is shown, "04:05:06 left".
        Assert.Equal(shown, TimeDisplayUtility.FormatTimeRemaining(new TimeSpan(days, 4, 5, 6)));
    }

    // A 100 x 10 quad as two triangles, lower left at the origin.
    private static VertexHelper Quad()
    {
        List<UIVertex> stream = new List<UIVertex>();
        // Two triangles, (0,0),(0,10),(100,10) and (100,10),(100,0),(0,0), every vertex white and
        // opaque.
        foreach (Vector2 corner in new[] { new Vector2(0, 0), new Vector2(0, 10), new Vector2(100, 10), new Vector2(100, 10), new Vector2(100, 0), new Vector2(0, 0) })
        {
            UIVertex vertex = new UIVertex();
            vertex.position = corner;
            vertex.color = new Color32(255, 255, 255, 255);
            stream.Add(vertex);
        }
        VertexHelper helper = new VertexHelper();
        helper.AddUIVertexTriangleStream(stream);
        return helper;
    }

    private static List<UIVertex> Apply(BaseMeshEffect effect)
    {
        // Each call builds a fresh quad, so effects tried one after another do not stack.
        VertexHelper helper = Quad();
        effect.ModifyMesh(helper);
        List<UIVertex> stream = new List<UIVertex>();
        helper.GetUIVertexStream(stream);
        return stream;
    }

    [Fact]
    public void MeshEffectsShearOutlineAndSpreadTheChevronBarAcrossTheGraphic()
    {
        Scene.Reset();
        GameObject graphic = new GameObject("Graphic", typeof(RectTransform), typeof(Image));
        Lorsalio.UI.Shear shear = graphic.AddComponent<Lorsalio.UI.Shear>();
        Scene.Set(shear, "m_horizontal", 0.5f);
        List<UIVertex> sheared = Apply(shear);
        // Both points fit an x shift of 0.5 × (y − 5), with 5 the quad's mid-height: y 0 gives
        // −2.5 and y 10 gives +2.5.
        Assert.Equal(new Vector3(-2.5f, 0, 0), sheared[0].position);
        Assert.Equal(new Vector3(2.5f, 10, 0), sheared[1].position);

        List<UIVertex> outlined = Apply(graphic.AddComponent<Lorsalio.UI.BetterOutline>());
        // 30 vertices are five copies of the six. Position 26 equals the quad's third vertex,
        // counted as 24 + 2, which fits the last copy being the quad itself. The first vertex
        // belongs to an outline copy: red 0, moved right and down by more than 0.7.
        Assert.Equal(30, outlined.Count);
        Assert.Equal(new Vector3(100, 10, 0), outlined[26].position);
        Assert.Equal(0, outlined[0].color.r);
        Assert.True(outlined[0].position.x > 0.7f && outlined[0].position.y < -0.7f);

        List<UIVertex> bar = Apply(graphic.AddComponent<Lorsalio.UI.ProgressLadderChevronBar>());
        // uv1 runs across the width: vertex 0 at x 0 gets u 0 and vertex 2 at x 100 gets u 1, with
        // v 0 for both.
        Assert.Equal(new Vector2(0, 0), bar[0].uv1);
        Assert.Equal(new Vector2(1, 0), bar[2].uv1);
    }

    [Fact]
    public void ListItemsOutOfTheViewAreNotDrawnUntilScrolledBack()
    {
        Scene.Reset();
        GameObject view = new GameObject("View", typeof(RectTransform), typeof(ScrollRect));
        GameObject content = new GameObject("Content", typeof(RectTransform));
        content.transform.SetParent(view.transform, false);
        view.GetComponent<ScrollRect>().content = (RectTransform)content.transform;
        Text[] labels = new Text[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject item = new GameObject("Item", typeof(RectTransform));
            item.transform.SetParent(content.transform, false);
            ((RectTransform)item.transform).sizeDelta = new Vector2(100, 40);
            ((RectTransform)item.transform).anchoredPosition = new Vector2(0, -150 * i);
            labels[i] = new GameObject("Label", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            labels[i].transform.SetParent(item.transform, false);
            // Two 100 × 40 items, the second 150 below the first. Each carries the helper, and its
            // child label's enabled flag is what the checks read.
            item.AddComponent<ScrollRectRendererOptimiserHelper>();
        }
        view.AddComponent<ScrollRectRendererOptimiser>();
        // The optimiser is added after the items, and one frame later only the item in view has
        // its label enabled.
        Game.Frames(1);
        Assert.True(labels[0].enabled);
        Assert.False(labels[1].enabled);

        // Content moved up 150 and the scroll set to the bottom bring the second item into view
        // and the first out.
        content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 150);
        view.GetComponent<ScrollRect>().verticalNormalizedPosition = 0.0f;
        Game.Frames(1);
        Assert.False(labels[0].enabled);
        Assert.True(labels[1].enabled);
    }

    [Fact]
    public void PullingTheListDownRefreshesOnlyWhenHeldPastTheFullDistance()
    {
        Scene.Reset();
        GameObject view = new GameObject("View", typeof(RectTransform), typeof(ScrollRect));
        RectTransform content = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
        view.GetComponent<ScrollRect>().content = content;
        PullDownRefresh pull = view.AddComponent<PullDownRefresh>();
        int refreshes = 0;
        UnityEngine.Events.UnityEvent onRefresh = new UnityEngine.Events.UnityEvent();
        onRefresh.AddListener(() => refreshes++);
        // The refresh event is a counter set into the component's field.
        Scene.Set(pull, "m_onRefresh", onRefresh);

        content.anchoredPosition = new Vector2(0, -50);
        pull.OnDrag(null);
        Game.Frames(1);
        // A pull of 50 starts the refresh gesture but does not refresh on its own.
        Assert.True(pull.StartedScrolledForRefresh);
        content.anchoredPosition = new Vector2(0, -150);
        pull.OnDrag(null);
        Game.Frames(3);
        // Pulled to 150 and released after three frames: no refresh yet.
        pull.OnEndDrag(null);
        Assert.Equal(0, refreshes);

        // Another drag at the same 150, and eight frames later the distance counts as enough;
        // release refreshes once and clears the flag.
        pull.OnDrag(null);
        Game.Frames(8);
        Assert.True(pull.EnoughScrolledForRefresh);
        pull.OnEndDrag(null);
        Assert.Equal(1, refreshes);
        Assert.False(pull.EnoughScrolledForRefresh);

        // A finger held past the full distance still moves a little: a drag event every frame.
        for (int frame = 0; frame < 8; ++frame)
        {
            // The same hold, with a drag sent on every frame, must still refresh, which brings the
            // count to 2.
            pull.OnDrag(null);
            Game.Frames(1);
        }
        pull.OnEndDrag(null);
        Assert.Equal(2, refreshes);
    }
}
