/*
 * Menus, dialogs and overlays (the page systems), the per-character and event widgets,
 * store prices and purchases, and pausing, resuming and quitting a run.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SonicDash;
using SonicDash.Constants;
using SonicDash.Events;
using SonicDash.Player;
using SonicDash.UI;
using SonicDash.UI.Content;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using EventInfo = SonicDash.UI.Content.EventInfo;

/// <summary>
/// Exercises the menu, dialog and overlay page systems, per-character and event widgets, store
/// purchases, and pausing, resuming and quitting a run. Shared helpers take each test to its
/// starting point: BootToLanding boots and taps on to the landing page, StartRun goes on into a
/// run, and Pause opens the pause page. OnPage and OnDialog count a page as reached only once its
/// system can leave it, that is once the transition has ended. Add, PerCharacter and SetEntry build
/// components and their serialized per-character arrays at runtime, reaching private fields and
/// private nested entry classes by reflection, so the widgets get data shaped as an edited scene
/// would give them.
/// </summary>
public class PagesTests
{
    /// <summary>
    /// Counts MenuSystemClosed events; its handler is private and nothing in this class calls it,
    /// so the count rises only through the interest the test registers with HLEventDispatch.
    /// </summary>
    private class Listener
    {
        public int MenusClosed;

        private void Event_MenuSystemClosed()
        {
            MenusClosed++;
        }
    }

    /// <summary>
    /// Public so the debug tests reuse it; the identifier is cast to int because CurrentPageID
    /// holds an int, as DialogSystem's does in OnDialog.
    /// </summary>
    public static bool OnPage(MenuPageIdentifier page)
    {
        return MenuSystem.Instance.CurrentPageID == (int)page && MenuSystem.Instance.CanLeaveCurrentPage();
    }

    private static bool OnDialog(DialogPageIdentifier dialog)
    {
        return DialogSystem.Instance.CurrentPageID == (int)dialog && DialogSystem.Instance.CanLeaveCurrentPage();
    }

    /// <summary>
    /// Also the start of every path into the debug pages; it waits until the landing page is both
    /// current and done with its transition.
    /// </summary>
    public static void BootToLanding()
    {
        Game.Boot();
        Game.Tap<OpenMenuPage>(page => page.OpenPage());
        Game.Until(() => OnPage(MenuPageIdentifier.landing), 300);
    }

    /// <summary>
    /// Sets one serialized field through Scene.Set; further fields need more Scene.Set calls on the
    /// returned component, as the dialog and overlay tests do.
    /// </summary>
    private static T Add<T>(GameObject owner, string field, object value) where T : Component
    {
        T component = owner.AddComponent<T>();
        Scene.Set(component, field, value);
        return component;
    }

    // A serialized array of one of the widget's own entry classes, one entry per character.
    private static Array PerCharacter(Type owner, string entryClass, Action<object, CharacterDefines.Type> fill)
    {
        // The entry class is a private nested type of the widget, so it is looked up as NonPublic
        // and created with non-public constructors allowed.
        Type entryType = owner.GetNestedType(entryClass, BindingFlags.NonPublic);
        // One entry per character id: index i is the character whose Type value is i, and fill
        // decides what that character's entry holds.
        Array entries = Array.CreateInstance(entryType, CharacterDefines.NumCharacterIDs);
        for (int i = 0; i < entries.Length; i++)
        {
            object entry = Activator.CreateInstance(entryType, true);
            fill(entry, (CharacterDefines.Type)i);
            entries.SetValue(entry, i);
        }
        return entries;
    }

    private static void SetEntry(object entry, string field, object value)
    {
        // Unlike the widgets' own arrays, the entry fields are looked up as public instance
        // fields.
        entry.GetType().GetField(field).SetValue(entry, value);
    }

    // Taps the button on the object of that name, as the host's "tap <Component>.<Method> <object>" does.
    private static void TapButton<T>(string name, Action<T> handler) where T : MonoBehaviour
    {
        // Array.Find returns the first object of type T whose GameObject has that name; the frame
        // after lets the tap take effect.
        handler(Array.Find(UnityEngine.Object.FindObjectsOfType<T>(), button => button.name == name));
        Game.Frames(1);
    }

    private static void StartRun()
    {
        BootToLanding();
        Game.Tap<LandingPage>(landing => landing.StartGame());
        Game.Until(() => GameFlow.Instance.RunInProgress, 600);
    }

    private static void Pause()
    {
        Game.Tap<PauseButton>(button => button.Press());
        Game.Until(() => OnPage(MenuPageIdentifier.pause), 100);
    }

    [Fact]
    public void MenusOpenGoBackToHistoryOrDefaultAndCloseWithTheMenuHud()
    {
        BootToLanding();
        Listener listener = new Listener();
        // Registered before any page change, so the count reflects only the close at the end of
        // the test.
        HLEventDispatch.RegisterInterest("MenuSystemClosed", listener);
        // Landing is the first entry in the history after the boot, so there is nothing to go back
        // to.
        Assert.False(MenuSystem.Instance.CanMoveBack);
        Assert.True(OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.event_nav));

        Game.Tap<OpenMenuPage>(page => page.OpenPage());
        Game.Until(() => OnPage(MenuPageIdentifier.settings), 100);
        Game.Tap<OpenPreviousMenuPage>(back => back.OpenPage());
        Game.Until(() => OnPage(MenuPageIdentifier.landing), 100);
        Assert.False(MenuSystem.Instance.CanMoveBack);

        OpenPreviousMenuPage hudBack = UnityEngine.Object.FindObjectOfType<OpenPreviousMenuPage>();
        // With the history empty, back goes to the pushed default, settings, and moving there this
        // way still leaves no history; popping the default brings it back to landing.
        hudBack.PushDefaultPage(MenuPageIdentifier.settings);
        Game.Tap<OpenPreviousMenuPage>(back => back.OpenPage());
        Game.Until(() => OnPage(MenuPageIdentifier.settings), 100);
        Assert.False(MenuSystem.Instance.CanMoveBack);
        hudBack.PopDefaultPage();
        Assert.Equal(MenuPageIdentifier.landing, hudBack.GetDefaultPage());

        // Closing the only page empties the menu system; the ten frames let the closed event and
        // the HUD hiding happen before they are checked, and exactly one closed event is expected.
        MenuSystem.Instance.CurrentPage.Close();
        Game.Until(() => MenuSystem.Instance.Empty, 100);
        Game.Frames(10);
        Assert.Equal(1, listener.MenusClosed);
        Assert.False(OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.event_nav));
        Assert.False(hudBack.gameObject.activeInHierarchy);
        HLEventDispatch.UnregisterAllInterests(listener);
    }

    [Fact]
    public void EachPageIsReachedByItsButtonFromLandingAndTheResultsLeadBackToLanding()
    {
        BootToLanding();
        // The events page needs its buttons, so the test first waits for the controller to hold
        // three events.
        Game.Until(() => MonoSingleton<EventsController>.Instance.GetNumEvents() == 3, 300);
        foreach (MenuPageIdentifier page in new[] { MenuPageIdentifier.characterselect, MenuPageIdentifier.events, MenuPageIdentifier.leaderboards,
            MenuPageIdentifier.progressLadder, MenuPageIdentifier.ringstore })
        {
            // Each button is found by object name, which the test expects to equal the page
            // identifier's enum name.
            TapButton<OpenMenuPage>(page.ToString(), button => button.OpenPage());
            Game.Until(() => OnPage(page), 100);
            if (page == MenuPageIdentifier.events)
            {
                // An event button opens the info page on its own event.
                List<Event> listed = new List<Event>();
                // The test expects the button named event1 to stand for listed[1], the second
                // visible event.
                MonoSingleton<EventsController>.Instance.GetVisibleEvents(listed);
                // Two components on event1: EventButton.OnClick picks its event first, then the
                // OpenMenuPage on it opens the info page, so the event is chosen before the page
                // shows it.
                TapButton<EventButton>("event1", button => button.OnClick());
                TapButton<OpenMenuPage>("event1", button => button.OpenPage());
                Game.Until(() => OnPage(MenuPageIdentifier.Events_Info), 100);
                Assert.Same(listed[1], EventInfo.Event);
                Game.Tap<OpenPreviousMenuPage>(back => back.OpenPage());
                Game.Until(() => OnPage(MenuPageIdentifier.events), 100);
            }
            Game.Tap<OpenPreviousMenuPage>(back => back.OpenPage());
            Game.Until(() => OnPage(MenuPageIdentifier.landing), 100);
        }

        Game.Tap<LandingPage>(landing => landing.StartGame());
        Game.Until(() => GameFlow.Instance.RunInProgress, 600);
        // Killing the current character ends the run and brings the game to the results page.
        Team.Instance.CurrentCharacter.MainTrackMovementController.Die(true);
        Game.Until(() => OnPage(MenuPageIdentifier.results), 300);
        // Going from results to landing must leave no history, so back has nowhere to go.
        TapButton<OpenMenuPage>("landing", button => button.OpenPage());
        Game.Until(() => OnPage(MenuPageIdentifier.landing), 100);
        Assert.False(MenuSystem.Instance.CanMoveBack);
        Assert.False(Game.ExceptionLogged());
    }

    [Fact]
    public void PagesAskedForDuringATransitionAreShownWhenItEndsAndKeepTheirHistory()
    {
        BootToLanding();
        // The second move is asked while the first transition is running: the current page cannot
        // be left yet and settings is the page still on its way.
        MenuSystem.Instance.MoveToPage(MenuPageIdentifier.settings);
        MenuSystem.Instance.MoveToPage(MenuPageIdentifier.debug);
        Assert.False(MenuSystem.Instance.CanLeaveCurrentPage());
        Assert.Equal((int)MenuPageIdentifier.settings, MenuSystem.Instance.NextPageID);

        // Debug is still shown once settings is done, and back leads through settings to landing,
        // so the queued move kept its history.
        Game.Until(() => OnPage(MenuPageIdentifier.debug), 100);
        Game.Tap<OpenPreviousMenuPage>(back => back.OpenPage());
        Game.Until(() => OnPage(MenuPageIdentifier.settings), 100);
        Game.Tap<OpenPreviousMenuPage>(back => back.OpenPage());
        Game.Until(() => OnPage(MenuPageIdentifier.landing), 100);
    }

    [Fact]
    public void DialogsShowAtOnceOrQueueAndKeepTheMenuFromTakingInput()
    {
        BootToLanding();
        // Every dialog component shares this one GameObject; they are called directly, not found
        // by type.
        GameObject buttons = new GameObject("DialogButtons");
        int opened = 0, closed = 0;
        UnityEvent onOpened = new UnityEvent(), onClosed = new UnityEvent();
        onOpened.AddListener(() => opened++);
        onClosed.AddListener(() => closed++);
        // These events count the dialog system as a whole opening and closing, so three dialogs in
        // a row give one of each.
        Add<DialogSystemListener>(buttons, "m_onDialogSystemOpened", onOpened);
        Scene.Set(buttons.GetComponent<DialogSystemListener>(), "m_onDialogSystemClosed", onClosed);
        // The default behaviour shows general_information at once, Enqueue puts won_VIP at the end
        // of the queue, and EnqueueAfterCurrent puts ticketsconfirm right after the current
        // dialog; so the order seen is general_information, ticketsconfirm, won_VIP.
        OpenDialogPage now = Add<OpenDialogPage>(buttons, "m_pageToOpen", DialogPageIdentifier.general_information);
        OpenDialogPage last = Add<OpenDialogPage>(buttons, "m_pageToOpen", DialogPageIdentifier.won_VIP);
        Scene.Set(last, "m_openingBehaviour", OpenDialogPage.OpeningBehaviour.Enqueue);
        OpenDialogPage next = Add<OpenDialogPage>(buttons, "m_pageToOpen", DialogPageIdentifier.ticketsconfirm);
        Scene.Set(next, "m_openingBehaviour", OpenDialogPage.OpeningBehaviour.EnqueueAfterCurrent);
        CloseDialogPage close = buttons.AddComponent<CloseDialogPage>();

        now.OpenPage();
        last.OpenPage();
        next.OpenPage();
        Game.Until(() => OnDialog(DialogPageIdentifier.general_information), 100);
        // The menu page takes no input while any dialog is open.
        Assert.False(MenuSystem.Instance.CurrentPage.IsInteractable);
        foreach (DialogPageIdentifier expected in new[] { DialogPageIdentifier.ticketsconfirm, DialogPageIdentifier.won_VIP })
        {
            close.ClosePage();
            Game.Until(() => OnDialog(expected), 100);
        }
        close.ClosePage();
        Game.Until(() => DialogSystem.Instance.Empty, 100);
        Assert.True(MenuSystem.Instance.CurrentPage.IsInteractable);
        Assert.Equal(new[] { 1, 1 }, new[] { opened, closed });

        now.OpenPage();
        last.OpenPage();
        // With m_closeAllDialogs set, one ClosePage clears both the open dialog and the queued
        // one; the two frames let both openings register first, and this second session adds one
        // closed event.
        Scene.Set(close, "m_closeAllDialogs", true);
        Game.Frames(2);
        close.ClosePage();
        Game.Until(() => DialogSystem.Instance.Empty, 100);
        Assert.False(DialogSystem.Instance.IsPageOpen(DialogPageIdentifier.won_VIP));
        Assert.Equal(2, closed);
    }

    [Fact]
    public void OverlaysShowOnceHideAndMoveToTheirTargetsLayerAndCamera()
    {
        Game.Boot();
        GameObject buttons = new GameObject("OverlayButtons");
        OpenOverlayPage open = Add<OpenOverlayPage>(buttons, "m_pageToOpen", OverlayPageIdentifier.debug_display);
        CloseOverlayPage close = Add<CloseOverlayPage>(buttons, "m_pageToClose", OverlayPageIdentifier.debug_display);
        open.OpenPage();
        // Opening the same overlay twice must still leave a single instance under the object
        // tagged Overlay Root.
        open.OpenPage();
        Game.Frames(10);
        OverlayPage overlay = GuiPageRegistry.Instance.GetGuiPageIfLoaded<OverlayPage>((int)OverlayPageIdentifier.debug_display);
        Assert.True(overlay.gameObject.activeSelf);
        Assert.Single(GameObject.FindWithTag("Overlay Root").GetComponentsInChildren<OverlayPage>(), page => page.Identifier == "debug_display");

        // Changing Target moves the overlay onto the Dialog UI layer and gives its canvas the
        // dialog camera within one frame.
        overlay.Target = OverlayPage.OverlayTarget.Dialog;
        Game.Frames(1);
        Assert.Equal(LayerMask.NameToLayer("Dialog UI"), overlay.gameObject.layer);
        Assert.Equal(GuiPageCamera.GetCameraFromTag("Dialog Camera"), overlay.GetComponent<Canvas>().worldCamera);

        // IsOpen turns false at once on close, but the object is deactivated only later, so it is
        // checked after ten frames.
        close.ClosePage();
        Assert.False(OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.debug_display));
        Game.Frames(10);
        Assert.False(overlay.gameObject.activeSelf);
    }

    [Fact]
    public void AStartAfterAnInterruptedPageChangeOpensTheFirstPageAlone()
    {
        Game.Boot();
        // A page change is started and the game boots again on the same save folder mid-change:
        // the new start must show splash alone, with no history carried over.
        Game.Tap<OpenMenuPage>(page => page.OpenPage());
        Game.Boot(Game.SaveFolder);
        Assert.Equal((int)MenuPageIdentifier.splash, MenuSystem.Instance.CurrentPageID);
        Assert.False(MenuSystem.Instance.CanMoveBack);
    }

    [Fact]
    public void PerCharacterPiecesFollowTheSelectedCharacter()
    {
        Game.Boot();
        Sprite tailsSprite = new Sprite();
        GameObject piece = new GameObject("Portrait", typeof(RectTransform));
        // The piece starts inactive so all three widgets get their fields before they first run.
        piece.SetActive(false);
        piece.transform.SetParent(CharacterSelectedInfo.Instance.transform, false);
        GameObject sonicOnly = new GameObject("SonicOnly"), tailsOnly = new GameObject("TailsOnly");
        // Only Sonic's and Tails' entries list an object, one each; every other character's entry
        // is empty.
        Scene.Set(piece.AddComponent<PerCharacterObject>(), "m_characterChildObjects", PerCharacter(typeof(PerCharacterObject), "CharacterChildObjects",
            (entry, character) => SetEntry(entry, "m_children", character == CharacterDefines.Type.Sonic ? new[] { sonicOnly } : character == CharacterDefines.Type.Tails ? new[] { tailsOnly } : new GameObject[0])));
        BoundImageOffsets offsets = piece.AddComponent<BoundImageOffsets>();
        // Tails' entry adds 40 to the default x of 10 set below, giving the 50 checked after
        // selecting Tails; every other character adds 0.
        Scene.Set(offsets, "m_offsets", PerCharacter(typeof(BoundImageOffsets), "PropertyOffset",
            (entry, character) => SetEntry(entry, "m_xPosition", character == CharacterDefines.Type.Tails ? 40.0f : 0.0f)));
        object defaults = typeof(BoundImageOffsets).GetField("m_defaultValues", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(offsets);
        SetEntry(defaults, "m_xPosition", 10.0f);
        SetEntry(defaults, "m_xScale", 1.0f);
        SetEntry(defaults, "m_yScale", 1.0f);
        // Only Tails has a replacement sprite; the other entries hold null.
        Scene.Set(piece.AddComponent<BoundImageReplacement>(), "m_replacementImages", PerCharacter(typeof(BoundImageReplacement), "ImageReplacement",
            (entry, character) => SetEntry(entry, "m_sprite", character == CharacterDefines.Type.Tails ? tailsSprite : null)));
        piece.SetActive(true);

        // Selecting Tails shows only Tails' object, moves the piece to x 50, swaps in the sprite
        // and turns its PropertyBinding off; selecting Sonic must undo the object swap and turn
        // the binding back on.
        CharacterSelectedInfo.Instance.SelectedCharacter(CharacterDefines.Type.Tails);
        Assert.Equal(new[] { false, true }, new[] { sonicOnly.activeSelf, tailsOnly.activeSelf });
        Assert.Equal(50.0f, ((RectTransform)piece.transform).anchoredPosition.x);
        Assert.Same(tailsSprite, piece.GetComponent<Image>().sprite);
        Assert.False(piece.GetComponent<PropertyBinding>().enabled);

        CharacterSelectedInfo.Instance.SelectedCharacter(CharacterDefines.Type.Sonic);
        Assert.Equal(new[] { true, false }, new[] { sonicOnly.activeSelf, tailsOnly.activeSelf });
        Assert.True(piece.GetComponent<PropertyBinding>().enabled);
    }

    [Fact]
    public void AnimationEventsFireTheirNamedEventsAndAPressFiresPointerDown()
    {
        // A bare scene is enough here, as neither component needs a booted game.
        Scene.Reset();
        GameObject button = new GameObject("Button");
        int jumps = 0, lands = 0, presses = 0;
        NamedUnityEvent[] named = { new NamedUnityEvent(), new NamedUnityEvent(), new NamedUnityEvent() };
        // Two entries share the name "jump", so one trigger fires both and jumps reaches 2, while
        // the empty name matches none.
        string[] names = { "jump", "land", "jump" };
        for (int i = 0; i < named.Length; i++)
        {
            named[i].m_eventName = names[i];
            named[i].m_event = new UnityEvent();
        }
        named[0].m_event.AddListener(() => jumps++);
        named[1].m_event.AddListener(() => lands++);
        named[2].m_event.AddListener(() => jumps++);
        AnimatableEvent animatable = Add<AnimatableEvent>(button, "m_namedEvents", named);
        animatable.TriggerEvent("jump");
        animatable.TriggerEvent("");
        Assert.Equal(new[] { 2, 0 }, new[] { jumps, lands });

        ExtendedButton extended = button.AddComponent<ExtendedButton>();
        extended.m_pointerDown.AddListener(() => presses++);
        // A PointerEventData built without an event system is enough to call the handler directly.
        extended.OnPointerDown(new PointerEventData(null));
        Assert.Equal(1, presses);
    }

    [Fact]
    public void StoreShowsPricesInRingsAndBuysWithThemWhileTheAppStoreLeavesItUnpaid()
    {
        BootToLanding();
        MenuSystem.Instance.MoveToPage(MenuPageIdentifier.ringstore);
        Game.Until(() => OnPage(MenuPageIdentifier.ringstore), 100);
        Transform store = MenuSystem.Instance.CurrentPage.transform;
        Transform ticket = store.Find("Ticket"), pack = store.Find("RedStarRingPack");
        // The ticket's price shows as "2" with only the red star icon, so it costs red star rings;
        // the pack, bought through the app store, shows neither icon.
        Assert.Equal("2", ticket.GetComponent<Text>().text);
        Assert.Equal(new[] { false, true }, new[] { ticket.Find("GoldRingIcon").gameObject.activeSelf, ticket.Find("RedStarRingIcon").gameObject.activeSelf });
        Assert.False(pack.Find("GoldRingIcon").gameObject.activeSelf || pack.Find("RedStarRingIcon").gameObject.activeSelf);
        Assert.Equal(new[] { 1, 5 }, new[] { PlayerState.Instance.Tickets, PlayerState.Instance.RedStarRings });

        // The pack is not paid for and only logs. Tickets cost 2 red star rings: 5 goes to 3, then
        // to 1, and the third buy is refused since 1 is less than 2, so tickets rise from 1 to 3.
        pack.GetComponent<ProductPurchaseHelper>().AttemptPurchase();
        ticket.GetComponent<ProductPurchaseHelper>().AttemptPurchase();
        ticket.GetComponent<ProductPurchaseHelper>().AttemptPurchase();
        ticket.GetComponent<ProductPurchaseHelper>().AttemptPurchase();
        Assert.Equal(new[] { 3, 1 }, new[] { PlayerState.Instance.Tickets, PlayerState.Instance.RedStarRings });
        Assert.True(Game.Logged("the store did not take the payment for RedStarRingPack"));
    }

    [Fact]
    public void PauseStopsTheRunAndGreysTheButtonResumeGoesOnAndQuitLeavesTheSplashAlone()
    {
        StartRun();
        PauseButton pauseButton = UnityEngine.Object.FindObjectOfType<PauseButton>();
        // A controller on a new object hides and shows the pause button from outside it, as a
        // cutscene would.
        PauseButtonController controller = new GameObject("Cutscene").AddComponent<PauseButtonController>();
        controller.HidePauseButtons();
        Assert.False(pauseButton.gameObject.activeSelf);
        controller.ShowPauseButtons();
        Pause();
        // Pausing stops game time and greys the pause button.
        Assert.Equal(0.0f, Time.timeScale);
        Assert.False(pauseButton.GetComponent<Button>().interactable);

        // Unpause closes the pause page, leaving the menu system empty, time running and the run
        // still going.
        Game.Tap<RequestPause>(pause => pause.Unpause());
        Game.Until(() => MenuSystem.Instance.Empty, 100);
        Assert.Equal(1.0f, Time.timeScale);
        Assert.True(pauseButton.GetComponent<Button>().interactable);
        Assert.True(GameFlow.Instance.RunInProgress);

        Pause();
        // Quit ends the run and lands on splash with no history and time running again.
        Game.Tap<RequestPause>(pause => pause.Quit());
        Game.Until(() => OnPage(MenuPageIdentifier.splash), 100);
        Assert.False(GameFlow.Instance.RunInProgress);
        Assert.False(MenuSystem.Instance.CanMoveBack);
        Assert.Equal(1.0f, Time.timeScale);
    }

    [Fact]
    public void PauseIsRefusedWhileTheReviveDialogIsOpen()
    {
        StartRun();
        // With the revive dialog open, a press on the pause button must neither pause nor put the
        // pause page in the menu stack.
        DialogSystem.Instance.ShowPage(DialogPageIdentifier.revive);
        Game.Tap<PauseButton>(button => button.Press());
        Assert.False(PauseSystem.Instance.IsPaused);
        Assert.False(MenuSystem.Instance.IsPageInStack((int)MenuPageIdentifier.pause));
    }

    [Theory]
    [InlineData(EventDefinition.Classification.Progress, "Ring Rush")]
    [InlineData(EventDefinition.Classification.Ranking, "Distance League")]
    public void PauseScreenShowsTheEventOfTheRun(EventDefinition.Classification classification, string title)
    {
        BootToLanding();
        EventsController events = MonoSingleton<EventsController>.Instance;
        Game.Until(() => events.GetNumEvents() == 3, 300);
        // The test expects event 0 to be the Progress event and event 1 the Ranking event.
        Event theEvent = events.GetEvent(classification == EventDefinition.Classification.Progress ? 0 : 1);
        // The event is set before the info page opens, so StartEvent starts the run for it.
        EventInfo.SetEvent(theEvent);
        MenuSystem.Instance.MoveToPage(MenuPageIdentifier.Events_Info);
        Game.Until(() => OnPage(MenuPageIdentifier.Events_Info), 100);
        Game.Tap<EventInfo>(info => info.StartEvent());
        Game.Until(() => GameFlow.Instance.RunInProgress, 300);
        Pause();

        Transform panel = UnityEngine.Object.FindObjectOfType<PauseScreenEventInfo>().transform;
        Assert.Equal(title, panel.Find("Label").GetComponent<Text>().text);
        Assert.Equal(theEvent.TimeStatus(), panel.Find("TimeLeft").GetComponent<Text>().text);
        Assert.Equal(classification == EventDefinition.Classification.Progress, panel.Find("Progress").gameObject.activeSelf);
        Assert.Equal(classification == EventDefinition.Classification.Ranking, panel.Find("Ranking").gameObject.activeSelf);
        if (classification == EventDefinition.Classification.Progress)
        {
            // Paused right after the start, the progress event shows 0 of 2000 with only the next
            // prize visible.
            Assert.Equal("0/2000", panel.Find("Progress").GetComponent<EventProgress>().ProgressText);
            Assert.Equal(new[] { false, true }, new[] { panel.Find("Progress/CurrentPrize").gameObject.activeSelf, panel.Find("Progress/NextPrize").gameObject.activeSelf });
        }
        else
        {
            // The ranking panel shows the event's info text, rank 1 in the entry above the player,
            // and no promotion divider.
            Assert.Equal(theEvent.Info, panel.Find("Ranking/Info").GetComponent<Text>().text);
            Assert.Equal(1, panel.Find("Ranking/playerAboveRankingEntry").GetComponent<RankingEventEntryPicker>().Rank);
            Assert.False(panel.Find("Ranking/PromotionDivider").gameObject.activeSelf);
        }
    }
}
