/*
 * Builds the menu page for one event and keeps it current while it is on screen. Setup picks the
 * event: the static one given to SetEvent, or else the last event run from EventsController. It
 * fills in the title, cost, ranking details, tabs and theme, and turns on exactly one content
 * container. Update runs only while this page is the current menu page; each frame it rewrites the
 * time left, counts down a refresh timer that refreshes the global progress module, and re-checks
 * the run button and ticket HUD. Progress rewards are prizebox prefab instances built once per
 * event by CreateEventRewardList and laid out by ShowProgress. StartEvent checks tickets and
 * connectivity before entering or commencing the event.
 */
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

using SMU = SonicDash.UI.Managed;
using Lorsalio.Localisation;
using SonicDash.Economy;
using SonicDash.Events;
using UnityEngine.UI;
using Lorsalio.Localisation;
using Lorsalio;


namespace SonicDash.UI.Content
{
    using Event = SonicDash.Events.Event;

    /// <summary>
    /// Content for event page
    /// </summary>
    public class EventInfo : MenuPage
    {
        #region SERIALIZED_ATTRIBUTES

        /// <summary>
        /// the label that should be configured with the event name etc.
        /// </summary>
        [SerializeField]
        private GameObject m_label;

        /// <summary>
        /// the time left component that should be configured with how much longer the event runs
        /// </summary>
        [SerializeField]
        private GameObject m_timeLeft;

        /// <summary>
        /// the scroll panel that should be configured with progress rewards
        /// </summary>
        [SerializeField]
        private GameObject m_progressScrollPanel;

        /// <summary>
        /// the leaderboard panel that should be shown when there is a leaderboard
        /// </summary>
        [SerializeField]
        private GameObject m_leaderboardPanel;

        /// <summary>
        /// the container to show when the event is progress
        /// </summary>
        [SerializeField]
        private GameObject m_progress;

        /// <summary>
        /// The container to show when the event is daily
        /// </summary>
        [SerializeField]
        private GameObject m_daily;

        /// <summary>
        /// the cointainer to show when the event is global
        /// </summary>
        [SerializeField]
        private GameObject m_global;

        /// <summary>
        /// the button that starts the event
        /// </summary>
        [SerializeField]
        private GameObject m_run;

        /// <summary>
        /// The text reference for run cost.
        /// </summary>
        [SerializeField]
        private PropertyReference m_runCost;

        /// <summary>
        /// the text for the player's ranked position in the previous ranked event
        /// </summary>
        [SerializeField]
        private PropertyReference m_leagueRank;

        /// <summary>
        /// the text for the player's rank score in the previous ranked event
        /// </summary>
        [SerializeField]
        private PropertyReference m_leagueRankText;

        /// <summary>
        /// THe icon for the previous ranked event.
        /// </summary>
        [SerializeField]
        private Image m_leagueRankIcon;

        /// <summary>
        /// Shared by every instance and read by EventPrizebox through the Event property. When
        /// null, Setup, Update and StartEvent fall back to the last event run, so a prizebox and
        /// this page resolve to the same event only if that fallback matches.
        /// </summary>
        private static Event s_myEvent = null;

        /// <summary>
        /// the button that toggles progress - leaderboard
        /// </summary>
        [SerializeField]
        private PropertyReference m_toggleLeaderboardButton;

        /// <summary>
        /// Turned on in Setup for every classification except Ranking; m_topContentRanking gets the
        /// opposite value, so only one of the two shows.
        /// </summary>
        [SerializeField]
        private PropertyReference m_topContentProgress;

        [SerializeField]
        private PropertyReference m_topContentRanking;

        /// <summary>
        /// Receives theEvent.Info in Setup whatever the classification.
        /// </summary>
        [SerializeField]
        private PropertyReference m_topContentRankingText;

        /// <summary>
        /// DoTabElements sets this and m_tabProgressInfo to true only for Progress events, and to
        /// false for every other event.
        /// </summary>
        [SerializeField]
        private PropertyReference m_tabProgressEvent;

        [SerializeField]
        private PropertyReference m_tabProgressInfo;

        /// <summary>
        /// Gets theEvent.Info, but only when the event is a Progress event.
        /// </summary>
        [SerializeField]
        private Text m_tabProgressText;

        /// <summary>
        /// DoTabElements sets this and m_tabGlobalInfo to true only for Global events.
        /// </summary>
        [SerializeField]
        private PropertyReference m_tabGlobalEvent;

        [SerializeField]
        private PropertyReference m_tabGlobalInfo;

        /// <summary>
        /// DoTabElements calls SetupLeaderboard on this without a null check for Progress and
        /// Global events, so it must be assigned whenever those events can be shown.
        /// </summary>
        [SerializeField]
        private LeaderboardUIController m_tabUILeaderboard;

        /// <summary>
        /// CreateEventRewardList instantiates this once per progress reward and looks for an
        /// EventPrizebox component on each copy.
        /// </summary>
        [SerializeField]
        private GameObject m_eventRewardPrefab;

        /// <summary>
        /// Parent of the instantiated prizeboxes. ShowProgress reads their RectTransform offsets in
        /// this parent's local space.
        /// </summary>
        [SerializeField]
        private Transform m_eventRewardParent;

        /// <summary>
        /// If left unassigned, Setup fills it from a component on the same GameObject before
        /// applying a theme.
        /// </summary>
        [SerializeField]
        public EventInfoThemeUpdater m_themeUpdater;

        /// <summary>
        /// Shown in place of every event container when the event's leaderboard is empty and both
        /// tutorial strings are set.
        /// </summary>
        [SerializeField]
        private GameObject m_tutorialContent;

        /// <summary>
        /// DoEventContainer writes to this and m_bottomTutorialText without null checks, so both
        /// must be assigned whenever m_tutorialContent is.
        /// </summary>
        [SerializeField]
        private Text m_topTutorialText;

        [SerializeField]
        private Text m_bottomTutorialText;

        #endregion
        #region PUBLIC_ACCESSORS

        /// <summary>
        /// Set in Awake, so it holds the most recently awakened page. EventPrizebox reads
        /// EventInfo.Event only when this is non-null.
        /// </summary>
        public static EventInfo Instance { get; private set; }

        /// <summary>
        /// Sets the event shown by the page.
        /// </summary>
        /// <param name="myEvent"></param>
        public static void SetEvent (Event myEvent)
        {
            // Only stores the event. Nothing on screen changes until the next Setup call or the
            // next Update while this page is current.
            s_myEvent = myEvent;
        }

        /// <summary>
        /// Gets the m_event.
        /// </summary>
        /// <value>The m_event.</value>
        public static Event Event
        {
            // Null until SetEvent is given an event; callers in this file then fall back to
            // GetLastEventRun.
            get { return s_myEvent; }
        }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>The label.</value>
        public GameObject Label
        {
            get
            {
                return m_label;
            }
            set
            {
                m_label = value;
            }
        }

        /// <summary>
        /// Gets or sets the time left.
        /// </summary>
        /// <value>The time left.</value>
        public GameObject TimeLeft
        {
            get
            {
                return m_timeLeft;
            }
            set
            {
                m_timeLeft = value;
            }
        }

        /// <summary>
        /// Gets or sets the m_progress section.
        /// </summary>
        /// <value>The m_progress scroll panel.</value>
        public GameObject ProgressScrollPanel
        {
            get
            {
                return m_progressScrollPanel;
            }
            set
            {
                m_progressScrollPanel = value;
            }
        }

        /// <summary>
        /// Gets or sets the progress.
        /// </summary>
        /// <value>The progress.</value>
        public GameObject Progress
        {
            get
            {
                return m_progress;
            }
            set
            {
                m_progress = value;
            }
        }

        /// <summary>
        /// Gets or sets the leaderboard.
        /// </summary>
        /// <value>The leaderboard.</value>
        public GameObject Leaderboard
        {
            get
            {
                return m_leaderboardPanel;
            }
            set
            {
                m_leaderboardPanel = value;
            }
        }

        /// <summary>
        /// Gets or sets the daily.
        /// </summary>
        /// <value>The daily.</value>
        public GameObject Daily
        {
            get
            {
                return m_daily;
            }
            set
            {
                m_daily = value;
            }
        }

        /// <summary>
        /// Gets or sets the global.
        /// </summary>
        /// <value>The global.</value>
        public GameObject Global
        {
            get
            {
                return m_global;
            }
            set
            {
                m_global = value;
            }
        }

        /// <summary>
        /// Gets or sets the run button.
        /// </summary>
        /// <value>The run button.</value>
        public GameObject RunButton
        {
            get
            {
                return m_run;
            }
            set
            {
                m_run = value;
            }
        }

        /// <summary>
        /// Default spacing of 32 units between prizes, exposed through AwardGap.
        /// </summary>
        [SerializeField]
        private float m_awardGap = 32.0f;

        /// <summary>
        /// Gets or sets the gap between prizes
        /// </summary>
        /// <value>The award gap.</value>
        public float AwardGap
        {
            get
            {
                return m_awardGap;
            }
            set
            {
                m_awardGap = value;
            }
        }

        /// <summary>
        /// Count of elapsed refresh intervals since the last Setup. Setup resets it to zero and
        /// Update adds one each time the timer runs out.
        /// </summary>
        public int GetRefresh()
        {
            return m_refresh;
        }

        public GameObject EventRewardPrefab
        {
            get { return m_eventRewardPrefab; }
            set { m_eventRewardPrefab = value; }
        }

        public Transform EventRewardParent
        {
            get { return m_eventRewardParent; }
            set { m_eventRewardParent = value; }
        }

        public GameObject TutorialContent
        {
            get { return m_tutorialContent; }
            set { m_tutorialContent = value; }
        }

        public Text TopTutorialText
        {
            get { return m_topTutorialText; }
            set { m_topTutorialText = value; }
        }

        public Text BottomTutorialText
        {
            get { return m_bottomTutorialText; }
            set { m_bottomTutorialText = value; }
        }

        #endregion

        #region PRIVATE_MEMBERS

        /// <summary>
        /// One entry per progress reward of m_lastEventProcessed, in reward index order. It is
        /// created on first use and rebuilt whenever a different event is processed.
        /// </summary>
        private List<EventPrizebox> m_eventRewardList;

        /// <summary>
        /// The event the prizebox list was last built for. It is compared with != in
        /// CreateEventRewardList, which decides whether to rebuild or just reactivate the list.
        /// </summary>
        private Event m_lastEventProcessed = null;

        /// <summary>
        /// coutdown timer to refresh the visual controls of the event
        /// </summary>
        private float m_refreshTime = 0.0f;

        /// <summary>
        /// the number of times the page has refreshed over its lifetime
        /// </summary>
        private int m_refresh = 0;

        /// <summary>
        /// Invoked from StartEvent when paying the cost would leave zero or fewer tickets. The
        /// entry flow still continues afterwards.
        /// </summary>
        [SerializeField]
        private UnityEngine.Events.UnityEvent m_OnOutOfTickets = new UnityEngine.Events.UnityEvent();

        /// <summary>
        /// Set by Show and cleared by ShowTickets once it finds the overlay's back button. Until
        /// then, every Update call tries again, so a late-loading overlay is still handled.
        /// </summary>
        private bool m_showTickets = false;

        /// <summary>
        /// True once ShowTickets has pushed the events page onto the HUD's previous-menu stack.
        /// Hide pops that entry so the stack is back as it was before this page opened.
        /// </summary>
        private bool m_forcingPreviousMenu = false;

        #endregion

        #region MONOBEHAVIOUR_METHODS

        /// <summary>
        /// Runs the base Awake first, then registers this page as Instance for the static lookups.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }

        /// <summary>
        /// Resets the ticket flags on every show. Because of this, the HUD is reconfigured and the
        /// previous-menu push is re-evaluated each time the page opens.
        /// </summary>
        public override void Show(object parameters)
        {
            base.Show(parameters);

            // Request/refresh incentivised ads
            if (!MonoSingleton<Vendor>.Instance.CanPurchaseWithIncentivisedAd())
            {
                // An incentivised ad is requested only when one cannot already be used for a
                // purchase.
                MonoSingleton<Vendor>.Instance.RequestIncentivisedAd();
            }

            m_showTickets = true;
            m_forcingPreviousMenu = false;
            ShowTickets();

            // Tier 2 Ads - Request ads from events page
            MonoSingleton<InterstitialAdsManager>.Instance.RequestAdFromEventsPage();
        }

        public override void Hide()
        {
            // All HUD adjustments happen before base.Hide. If the event_nav overlay or its MenuHud
            // is not loaded, the page just hides.
            OverlayPage overlay = GuiPageRegistry.Instance.GetGuiPageIfLoaded<OverlayPage>((int)OverlayPageIdentifier.event_nav);
            if (overlay != null)
            {
                MenuHud hud = overlay.gameObject.GetComponent<MenuHud>();
                if (hud != null)
                {
                    int nextPageID = MenuSystem.Instance.NextPageID;

                    // The inbox comes back only when the page being moved to is not the events
                    // page itself.
                    if (nextPageID != (int)MenuPageIdentifier.events)
                    {
                        hud.ShowInbox();
                    }

                    // Undoes the push ShowTickets made for a page that had nothing to go back to.
                    if (m_forcingPreviousMenu)
                    {
                        hud.PopPreviousMenuPage();
                    }

                }
            }

            base.Hide();
        }

        #endregion

        #region PUBLIC_METHODS

        /// <summary>
        /// Does nothing to the widgets when no event can be found, but it still resets the refresh
        /// counter and timer at the end.
        /// </summary>
        public void Setup()
        {
            // The explicitly set event wins; otherwise the last event run is used.
            Event theEvent = s_myEvent;
            if (theEvent == null)
            {
                theEvent = MonoSingleton<EventsController>.Instance.GetLastEventRun();
            }

            if (theEvent != null)
            {
                if (m_label != null)
                {
                    SetText(m_label, theEvent.Title);
                }

                if (m_timeLeft != null)
                {
                    SetText(m_timeLeft, theEvent.TimeStatus());
                }

                if (m_runCost != null)
                {
                    m_runCost.Set(theEvent.Cost);
                }

                // Ranking
                if (m_leagueRank != null)
                {
                    // For Ranking events, m_leagueRankText is set without its own null check, so
                    // it must be assigned whenever m_leagueRank is.
                    if (theEvent.EventClassification == EventDefinition.Classification.Ranking)
                    {
                        m_leagueRank.Set(true);
                        m_leagueRankText.Set(MonoSingleton<ServerDispatchEvents>.Instance.PlayerRank);

                        if (m_leagueRankIcon != null)
                        {
                            // A null RankIcon leaves whatever sprite the image already had.
                            Sprite icon = theEvent.RankIcon;
                            if (icon != null)
                            {
                                m_leagueRankIcon.sprite = icon;
                            }
                        }
                    }
                    else
                    {
                        m_leagueRank.Set(false);
                    }
                }

                // Only 1 event container can be active at a time.
                DoEventContainer(theEvent);

                // Check if the run button should be enabled based on the event that we're looking at
                ShowRunButton(theEvent);

                // DoTabElements runs after DoEventContainer, so for Progress events the tab
                // leaderboard is set up after the event containers.
                DoTabElements(theEvent);

                if (m_topContentProgress != null)
                {
                    m_topContentProgress.Set(theEvent.EventClassification != EventDefinition.Classification.Ranking);
                }
                if (m_topContentRanking != null)
                {
                    m_topContentRanking.Set(theEvent.EventClassification == EventDefinition.Classification.Ranking);
                }
                if (m_topContentRankingText != null)
                {
                    m_topContentRankingText.Set(theEvent.Info);
                }

                // The hurry-up popup shows only for an unfinished event whose remaining seconds
                // are below the controller's warning time. For example, with a 3600 second warning
                // and 1800 seconds left, every Setup call queues it.
                if (!theEvent.HasFinished())
                {
                    var eventController = MonoSingleton<EventsController>.Instance;
                    if (theEvent.TimeRemaining.TotalSeconds < eventController.EventHurryUpWarningTime)
                    {
                        EventPopUp.ShowNext(EventPopUp.PopUpType.HurryUp);
                        OverlaySystem.Instance.ShowPage(OverlayPageIdentifier.event_pop_up);
                    }
                }

                // Sort out theming for sprites and colours etc.
                if (m_themeUpdater == null)
                {
                    m_themeUpdater = GetComponent<EventInfoThemeUpdater>();
                }

                if (m_themeUpdater != null && MonoSingleton<EventThemeController>.Instance != null)
                {
                    // Theme settings are looked up by the event-info menu state id and the event
                    // definition's SpecialTheme. A null result leaves the current theme in place.
                    EventStateThemeSetting themeSettings = MonoSingleton<EventThemeController>.Instance.GetThemeSettings(EventThemeController.m_eventInfoMenuStateId, theEvent.Def.SpecialTheme);

                    if (themeSettings != null)
                    {
                        m_themeUpdater.ApplyTheme(themeSettings);
                    }
                }
            }

            m_refresh = 0;
            // Starts the countdown at a full interval, so the first global refresh happens one
            // EventRefreshTime after Setup.
            m_refreshTime = MonoSingleton<EventsController>.Instance.EventRefreshTime;
        }

        /// <summary>
        /// update timer and refresh things like time remaining etc.
        /// </summary>
        private void Update()
        {
            // The reference comparison means nothing here runs while another page is current,
            // including the time-left text and the run button.
            if (MenuSystem.Instance.CurrentPage == (IPage)this)
            {
                Event theEvent = s_myEvent;
                if (theEvent == null)
                {
                    theEvent = MonoSingleton<EventsController>.Instance.GetLastEventRun();
                }
                if (theEvent != null)
                {
                    if (m_timeLeft != null)
                    {
                        SetText(m_timeLeft, theEvent.TimeStatus());
                    }

                    // Adds the interval back instead of resetting it, which keeps the cadence
                    // steady. With a 5 second interval, a frame that leaves -0.2 sets the next
                    // deadline to 4.8. Only one refresh happens per frame, even after a long
                    // frame.
                    m_refreshTime -= Time.deltaTime;
                    if (m_refreshTime <= 0.0f)
                    {
                        // refresh the queue of pressies
                        // have to check if there is a global event because we only need to refresh that in here - daily refreshes its own queue of prizes
                        // this is because the global module belongs to the event page
                        if (theEvent.EventClassification == EventDefinition.Classification.Global)
                        {
                            if (m_global != null)
                            {
                                // The first EventProgress found under the global container is
                                // refreshed. Daily events are skipped here.
                                EventProgress eventProgress = m_global.transform.GetComponentInChildren<EventProgress>();
                                if (eventProgress != null)
                                {
                                    // to refresh
                                    eventProgress.Refresh();
                                }
                            }
                        }

                        m_refresh++;
                        m_refreshTime += MonoSingleton<EventsController>.Instance.EventRefreshTime;
                    }

                    // Runs every frame, so the run button reacts the moment the event starts,
                    // finishes or expires.
                    ShowRunButton(theEvent);

                    ShowTickets();
                }
            }
        }

        /// <summary>
        /// Passed as the dialog callback in StartEvent; confirming the no-connection warning sends
        /// the player to the landing page.
        /// </summary>
        public void WarnAboutNoInternetConfirm()
        {
            MenuSystem.Instance.MoveToPage(MenuPageIdentifier.landing);
        }

        /// <summary>
        /// enter this event cucko
        /// </summary>
        public void StartEvent()
        {
            // Uses the same event resolution as Setup, so the event entered is the one the page
            // shows.
            Event theEvent = s_myEvent;
            if (theEvent == null)
            {
                theEvent = MonoSingleton<EventsController>.Instance.GetLastEventRun();
            }
            if (theEvent != null)
            {
                // With too few tickets the flow ends here. The tickets dialog is queued behind any
                // open dialog rather than shown immediately.
                if (MonoSingleton<TicketManager>.Instance.CanRunEvent(theEvent))
                {
                    // The entry flow continues only when this call returns true.
                    // WarnAboutNoInternetConfirm is the callback passed for the user notification.
                    if (ServerDispatch.EnsureConnectionNotifyUser(new DialogGeneralInformation.DialogOperation(WarnAboutNoInternetConfirm)))
                    {
                        // For example, with 3 tickets and a cost of 3 the result is 0, so the
                        // out-of-tickets event fires before the entry.
                        if (PlayerState.Instance.Tickets - theEvent.Cost <= 0)
                        {
                            m_OnOutOfTickets.Invoke();
                        }

                        // Set before both branches, so both the entry dialog and EventCommence
                        // work with this event.
                        EventEnterDialog.SetEvent(theEvent);
                        // On the first entry the player sees the entry dialog and the server is
                        // told of the entry. If the id is already in EnteredEvents, the event
                        // commences directly.
                        if (!PlayerState.Instance.EnteredEvents.Contains(theEvent.EventId))
                        {
                            DialogSystem.Instance.ShowPage(DialogPageIdentifier.event_enter, null, null);
                            MonoSingleton<ServerDispatchEvents>.Instance.EnterEvent(theEvent.EventId);
                        }
                        else
                        {
                            EventEnterDialog.EventCommence(theEvent);
                        }
                    }
                }
                else
                {
                    TicketsDialog.SetCurrentEvent(theEvent);
                    DialogSystem.Instance.EnqueuePage(DialogPageIdentifier.tickets, null, null);
                }
            }
        }

        #endregion
        #region PRIVATE_METHODS

        /// <summary>
        /// Establish what kind of event we should be wearing to dance tonight
        /// </summary>
        /// <param name="theEvent"></param>
        private void DoEventContainer(Event theEvent)
        {
            // Everything is hidden first, so at most one container ends up active after the
            // switch. A classification not handled below leaves all of them hidden.
            if (m_progress != null)
            {
                m_progress.SetActive(false);
            }
            if (m_daily != null)
            {
                m_daily.SetActive(false);
            }
            if (m_global != null)
            {
                m_global.SetActive(false);
            }
            if (m_tutorialContent != null)
            {
                m_tutorialContent.SetActive(false);
            }

            // These two flags are filled by the switch and applied after it: one controls the
            // leaderboard toggle button, the other the leaderboard panel versus the progress
            // scroll area.
            bool enableLeaderboardToggle = false;
            bool enableLeaderboard = false;

            bool showTutorial = false;
            // The tutorial replaces the normal container only when nobody is on the leaderboard
            // yet, both tutorial string ids are non-empty and there is tutorial content to show.
            if (theEvent.GetNumEntriesInLeaderboard() == 0 &&
                !string.IsNullOrEmpty(theEvent.Def.TutorialStringTop) && !string.IsNullOrEmpty(theEvent.Def.TutorialStringBottom) &&
                m_tutorialContent != null)
            {
                showTutorial = true;
            }

            switch (theEvent.EventClassification)
            {
                case EventDefinition.Classification.Progress:

                    if (showTutorial)
                    {
                        if (m_tutorialContent != null)
                        {
                            m_tutorialContent.SetActive(true);

                            m_topTutorialText.text = HLLanguage.Strings.GetString(theEvent.Def.TutorialStringTop);
                            m_bottomTutorialText.text = HLLanguage.Strings.GetString(theEvent.Def.TutorialStringBottom);
                        }
                    }
                    else
                    {
                        if (m_progress != null)
                        {
                            // The toggle button is offered only when the leaderboard has at least
                            // one entry. ShowProgress itself activates m_progress.
                            enableLeaderboardToggle = (theEvent.GetNumEntriesInLeaderboard() > 0);
                            
                            ShowProgress(m_progress, theEvent);
                        }
                    }

                    break;

                case EventDefinition.Classification.Ranking:

                    if (showTutorial)
                    {
                        if (m_tutorialContent != null)
                        {
                            m_tutorialContent.SetActive(true);

                            m_topTutorialText.text = HLLanguage.Strings.GetString(theEvent.Def.TutorialStringTop);
                            m_bottomTutorialText.text = HLLanguage.Strings.GetString(theEvent.Def.TutorialStringBottom);
                        }
                    }
                    else
                    {
                        // Ranking events have no progress container; they only switch to the
                        // leaderboard panel, and only if it exists.
                        if (m_leaderboardPanel != null)
                        {
                            enableLeaderboard = true;
                        }
                    }

                    break;

                case EventDefinition.Classification.Daily:

                    if (showTutorial)
                    {
                        if (m_tutorialContent != null)
                        {
                            m_tutorialContent.SetActive(true);

                            m_topTutorialText.text = HLLanguage.Strings.GetString(theEvent.Def.TutorialStringTop);
                            m_bottomTutorialText.text = HLLanguage.Strings.GetString(theEvent.Def.TutorialStringBottom);
                        }
                    }
                    else if (m_daily != null)
                    {
                        // Daily events never enable the leaderboard toggle.
                        m_daily.SetActive(true);

                        ShowProgress(m_daily, theEvent);
                    }
                    break;

                case EventDefinition.Classification.Global:

                    if (showTutorial)
                    {
                        if (m_tutorialContent != null)
                        {
                            m_tutorialContent.SetActive(true);

                            m_topTutorialText.text = HLLanguage.Strings.GetString(theEvent.Def.TutorialStringTop);
                            m_bottomTutorialText.text = HLLanguage.Strings.GetString(theEvent.Def.TutorialStringBottom);
                        }
                    }
                    else if (m_global != null)
                    {
                        m_global.SetActive(true);

                        // Same toggle rule as Progress events, at least one leaderboard entry.
                        enableLeaderboardToggle = (theEvent.GetNumEntriesInLeaderboard() > 0);

                        ShowProgress(m_global, theEvent);
                    }
                    break;
            }
            if (m_toggleLeaderboardButton != null)
            {
                m_toggleLeaderboardButton.Set(enableLeaderboardToggle);
            }

            if (m_progressScrollPanel != null)
            {
                // Hides the parent of the scroll panel, not the panel itself, whenever the
                // leaderboard is shown, so the two areas never appear together.
                m_progressScrollPanel.transform.parent.gameObject.SetActive(!enableLeaderboard);
            }

            if (m_leaderboardPanel != null)
            {
                m_leaderboardPanel.SetActive(enableLeaderboard);

                if (enableLeaderboard)
                {
                    // Relies on a LeaderboardUIController sitting on the leaderboard panel object
                    // itself.
                    m_leaderboardPanel.GetComponent<LeaderboardUIController>().SetupLeaderboard(false, theEvent, false);
                }
            }

        }

        /// <summary>
        /// Progress and Global events both set up m_tabUILeaderboard. Only Progress events also
        /// write the info text. Other classifications just switch off all four tab references.
        /// </summary>
        private void DoTabElements(Event theEvent)
        {
               bool global = (theEvent.EventClassification == EventDefinition.Classification.Global);
               bool progress = (theEvent.EventClassification == EventDefinition.Classification.Progress);

            if ( m_tabGlobalEvent != null )
            {
                m_tabGlobalEvent.Set( global );
            }

            if ( m_tabGlobalInfo != null )
            {
                m_tabGlobalInfo.Set( global );
            }

            if ( m_tabProgressEvent != null )
            {
                m_tabProgressEvent.Set( progress );
            }

            if ( m_tabProgressInfo != null )
            {
                m_tabProgressInfo.Set( progress );
            }

            if ( progress )
            {
                m_tabUILeaderboard.SetupLeaderboard( false, theEvent, false );
                if ( m_tabProgressText != null )
                {
                    m_tabProgressText.text = theEvent.Info;
                }
            }
            else if ( global )
            {
                m_tabUILeaderboard.SetupLeaderboard( false, theEvent, false );
            }
        }

        /// <summary>
        /// A Destroy call takes effect at the end of the frame, so the old boxes still exist
        /// briefly after Clear. Each new box is given its reward index through SetPrize, and
        /// EventPrizebox then resolves the event through EventInfo.Event or its fallbacks, not
        /// through theEvent.
        /// </summary>
        private void CreateEventRewardList(Event theEvent)
        {
            if (m_lastEventProcessed != theEvent)
            {
                if (m_eventRewardList == null)
                {
                    m_eventRewardList = new List<EventPrizebox>();
                }
                else
                {
                    for (int i=0; i < m_eventRewardList.Count; i++)
                    {
                        Destroy(m_eventRewardList[i].gameObject);
                    }
                    m_eventRewardList.Clear();
                }

                for (int p= 0; p < theEvent.GetNumProgressRewards(); p++)
                {
                    GameObject child = Instantiate(m_eventRewardPrefab, Vector3.zero, Quaternion.identity);
                    // Passing false keeps the prefab's local layout instead of keeping its world
                    // position, which ShowProgress relies on when it reads offsets.
                    child.transform.SetParent(m_eventRewardParent, false);
                    EventPrizebox prizeBox = child.GetComponent<EventPrizebox>();
                    if (prizeBox != null)
                    {
                        prizeBox.SetPrize(p);
                    }
                    m_eventRewardList.Add(prizeBox);
                }

                m_lastEventProcessed = theEvent;
            }
            else if (m_lastEventProcessed != null)
            {
                // For the same event the boxes are reused. Each one is reactivated, which triggers
                // EventPrizebox's OnEnable and rereads its prize and awarded state.
                for (int p = 0; p < m_eventRewardList.Count; p++)
                {
                    m_eventRewardList[p].gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Activates the panel, builds or reuses the prizeboxes, then measures them. The lowest
        /// offsetMin.y and highest offsetMax.y across the boxes give the bar's extent, which
        /// becomes the panel's height.
        /// </summary>
        private void ShowProgress(GameObject panel, Event theEvent)
        {
            panel.SetActive(true);

                // The infinities are starting points for min and max. rankCurrent left at Infinity
                // means no box matched, and then the panel is not repositioned.
                float rankTop = Mathf.Infinity;
                float rankBottom = Mathf.NegativeInfinity;
                float rankCurrent = Mathf.Infinity;
                CreateEventRewardList(theEvent);
                if (m_eventRewardList != null)
                {
                    for (int i = 0; i < m_eventRewardList.Count; i++)
                    {
                        //go over all the pieces of the progress bar
                        RectTransform prize = (RectTransform)m_eventRewardList[i].transform;
                        rankTop = Mathf.Min(rankTop, prize.offsetMin.y);
                        rankBottom = Mathf.Max(rankBottom, prize.offsetMax.y);

                        //still trying to find the first unaward prize
                        if (rankCurrent == Mathf.Infinity)
                        {
                            if (m_eventRewardList[i].Prize == 0 || !theEvent.IsProgressRewardAwarded(m_eventRewardList[i].Prize))
                            {
                                rankCurrent = prize.offsetMax.y;
                            }
                        }
                    }
                }

                if (m_progressScrollPanel != null)
                {
                    RectTransform panelTransform = (RectTransform)panel.transform;
                    // change height m_progressScrollPanel to match the bar.
                    panelTransform.sizeDelta = new Vector2(panelTransform.sizeDelta.x, rankBottom - rankTop);

                    // move the bar down so that the next prize to achieve is visible
                    if (rankCurrent != Mathf.Infinity)
                    {
                        // Shifts the panel by the distance from the bar's top edge to the chosen
                        // box. For example, with rankBottom 0 and rankCurrent -100 the panel moves
                        // to y 100.
                        panelTransform.localPosition = new Vector3(0, rankBottom - rankCurrent, 0);
                    }
                    //bound to the edge of the available space
                    ScrollRect scrollPanel = m_progressScrollPanel.GetComponent<ScrollRect>();
                    // Makes the resized panel the ScrollRect's content. Setting offsetMin.y to
                    // zero stretches the scroll area's bottom edge down to its parent's bottom.
                    scrollPanel.content = panelTransform;
                    RectTransform scrollTransform = (RectTransform)m_progressScrollPanel.transform;
                    scrollTransform.offsetMin = new Vector2(scrollTransform.offsetMin.x, 0.0f);
                }
        }


        /// <summary>
        /// work out what position the player should be - or try to...
        /// </summary>
        /// <param name="theEvent"></param>
        /// <param name="entryHeight"></param>
        /// <param name="award_gap"></param>
        /// <returns></returns>
        public static float CalcPlayersRankPosition(Event theEvent, float entryHeight, float award_gap)
        {
            // Returns 0 when the local player has no rank (a negative value). Otherwise it adds
            // one award gap per reward from the player's reward index to the end, plus one entry
            // height per rank. For example, rank 4, reward index 1, 5 rewards, gap 32 and entry
            // height 50 give 4*32 + 4*50 = 328.
            int playerRank = 0;
            int numSharingRank = 0;
            theEvent.LocalPlayerRanking(out playerRank, out numSharingRank);
            if (playerRank >= 0)
            {
                int firstRewardIdx = theEvent.CalcRewardIndexFromRank(playerRank);
                int numRewards = theEvent.GetNumRankingRewards();
                int irege = numRewards - firstRewardIdx;
                float position = irege * award_gap;
                position += playerRank * entryHeight;
                return position;
            }
            return 0.0f;
        }

        /// <summary>
        /// legacy code - originating in form.cs
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="theString"></param>
        public static void SetText(GameObject obj, string theString)
        {
            // Quietly does nothing when the object has no Text component.
            Text text = obj.GetComponent<Text>();
            if (text != null)
            {
                text.text = theString;
            }
        }

        /// <summary>
        /// decide whether or not the run button should show
        /// </summary>
        /// <param name="theEvent">the event that we are banking on being on</param>
        private void ShowRunButton(Event theEvent)
        {
            // Once the button is on, only timing and eligibility can turn it off; running short of
            // tickets does not. While it is off, it turns on only if tickets allow, the event is
            // eligible and started, and the event is not finished.
            if (m_run != null)
            {
                if (theEvent == null)
                {
                    m_run.SetActive(false);
                }
                else
                {
                    if (m_run.activeSelf)
                    {
                        // if its already been activated, then the only time we should deactivate it is the instant that the event timer runs out
                        if (theEvent.HasExpired() || !theEvent.HasStarted() || theEvent.HasFinished() || !theEvent.IsEligible())
                        {
                            m_run.SetActive(false);
                        }

                    }
                    else
                    {
                        if (MonoSingleton<TicketManager>.Instance.CanRunEvent(theEvent))
                        {
                            bool shouldActivate = theEvent.IsEligible() && !theEvent.HasFinished() && theEvent.HasStarted();
                            if (shouldActivate)
                            {
                                m_run.SetActive(true);
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Runs from Show and then from every Update until it succeeds. After the back button is
        /// found the flag is cleared, even if the overlay has no MenuHud.
        /// </summary>
        private void ShowTickets()
        {
            if (m_showTickets)
            {
                OverlayPage overlay = GuiPageRegistry.Instance.GetGuiPageIfLoaded<OverlayPage>((int)OverlayPageIdentifier.event_nav);
                if (overlay != null)
                {
                    OpenPreviousMenuPage backbutton = overlay.GetComponentInChildren<OpenPreviousMenuPage>();
                    if (backbutton != null)
                    {
                        MenuHud hud = overlay.gameObject.GetComponent<MenuHud>();
                        if (hud != null)
                        {
                            // show those tickets
                            hud.ShowTickets();

                            // only force the menu back to the previous one if you can't move back from the current one (ie. Events is probably on the top of the stack)
                            if (!MenuSystem.Instance.CanMoveBack)
                            {
                                // When the menu has nothing to go back to, the events page is
                                // pushed as the previous page so the HUD back button still has a
                                // target. Hide pops it again.
                                hud.PushPreviousMenuPage(MenuPageIdentifier.events);
                                m_forcingPreviousMenu = true;
                            }
                        }

                        // Cleared only after the back button is found, so the tickets are shown
                        // and the stack is pushed at most once per Show.
                        m_showTickets = false;
                    }
                }
            }
        }

        #endregion
    }
}
