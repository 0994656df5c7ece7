/*
 * The menu HUD, the inbox page, the age gate, the settings sliders and the dialogs' close button,
 * each reached as a player reaches it from the start.
 */
using System;
using System.IO;
using System.Linq;
using Lorsalio;
using SonicDash;
using SonicDash.AgeLimit;
using SonicDash.FTUE;
using SonicDash.UI;
using SonicDash.UI.Content;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

public class MenuHudInboxSettingsTests
{
    /// <summary>
    /// Looked up again on every read, under the event_nav overlay id, so each test sees the HUD
    /// made by its own boot.
    /// </summary>
    private static MenuHud Hud
    {
        get { return GuiPageRegistry.Instance.GetGuiPageIfLoaded<MenuHud>((int)OverlayPageIdentifier.event_nav); }
    }

    /// <summary>
    /// Tests that start from the menu come through here: after Game.Boot the splash's OpenMenuPage
    /// runs as a tap, and the test goes on only once the landing page has settled.
    /// </summary>
    private static void BootToLanding()
    {
        Game.Boot();
        Game.Tap<OpenMenuPage>(splash => splash.OpenPage());
        WaitForPage(MenuPageIdentifier.landing);
    }

    private static void WaitForPage(MenuPageIdentifier page)
    {
        // Matching the page id is not enough: CanLeaveCurrentPage must also hold, so a page still
        // in its transition does not count as reached.
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)page && MenuSystem.Instance.CanLeaveCurrentPage(), 300);
    }

    // The active component of that type on the object of that name, as the host's tap and slide find it.
    private static T On<T>(string name) where T : Component
    {
        // First throws InvalidOperationException when no object has the name, so a wrong name
        // fails at once.
        return UnityEngine.Object.FindObjectsOfType<T>().First(component => component.name == name);
    }

    private static void OpenByButton(string button, MenuPageIdentifier page)
    {
        On<OpenMenuPage>(button).OpenPage();
        WaitForPage(page);
    }

    private static GameObject Child(Component page, string name)
    {
        // The true argument includes inactive children, which the tests need because they assert
        // that objects such as Callout or Empty are switched off.
        return page.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
    }

    private static string Label(Component page, string name)
    {
        return Child(page, name).GetComponent<Text>().text;
    }

    private static float Mixer(string parameter)
    {
        // The mixer sits in GlobalSettings' private instance field m_masterMixer, so it is read by
        // reflection from the singleton; the bool that GetFloat returns is not checked.
        AudioMixer mixer = (AudioMixer)typeof(GlobalSettings).GetField("m_masterMixer", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(MonoSingleton<GlobalSettings>.Instance);
        float value;
        mixer.GetFloat(parameter, out value);
        return value;
    }

    [Fact]
    public void TheTicketsDialogIsLeftByItsCloseButtonAndTheInboxButtonWaitsMeanwhile()
    {
        BootToLanding();
        // The button is fetched before the dialog opens and kept, so the same Button is checked
        // while the dialog is up and after it closes.
        Button inbox = On<Button>("inbox");
        Game.Tap<MenuHud>(hud => hud.BuyTickets());
        Game.Until(() => !DialogSystem.Instance.Empty, 100);
        Assert.False(inbox.interactable);

        Game.Tap<CloseDialogPage>(close => close.ClosePage());
        Game.Until(() => DialogSystem.Instance.Empty, 100);
        Assert.True(inbox.interactable);
        Assert.False(Game.ExceptionLogged());
    }

    [Fact]
    public void MenuHudShowsTheBalancesAndAnEventPageShowsTheTicketsInPlaceOfTheInbox()
    {
        BootToLanding();
        Game.Frames(1);
        // A fresh player shows 0 rings and 5 red star rings, and neither the inbox callout nor the
        // ticket count is shown on landing.
        Assert.Equal(new[] { "0", "5" }, new[] { Label(Hud, "Rings"), Label(Hud, "RedStarRings") });
        Assert.False(Child(Hud, "Callout").activeSelf);
        Assert.False(Child(Hud, "Tickets").activeSelf);

        // The server's events have come, so the events page lists them.
        System.Collections.Generic.List<SonicDash.Events.Event> events = new System.Collections.Generic.List<SonicDash.Events.Event>();
        // The list is refilled on each check; more than one visible event is needed because the
        // test opens event1, the second button.
        Game.Until(() => { events.Clear(); MonoSingleton<SonicDash.Events.EventsController>.Instance.GetVisibleEvents(events); return events.Count > 1; }, 300);
        OpenByButton("events", MenuPageIdentifier.events);
        // OnClick runs before the same object's OpenMenuPage opens the info page; there the HUD
        // shows Tickets and hides the inbox.
        On<EventButton>("event1").OnClick();
        OpenByButton("event1", MenuPageIdentifier.Events_Info);
        Assert.True(Child(Hud, "Tickets").activeSelf);
        Assert.False(Child(Hud, "inbox").activeSelf);
        Game.Frames(1);
        Assert.Equal("1", Label(Hud, "Count"));
    }

    [Fact]
    public void BackFromAnEventPageThroughTheEventsListTheInboxButtonOpensTheInbox()
    {
        BootToLanding();
        Game.Until(() => MonoSingleton<SonicDash.Events.EventsController>.Instance.GetEvent(0) != null, 300);
        OpenByButton("events", MenuPageIdentifier.events);
        On<EventButton>("event0").OnClick();
        OpenByButton("event0", MenuPageIdentifier.Events_Info);
        // Two back steps retrace the path: the events list still hides the inbox, and back on
        // landing the inbox opens with Tickets hidden.
        Game.Tap<OpenPreviousMenuPage>(back => back.OpenPage());
        WaitForPage(MenuPageIdentifier.events);
        Assert.False(Child(Hud, "inbox").activeSelf);
        Game.Tap<OpenPreviousMenuPage>(back => back.OpenPage());
        WaitForPage(MenuPageIdentifier.landing);

        OpenByButton("inbox", MenuPageIdentifier.inbox);
        Assert.False(Child(Hud, "Tickets").activeSelf);
        Assert.False(Game.ExceptionLogged());
    }

    [Fact]
    public void TheInboxListsTheFirstMissionsPrizeAndCollectsItForGood()
    {
        BootToLanding();
        // The first mission's end completes the first phase and puts its prize in the inbox.
        FTUEManager.Instance.CompletePhase(FTUEManager.Phase.FTUE_Start);
        Game.Frames(2);
        Assert.True(Child(Hud, "Callout").activeSelf);

        OpenByButton("inbox", MenuPageIdentifier.inbox);
        MenuPage page = MenuSystem.Instance.CurrentPage;
        // The first row of List is the prize: 10, shown with both red ring icons and without the
        // gold one.
        Transform row = page.transform.Find("List").GetChild(0);
        Assert.Equal("10", row.Find("Prize").GetComponent<Text>().text);
        Assert.True(row.Find("redRingIcon").gameObject.activeSelf && row.Find("Kind/redRingIcon").gameObject.activeSelf);
        Assert.False(row.Find("goldRingIcon").gameObject.activeSelf);
        Assert.Equal("1", Label(page, "Level"));
        Assert.False(Child(page, "Empty").activeSelf);

        // Collected, the prize does not come back.
        Game.Tap<InboxList>(list => list.CollectAll());
        // After CollectAll the local inbox is empty, List has no rows and Empty shows, so the
        // prize cannot be taken twice.
        Game.Frames(5);
        Assert.Empty(PlayerState.Instance.LocalInboxItems);
        Assert.Equal(0, page.transform.Find("List").childCount);
        Assert.True(Child(page, "Empty").activeSelf);
        Assert.False(Game.ExceptionLogged());
    }

    [Fact]
    public void AFreshInstallAsksThePlayersAgeAndTheAnswerStartsTheAds()
    {
        // Resetting the ads, then booting into a new folder under the temp path, gives a first run
        // with no save, which brings up the age gate.
        Ads.OnApplicationQuit();
        Game.Boot(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")), true);
        Game.Until(() => DialogSystem.Instance.IsPageOpen(DialogPageIdentifier.age_gate), 100);
        On<Slider>("age").value = 20.0f;
        Game.Frames(1);
        Assert.Equal("20", On<Text>("Years").text);

        // Confirm stores the age and closes the gate, and ads then initialise; a second boot from
        // the same folder shows no gate.
        Game.Tap<AgeGateDialog>(gate => gate.Confirm());
        Game.Until(() => DialogSystem.Instance.Empty, 100);
        Assert.Equal(20, PlayerState.Instance.PlayersAge);
        Game.Until(() => Ads.Initialised, 100);

        Game.Boot(Game.SaveFolder, true);
        Assert.False(DialogSystem.Instance.IsPageOpen(DialogPageIdentifier.age_gate));
    }

    [Fact]
    public void SettingsSlidersSetTheVolumesAndAnAdMutesThemUntilItEnds()
    {
        BootToLanding();
        OpenByButton("settings", MenuPageIdentifier.settings);
        // Each assignment runs the slider's handler at once, so PlayerState and the mixer are
        // asserted without waiting frames: 0.25 gives -60 and 0.5 gives -40.
        On<Slider>("music").value = 0.25f;
        On<Slider>("sfx").value = 0.5f;
        Assert.Equal(new[] { 0.25f, 0.5f }, new[] { PlayerState.Instance.MusicVolume, PlayerState.Instance.SFXVolume });
        Assert.Equal(new[] { -60.0f, -40.0f }, new[] { Mixer("musicVolume"), Mixer("sfxVolume") });

        // The ads plug-in tells of an ad on screen, then of its end: the music fades back up.
        AlleLorController.Instance.Ads3rdPartyActive("MoPub");
        Assert.Equal(new[] { -80.0f, -80.0f }, new[] { Mixer("musicVolume"), Mixer("sfxVolume") });
        AlleLorController.Instance.Ads3rdPartyInactive("MoPub");
        // After the ad the effects level returns at once, while music starts lower and reaches -60
        // within 40 frames, to three decimals; the stored volume stays 0.25.
        Assert.Equal(-40.0f, Mixer("sfxVolume"));
        Assert.True(Mixer("musicVolume") < -60.0f);
        Game.Frames(40);
        Assert.Equal(-60.0f, Mixer("musicVolume"), 3);
        Assert.Equal(0.25f, PlayerState.Instance.MusicVolume);
    }

    [Fact]
    public void AnEmptyInboxShowsItsLabelAndFullTicketsOpenTheConfirmation()
    {
        BootToLanding();
        OpenByButton("inbox", MenuPageIdentifier.inbox);
        MenuPage page = MenuSystem.Instance.CurrentPage;
        Assert.True(Child(page, "Empty").activeSelf);
        Assert.Equal(0, page.transform.Find("List").childCount);
        // On an empty inbox CollectAll changes nothing: the balances stay at 0 and 5.
        Game.Tap<InboxList>(list => list.CollectAll());
        Assert.Equal(new[] { 0, 5 }, new[] { PlayerState.Instance.Rings, PlayerState.Instance.RedStarRings });

        // The HUD's ticket button with every ticket there says so, instead of offering more.
        using (PlayerStateWriter writer = new PlayerStateWriter("test tickets"))
        {
            // The writer's block ends before BuyTickets, so the full ticket count is in place when
            // the HUD chooses: at the maximum it opens ticketsconfirm, not tickets.
            writer.PlayerState.SetTickets(TicketManager.Instance.MaxPlayerTickets);
        }
        Game.Tap<MenuHud>(hud => hud.BuyTickets());
        Game.Until(() => DialogSystem.Instance.IsPageOpen(DialogPageIdentifier.ticketsconfirm), 100);
        Assert.False(DialogSystem.Instance.IsPageOpen(DialogPageIdentifier.tickets));
    }
}
