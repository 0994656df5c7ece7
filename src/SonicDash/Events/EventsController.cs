/*
 * Keeps the game's list of timed events in step with the server and the player's save, and answers
 * the menus' questions about which events to show. Event definitions create, update and drop Event
 * objects, and the list is then sorted by classification, duration and time left. Event-data
 * responses push progress, leaderboards and closure into those objects, and inbox messages record
 * promotions and rewards once per message id. Update drives every event each frame and, while the
 * server is online, turns the m_refreshEvents flag into one batched data fetch, counts down
 * delayed per-event fetches and rebuilds notifications when m_refreshNotifications is set. The
 * save handler writes only unexpired or entered events, and the load handler merges them back
 * without duplicating events already in the list.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Lorsalio.Localisation;
using SonicDash.Analytics;
using SonicDash.UI;
using SonicDash.UI.Content;
using CTNetTypes;

namespace SonicDash.Events
{
    /// <summary>
    /// Instanced singleton. Controls all events functionality in the game
    /// </summary>
    public class EventsController : MonoSingleton<EventsController>
    {
        /// <summary>
        /// Per-classification notification settings. Each entry has three groups, for the start,
        /// about-to-end and finished notifications, and each group holds a send flag, an offset in
        /// hours and a local min/max restricted time. Entries are picked by GetNotificationControl,
        /// which also tells Progress entries apart by the mini-progress flag.
        /// </summary>
        [System.Serializable]
        public class NotificationControl
        {
            /// <summary>
            /// The arguments follow the field order: classification, mini flag, then the start,
            /// about-to-end and finished groups, each as send flag, offset, min time and max time.
            /// The three text ids are always set to None here, so a different text id can only come
            /// from serialized data.
            /// </summary>
            public NotificationControl(EventDefinition.Classification classification,
                bool miniProgress,
                bool startNotification,
                float startOffset,
                float startMinTime, float startMaxTime,
                bool endSoonNotification,
                float endSoonOffset,
                float endSoonMinTime, float endSoonMaxTime,
                bool finishedNotification,
                float finishedOffset,
                float finishedMinTime, float finishedMaxTime)
            {
                m_classification = classification;
                m_miniProgress = miniProgress;

                m_sendStartNotification = startNotification;
                m_startTimeOffsetInHours = startOffset;
                m_startMinLocalRestrictedTime = startMinTime;
                m_startMaxLocalRestrictedTime = startMaxTime;
                m_startNotificationTextId = LanguageStringIdentifier.None;

                m_sendAboutToEndNotification = endSoonNotification;
                m_aboutToEndTimeOffsetInHours = endSoonOffset;
                m_aboutToEndMinLocalRestrictedTime = endSoonMinTime;
                m_aboutToEndMaxLocalRestrictedTime = endSoonMaxTime;
                m_aboutToEndNotificationTextId = LanguageStringIdentifier.None;

                m_sendFinishedNotification = finishedNotification;
                m_finishedTimeOffsetInHours = finishedOffset;
                m_finishedMinLocalRestrictedTime = finishedMinTime;
                m_finishedMaxLocalRestrictedTime = finishedMaxTime;
                m_finishedNotificationTextId = LanguageStringIdentifier.None;
            }
            
            [SerializeField]
            EventDefinition.Classification m_classification = EventDefinition.Classification.Daily;
            /// <summary>
            /// Only consulted for Progress entries; for every other classification
            /// GetNotificationControl ignores this flag.
            /// </summary>
            [SerializeField]
            bool m_miniProgress = false;

            [SerializeField]
            bool m_sendStartNotification = true;
            [SerializeField]
            float m_startTimeOffsetInHours = 0f;
            /// <summary>
            /// A min and max pair of 0 and 0 is how the defaults mark a window with no restriction;
            /// the Ranking default uses 10 to 22.
            /// </summary>
            [SerializeField]
            float m_startMinLocalRestrictedTime = 0f;
            [SerializeField]
            float m_startMaxLocalRestrictedTime = 0f;
            [SerializeField]
            LanguageStringIdentifier m_startNotificationTextId = LanguageStringIdentifier.None;

            [SerializeField]
            bool m_sendAboutToEndNotification = false;
            [SerializeField]
            float m_aboutToEndTimeOffsetInHours = 0f;
            [SerializeField]
            float m_aboutToEndMinLocalRestrictedTime = 0f;
            [SerializeField]
            float m_aboutToEndMaxLocalRestrictedTime = 0f;
            [SerializeField]
            LanguageStringIdentifier m_aboutToEndNotificationTextId = LanguageStringIdentifier.None;

            [SerializeField]
            bool m_sendFinishedNotification = false;
            [SerializeField]
            float m_finishedTimeOffsetInHours = 0f;
            [SerializeField]
            float m_finishedMinLocalRestrictedTime = 0f;
            [SerializeField]
            float m_finishedMaxLocalRestrictedTime = 0f;
            [SerializeField]
            LanguageStringIdentifier m_finishedNotificationTextId = LanguageStringIdentifier.None;

            /// <summary>
            /// Read-only accessors with no setters, so an entry's values change only through the
            /// constructor or serialized data.
            /// </summary>
            public EventDefinition.Classification Classification { get { return m_classification; } }
            public bool IsMiniProgress { get { return m_miniProgress; } }

            public bool SendStartNotification { get { return m_sendStartNotification; } }
            public float StartTimeOffset { get { return m_startTimeOffsetInHours; } }
            public float StartMinLocalRestrictionTime { get { return m_startMinLocalRestrictedTime; } }
            public float StartMaxLocalRestrictionTime { get { return m_startMaxLocalRestrictedTime; } }
            public LanguageStringIdentifier StartNotificationTextId { get { return m_startNotificationTextId; } }

            public bool SendAboutToEndNotification { get { return m_sendAboutToEndNotification; } }
            public float AboutToEndTimeOffset { get { return m_aboutToEndTimeOffsetInHours; } }
            public float AboutToEndMinLocalRestrictionTime { get { return m_aboutToEndMinLocalRestrictedTime; } }
            public float AboutToEndMaxLocalRestrictionTime { get { return m_aboutToEndMaxLocalRestrictedTime; } }
            public LanguageStringIdentifier AboutToEndNotificationTextId { get { return m_aboutToEndNotificationTextId; } }
            
            public bool SendFinishedNotification { get { return m_sendFinishedNotification; } }
            public float FinishedTimeOffset { get { return m_finishedTimeOffsetInHours; } }
            public float FinishedMinLocalRestrictionTime { get { return m_finishedMinLocalRestrictedTime; } }
            public float FinishedMaxLocalRestrictionTime { get { return m_finishedMaxLocalRestrictedTime; } }
            public LanguageStringIdentifier FinishedNotificationTextId { get { return m_finishedNotificationTextId; } }
        }

        /// <summary>
        /// One entry per rank icon. m_rankDisplayData is indexed directly by rank number, so entry
        /// n describes rank n.
        /// </summary>
        [System.Serializable]
        public class RankDisplayData
        {
            public Sprite m_sprite;
            public LanguageStringIdentifier m_stringId;
            /// <summary>
            /// Appended after the localised league name by GetEventRankString, for example
            /// "&lt;league&gt; 2".
            /// </summary>
            public int m_level;
        }

        /// <summary>
        /// A pending single-event data fetch, queued by DelayedRefreshEventData and counted down
        /// and fired by Update.
        /// </summary>
        private class RefreshEventData
        {
            /// <summary>
            /// Seconds left before the fetch fires. Update subtracts Time.deltaTime from it only on
            /// frames when the server is online.
            /// </summary>
            public float m_timeLeft;
            public int m_eventId;
            public bool m_forceKeepAlive;
        }

        /// <summary>
        /// Save keys. Processed message ids are written as "Event_Message_0", "Event_Message_1" and
        /// so on, and their count is stored under "Processed_Messages_Count".
        /// </summary>
        const string SaveProperty_NumEvents = "Events_Count";
        const string SaveProperty_NumProcessedMessages = "Processed_Messages_Count";
        const string SaveProperty_EventMessage = "Event_Message_";

        /// <summary>
        /// Exposed through EventRefreshTime. The staleness checks in Update and RefreshEvents use
        /// their own literal of 2 * 128 seconds.
        /// </summary>
        [SerializeField]
        float m_eventRefreshTime = 128f;
        [SerializeField]
        float m_eventHurryUpWarningTime = 128f;
        [SerializeField]
        float m_eventNotificationThresholdInHours = 24f;
        /// <summary>
        /// One sixth of an hour, which is 10 minutes, that an expired mini Progress event stays
        /// visible on the fixed display path of GetVisibleEvents.
        /// </summary>
        [SerializeField]
        float m_miniProgressEventDisplayFinishedTimeInHours = (1f / 6f);
        /// <summary>
        /// Splits Progress events on the fixed display path. A duration under 4 hours counts as
        /// mini and a duration of 4 hours or more counts as maxi.
        /// </summary>
        [SerializeField]
        float m_miniProgressEventThresholdInHours = 4f;
        /// <summary>
        /// Hours an expired maxi Progress event stays visible on the fixed display path.
        /// </summary>
        [SerializeField]
        float m_maxiProgressEventDisplayFinishedTimeInHours = 4f;
        /// <summary>
        /// Hours that must pass after the player's first event play before AllowNotification
        /// returns true.
        /// </summary>
        [SerializeField]
        float m_timeAfterFirstEventUntilNotificationsAllowed = 4f;
        /// <summary>
        /// Chooses the path in GetVisibleEvents: server-assigned display slots when true, one fixed
        /// pick per classification when false.
        /// </summary>
        [SerializeField]
        bool m_useDisplaySlotsFromServer = false;

        /// <summary>
        /// Default table of five entries, two of them for Progress: a mini one with no
        /// notifications and a maxi one with an about-to-end notification. GetNotificationControl
        /// returns the first match, so for each classification, and for each mini flag value, only
        /// its first entry here is ever used.
        /// </summary>
        [SerializeField]
        NotificationControl[] m_notificationControl = new NotificationControl[]
            {
                new NotificationControl(EventDefinition.Classification.Daily, // classification
                                            false, // mini progress
                                            true, // send start notification
                                            9.5f, // start notify after 9.5 hours
                                            0f, 0f, // restricted start times (always allow)
                                            false, // don't send "about to end"
                                            0f, // no "about to end" offset
                                            0f, 0f, // no restricted end times
                                            false, // don't send finished notification
                                            0f, // no finished offset
                                            0f, 0f), // no restricted times

                new NotificationControl(EventDefinition.Classification.Global, // classification
                                            false, // mini progress
                                            false, // send start notification
                                            0f, // no notification start offset
                                            0f, 0f, // no restricted start times
                                            false, // don't send "about to end"
                                            0f, // no "about to end" offset
                                            0f, 0f, // no restricted end times
                                            false, // don't send finished notification
                                            0f, // no finished offset
                                            0f, 0f), // no restricted end times

                new NotificationControl(EventDefinition.Classification.Ranking, // classification
                                            false, // mini progress
                                            false, // send start notification
                                            0f, // no notification start offset
                                            0f, 0f, // no restricted start times
                                            false, // don't send "about to end"
                                            0f, // no "about to end" offset
                                            0f, 0f, // no restricted end times
                                            true, // send finished notification
                                            0f, // no finished offset
                                            10f, 22f), // restricted finished times 10-22
                
                new NotificationControl(EventDefinition.Classification.Progress, // classification
                                            true, // mini progress
                                            false, // send start notification
                                            0f, // no notification start offset
                                            0f, 0f, // no restricted start times
                                            false, // don't send "about to end"
                                            0f, // no "about to end" offset
                                            0f, 0f, // no restricted end times
                                            false, // don't send finished notification
                                            0f, // no finished offset
                                            0f, 0f), // no restricted times
                
                new NotificationControl(EventDefinition.Classification.Progress, // classification
                                            false, // mini progress
                                            false, // send start notification
                                            0f, // no notification start offset
                                            0f, 0f, // no restricted start times
                                            true, // send "about to end"
                                            -1.5f, // send notification 1.5 hours before finish
                                            0f, 0f, // no restricted end times
                                            false, // don't send finished notification
                                            0f, // no finished offset
                                            0f, 0f), // no restricted end times
            };

        /// <summary>
        /// Make sure this is updated to match the stuff in EventBanner :/
        /// </summary>
        static readonly int MaxLeagues = 7;
        static readonly int MaxDivsPerLeague = 3;

        /// <summary>
        /// Used for showing the ranking promotion/demotion images on the Event Banners
        /// </summary>
        public static readonly int MaxRankIcons = MaxLeagues * MaxDivsPerLeague;

        /// <summary>
        /// MaxRankIcons is 7 * 3 = 21, so this array covers ranks 0 to 20. LoadEventBannerImage and
        /// GetEventRankString clamp any higher rank to 20 before indexing it.
        /// </summary>
        public RankDisplayData[] m_rankDisplayData = new RankDisplayData[MaxRankIcons];
        
        /// <summary>
        /// Matched by sprite name against each event's BannerImageName in LoadEventBannerImage.
        /// </summary>
        public Sprite[] m_bannerSprites;
        
        // Running events
        List<Event> m_events = null;
        // The bank we're moving events into after a run
        Event m_eventRunEnded = null;
        // Last event run
        Event m_lastActiveEvent = null;

        /// <summary>
        /// Delayed fetches that have not fired yet. Each entry is removed once it fires.
        /// </summary>
        private List<RefreshEventData> m_delayedRefreshEvents = new List<RefreshEventData>();
        
        /// <summary>
        /// Reset to zero at the start of every definitions update and raised once for each event
        /// that update creates, until ClearNumNewEvents clears it.
        /// </summary>
        private int m_newEvents = 0; // event count since last sign-in/first time visit
        /// <summary>
        /// Request for a batched data fetch. Only Update consumes it, and only while the server is
        /// online, so a request made offline waits until the connection returns.
        /// </summary>
        private bool m_refreshEvents = false;
        /// <summary>
        /// Makes FirstTimeRefresh request a fetch only once in the controller's lifetime, the first
        /// time the server is seen online.
        /// </summary>
        private bool m_firstRefreshComplete = false;
        /// <summary>
        /// Update consumes this flag whether or not the server is online. It is set by event data
        /// responses and by loading saved events.
        /// </summary>
        private bool m_refreshNotifications = false;
        private bool m_askToEnableEventFinishNotification = false;
        /// <summary>
        /// DateTime.MinValue means no batched refresh has run yet. While it holds that value,
        /// Update's staleness check is skipped and RefreshEvents always requests a refresh.
        /// </summary>
        DateTime m_lastRefresh = DateTime.MinValue;

        /// <summary>
        /// Sort rank of each classification in SortEvents. A classification missing from this list
        /// gets index -1 from FindIndex and sorts before Daily.
        /// </summary>
        private static List<EventDefinition.Classification> s_eventOrder = new List<EventDefinition.Classification>()
        {
            EventDefinition.Classification.Daily,
            EventDefinition.Classification.Progress,
            EventDefinition.Classification.Ranking,
            EventDefinition.Classification.Global
        };

        /// <summary>
        /// Ids of inbox messages already acted on, so that rescans of the inbox do not apply a
        /// promotion or reward twice. The save and load handlers persist this list.
        /// </summary>
        private List<long> m_processedMessages = new List<long>();

        // Accessors
        public Event EventRunEnded { get { return m_eventRunEnded; } set { m_eventRunEnded = value; } }
        /// <summary>
        /// StartRunning clears this only when no event is enrolled, so an enrolled event's
        /// last-active reference survives into the next run.
        /// </summary>
        public Event LastActiveEvent { get { return m_lastActiveEvent; } set { m_lastActiveEvent = value; } } 

        public float EventRefreshTime { get { return m_eventRefreshTime; } }
        public float EventHurryUpWarningTime { get { return m_eventHurryUpWarningTime; } }
        public float EventNotificationThresholdInHours { get { return m_eventNotificationThresholdInHours; } }

        #region Notifications
        // should we ask for event finish notifications?
        public bool AskToEnableEventFinishNotification { get { return m_askToEnableEventFinishNotification; } set { m_askToEnableEventFinishNotification = value; } }
        #endregion

        public float MiniProgressEventThresholdTimeInHours { get { return m_miniProgressEventThresholdInHours; } }
        /// <summary>
        /// A FirstEventPlayTime of DateTime.MinValue means no event has been played. Unlike
        /// HasEnteredEvent, this does not check PlayerState.Instance for null.
        /// </summary>
        public bool HasEverEnteredEvent { get { return PlayerState.Instance.FirstEventPlayTime != DateTime.MinValue; } }
        /// <summary>
        /// Returns false when there is no PlayerState instance, rather than failing.
        /// </summary>
        public bool HasEnteredEvent(int eventId) { return PlayerState.Instance != null && PlayerState.Instance.EnteredEvents.Contains(eventId); }
        public DateTime FirstEventPlayTime { get { return PlayerState.Instance.FirstEventPlayTime; } }

        /// <summary>
        /// Returns the first entry whose classification matches. For Progress the mini flag must
        /// match too. With the default table, Progress with miniProgress false skips the mini entry
        /// at index 3 and returns index 4. A request that matches no entry returns null.
        /// </summary>
        public NotificationControl GetNotificationControl(EventDefinition.Classification classification, bool miniProgress)
        {
            for(int i = 0; i < m_notificationControl.Length; i++)
            {
                if(m_notificationControl[i].Classification == classification)
                {
                    if(classification != EventDefinition.Classification.Progress || m_notificationControl[i].IsMiniProgress == miniProgress)
                    {
                        return m_notificationControl[i];
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Awake Function
        /// </summary>
        protected override void Awake()
        {
            // Intiate singleton
            base.Awake();

            // The list stays null until Awake runs, so every member that walks m_events needs
            // Awake to have happened first. 32 is only the starting capacity.
            m_events = new List<Event>(32);
        }
        
        /// <summary>
        /// Start function
        /// </summary>
        private void Start()
        {
            // The first fetch is not requested here. FirstTimeRefresh, called from Update,
            // requests it once the server is online.
            m_refreshEvents = false;

            // Registers the controller with the dispatcher for nine named messages covering runs,
            // definitions, event data, the inbox, cutscenes, save and load, and rank changes.
            HLEventDispatch.RegisterInterest("StartRunning", this);
            HLEventDispatch.RegisterInterest("EventDefinitionsUpdated", this);
            HLEventDispatch.RegisterInterest("EventDataUpdated", this);
            HLEventDispatch.RegisterInterest("OnInboxMessagesHasNewMessage", this);
            HLEventDispatch.RegisterInterest("OnInboxMessagesFetched", this);
            HLEventDispatch.RegisterInterest("CutsceneFinished", this);
            HLEventDispatch.RegisterInterest("OnPropertyStoreSave", this);
            HLEventDispatch.RegisterInterest("OnPropertyStoreLoad", this);
            HLEventDispatch.RegisterInterest("EventPlayerRankChanged", this);
        }

        // An event enrolled in a run that never ended stops listening with its controller.
        private void OnDestroy()
        {
            foreach (Event theEvent in m_events)
            {
                HLEventDispatch.UnregisterAllInterests(theEvent);
            }
        }
        
        public void OnApplicationPause(bool pause)
        {
            // A pause value of false means the application has resumed. RefreshEvents then
            // requests a fetch only if none has happened yet or the last one is more than 256
            // seconds old.
            if (pause == false)
            {
                RefreshEvents();
            }
        }

        /// <summary>
        /// Handler for the CutsceneFinished event.
        /// </summary>
        private void Event_CutsceneFinished()
        {
            // If we have an enrolled event, show the event page
            if (MonoSingleton<EventsController>.Instance.HasEnrolledEvent())
            {
                // Opens the in-game event overlay page whenever any event in the list is enrolled.
                OverlaySystem.Instance.ShowPage(OverlayPageIdentifier.ingame_event);
            }
        }
        
        /// <summary>
        /// Update loop for the EventsController. Loops through all running events.
        /// </summary>
        private void Update()
        {
            // Update and running events
            for (int i = 0; i < m_events.Count; i++)
            {
                Event theEvent = m_events[i];
                // Every event is updated each frame, whether or not the server is online.
                theEvent.Update();
            }

            // Runs before the online block so that the first refresh it requests is sent in this
            // same frame.
            FirstTimeRefresh();

            if (ServerDispatch.IsServerOnline())
            {
                if (m_refreshEvents)
                {
                    // Entered event ids plus every started, unfinished Global event not already
                    // among them. For example, entered {5, 9} with Global event 12 running gives
                    // one fetch for [5, 9, 12].
                    List<int> eventIdsToRefresh = new List<int>(PlayerState.Instance.EnteredEvents);

                    for (int i = 0; i < m_events.Count; ++i)
                    {
                        Event theEvent = m_events[i];
                        if (theEvent.HasStarted() && !theEvent.HasFinished() &&
                            theEvent.EventClassification == EventDefinition.Classification.Global &&
                            !eventIdsToRefresh.Contains(theEvent.EventId))
                        {
                            eventIdsToRefresh.Add(theEvent.EventId);
                        }
                    }

                    // When there is nothing to fetch, no request is sent, but the flag is still
                    // cleared and the refresh time still recorded.
                    if (eventIdsToRefresh.Count > 0)
                    {
                        MonoSingleton<ServerDispatchEvents>.Instance.EventsDataFetch(eventIdsToRefresh.ToArray());
                    }
                    
                    m_refreshEvents = false;
                    m_lastRefresh = HLTime.GetCurrentTime().CurrentTime;
                }
                else
                {
                    // check if the last refresh has been too long ago...Check for running events before refreshing
                    if (m_lastRefresh.CompareTo(DateTime.MinValue) != 0)
                    {
                        TimeSpan elapsedTime = HLTime.GetCurrentTime().CurrentTime - m_lastRefresh;

                        // 2 * 128 = 256 seconds. Once the last refresh is older than that, the
                        // flag is set and the fetch goes out on the next online frame.
                        if (elapsedTime.TotalSeconds > 2 * 128)
                        {
                            m_refreshEvents = true;
                        }
                    }
                }

                // Delayed fetches count down only on online frames, so time spent offline does not
                // shorten their delay.
                for (int i = 0; i < m_delayedRefreshEvents.Count; ++i)
                {
                    RefreshEventData data = m_delayedRefreshEvents[i];
                    data.m_timeLeft -= Time.deltaTime;

                    if (data.m_timeLeft <= 0)
                    {
                        // Sends a keep-alive first when the entry asked for one, then requests
                        // data for that single event.
                        if (data.m_forceKeepAlive)
                        {
                            ServerDispatch.ForceKeepAlive();
                        }

                        MonoSingleton<ServerDispatchEvents>.Instance.EventDataFetch(data.m_eventId);
                        m_delayedRefreshEvents.Remove(data);
                    }
                }
            }

            if(m_refreshNotifications)
            {
                // Pending event-ending and prize-collection notifications are cancelled first, and
                // then every event schedules its own again, so the set of notifications matches
                // the latest data.
                MonoSingleton<NotificationManager>.Instance.CancelNotifications(NotificationManager.NotificationType.EventIsEnding);
                MonoSingleton<NotificationManager>.Instance.CancelNotifications(NotificationManager.NotificationType.CollectPrize);

                for (int i = 0; i < m_events.Count; i++)
                {
                    m_events[i].SetupNotifications();
                }

                m_refreshNotifications = false;
            }
        }

        public int GetNewEventCount()
        {
            // Number of events created by the latest definitions update, unless ClearNumNewEvents
            // has reset it since.
            return m_newEvents;
        }

        public void ClearNumNewEvents()
        {
            m_newEvents = 0;
        }
        
        /// <summary>
        /// Returns an event by index within the queue of events (or end event if the queue is empty) 
        /// </summary>
        /// <param name="idx">The index</param>
        /// <returns>The identified event</returns>
        public Event GetEvent(int idx)
        {
            // Any negative index returns the event whose run ended rather than a list entry. An
            // index past the end returns null.
            if(idx < 0)
            {
                return m_eventRunEnded;
            }
            
            if (idx < m_events.Count)
            {
                return m_events[idx];
            }



            return null;
        }

        public Event GetLastEventRun()
        {
            // Returns the same event as GetEvent with a negative index.
            return m_eventRunEnded;
        }

        public void StartEventRun(Event runEvent)
        {
            // Per-run stats are reset and the event enrolled before the first-entry check below.
            MonoSingleton<PlayerStats>.Instance.ResetStatsPerRun();

            runEvent.Enrol();

            // The start telemetry is sent only when the player has not entered this event before.
            // Progress events send two records, a progress one and a leaderboard one.
            if (!MonoSingleton<EventsController>.Instance.HasEnteredEvent(runEvent.EventId))
            {
                switch (runEvent.EventClassification)
                {
                    case EventDefinition.Classification.Progress:
                        {
                            Telemetry.A13_ProgressEventAction(runEvent, "Event Start");
                            Telemetry.A14_LeaderboardEventAction(runEvent, "Event Start");
                        }
                        break;
                    case EventDefinition.Classification.Ranking:
                        {
                            Telemetry.A15_RankingEventAction(runEvent, "Event Start");
                        }
                        break;
                    case EventDefinition.Classification.Global:
                        {
                            Telemetry.A16_GlobalEventAction(runEvent, "Event Start");
                        }
                        break;
                    case EventDefinition.Classification.Daily:
                        {
                            Telemetry.A17_DailyEventAction(runEvent, "Event Start");
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Orders events by s_eventOrder classification, then by shorter duration, then with
        /// unexpired events before expired ones. Unexpired events sort by least time remaining, so
        /// the one ending soonest comes first. Expired events sort by descending TimeRemaining, so
        /// the most recently expired comes first.
        /// </summary>
        private void SortEvents()
        {
            m_events.Sort(delegate (Event event1, Event event2)
            {
                int cat1 = s_eventOrder.FindIndex(eventClassification => eventClassification.Equals(event1.EventClassification));
                int cat2 = s_eventOrder.FindIndex(eventClassification => eventClassification.Equals(event2.EventClassification));

                if(cat1 != cat2)
                {
                    return cat1 - cat2;
                }

                float duration1 = (float)event1.Duration.TotalSeconds;
                float duration2 = (float)event2.Duration.TotalSeconds;

                // The difference in seconds is truncated to an int, so durations less than a
                // second apart count as equal. For example, 3600.5 s and 3600.2 s give (int)0.3 =
                // 0 and fall through to the expiry comparison.
                int result = (int)(duration1 - duration2);

                if(result != 0)
                {
                    return result;
                }

                if (!event1.HasExpired())
                {
                    if (event2.HasExpired())
                    {
                        return -1;
                    }
                    else
                    {
                        return event1.TimeRemaining.CompareTo(event2.TimeRemaining);
                    }
                }
                else if (!event2.HasExpired())
                {
                    return 1;
                }
                else
                {
                    return event2.TimeRemaining.CompareTo(event1.TimeRemaining);
                }
            });
        }

        /// <summary>
        /// Returns the number of events.
        /// </summary>
        /// <returns>The number of events currently defined.</returns>
        public int GetNumEvents()
        {
            return m_events.Count;
        }

        /// <summary>
        /// True when any event of the classification has not expired, whatever its start state.
        /// </summary>
        public bool HasActiveEvents(EventDefinition.Classification classification)
        {
            for (int i = 0; i < m_events.Count; i++)
            {
                Event theEvent = m_events[i];
                if (theEvent.EventClassification == classification && !theEvent.HasExpired())
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Returns true if the event id provided is in the collection, otherwise false.
        /// </summary>
        /// <param name="eventId">The event id.</param>
        /// <returns>True if found, otherwise false.</returns>
        public bool HasEvent(int eventId)
        {
            // Linear search by id, so the result is true only if the id is in the current list.
            Event theEvent = FindEvent(eventId);
            if(theEvent != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the title of the first enrolled event in sorted order, or an empty string when
        /// none is enrolled.
        /// </summary>
        public string GetEnrolledEventTitle()
        {
            for (int i = 0; i < m_events.Count; i++)
            {
                Event theEvent = m_events[i];
                if (theEvent.Enrolled)
                {
                    return theEvent.Title;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the first visible event that wants an interstitial, in the order
        /// GetVisibleEvents produces.
        /// </summary>
        public Event GetEventWithInterstitial()
        {
            List<Event> visibleEvents = new List<Event>();
            GetVisibleEvents(visibleEvents);

            for (int i = 0; i < visibleEvents.Count; i++)
            {
                if (visibleEvents[i].ShowInterstitial == true)
                {
                    return visibleEvents[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Picks the unexpired visible event with the least time remaining. If every visible event
        /// has expired, idx stays 0 and the first visible event is returned. Returns null only when
        /// nothing is visible.
        /// </summary>
        public Event GetEventForLandingScreenEventButton()
        {
            List<Event> visibleEvents = new List<Event>();
            GetVisibleEvents(visibleEvents);

            if (visibleEvents.Count > 0)
            {
                // Starts at the whole span since the Unix epoch, so any real remaining time of an
                // unexpired event is smaller and replaces it.
                TimeSpan srtTime = DateTime.Now - Utilities.FromUnixTime(0);
                int idx = 0;

                for (int i = 0; i < visibleEvents.Count; i++)
                {
                    if (!visibleEvents[i].HasExpired()) { 

                        if (visibleEvents[i].TimeRemaining < srtTime)
                        {                            
                            srtTime = visibleEvents[i].TimeRemaining;
                            idx = i;
                        }
                    }
                }

                return visibleEvents[idx];
            }

            return null;
        }


        public List<Event> GetEventListWithInterstitial()
        {
            List<Event> visibleEvents = new List<Event>();
            GetVisibleEvents(visibleEvents);

            // Walks backwards so that RemoveAt shifts only entries that have already been checked.
            for (int i = (visibleEvents.Count - 1); i >= 0; i--)
            {
                if (visibleEvents[i].ShowInterstitial == false)
                {
                    visibleEvents.RemoveAt(i);
                }
            }
            return visibleEvents;
        }
        /// <summary>
        /// Matches the definition's ContentId among visible events only. Unlike the other
        /// interstitial lookups, it does not check ShowInterstitial.
        /// </summary>
        public Event GetEventWithInterstitialById(string contentId)
        {
            List<Event> visibleEvents = new List<Event>();
            GetVisibleEvents(visibleEvents);

            for (int i = 0; i < visibleEvents.Count; i++)
            {
                if (visibleEvents[i].Def.ContentId == contentId)
                {
                    return visibleEvents[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Clears the caller's list and fills it with the events to show, using either server
        /// display slots or one fixed pick per classification. Both paths rely on m_events being
        /// sorted, because later entries can replace earlier ones and ties go by list order.
        /// </summary>
        public void GetVisibleEvents(List<Event> visibleEvents)
        {
            if(m_useDisplaySlotsFromServer)
            {
                // Valid slots are 0 to 31. An event whose DisplaySlot is negative or 31 or higher
                // is never shown on this path.
                const int MAX_DISPLAY_SLOTS = 32;
            
                Event[] eventByDisplaySlot = new Event[MAX_DISPLAY_SLOTS];
                visibleEvents.Clear();

                // iterate through all events and choose one to display for each display slot
                // based on a certain prioritisation.
                for (int i = 0; i < m_events.Count; ++i)
                {
                    Event theEvent = m_events[i];
                    int displaySlot = theEvent.Def.DisplaySlot;

                    if (displaySlot < 0 || displaySlot >= MAX_DISPLAY_SLOTS)
                    {
                        continue;
                    }

                    Event currentForSlot = eventByDisplaySlot[displaySlot];

                    if (currentForSlot != null)
                    {
                        // States of the event already in the slot. "Enrolled" here means the
                        // player has entered the event according to PlayerState.
                        bool slotIsRunning = currentForSlot.HasStarted() && !currentForSlot.HasFinished();
                        bool slotIsEnrolled = Instance.HasEnteredEvent(currentForSlot.EventId);
                        bool slotIsFinished = currentForSlot.HasFinished();

                        // don't consider this new event if a running+enrolled event is already in the slot
                        if (slotIsRunning && slotIsEnrolled)
                        {
                            continue;
                        }

                        bool eventIsRunning = theEvent.HasStarted() && !theEvent.HasFinished();
                        bool eventIsEnrolled = Instance.HasEnteredEvent(theEvent.EventId);
                        bool eventIsFinished = theEvent.HasFinished();

                        // determine if we should skip this event (continuing on to the next without
                        // replacing the existing event in the slot).
                        if ((!eventIsRunning || !eventIsEnrolled) && (!slotIsRunning || !slotIsEnrolled))
                        {
                            // ignore this new event if the existing event in the slot is running
                            if (slotIsRunning && !eventIsRunning)
                            {
                                continue;
                            }

                            // ignore this new event if the existing event in the slot has been entered
                            // by the player.
                            if (slotIsEnrolled && !eventIsEnrolled)
                            {
                                continue;
                            }

                            // ignore this new event if it's finished and the existing event is still
                            // running.
                            if (!slotIsFinished && eventIsFinished)
                            {
                                continue;
                            }
                        }
                    }

                    // replace the existing event in the slot with this event.
                    eventByDisplaySlot[displaySlot] = theEvent;
                }

                // add all the events in use to the list of visible events.
                for (int i = 0; i < MAX_DISPLAY_SLOTS; ++i)
                {
                    // The output follows slot index order, not the sorted list order.
                    if (eventByDisplaySlot[i] != null)
                    {
                        visibleEvents.Add(eventByDisplaySlot[i]);
                    }
                }
            }
            else
            {
                // Fixed path: at most five events, in the order Daily, mini Progress, maxi
                // Progress, Ranking, Global. Each classification that has no visible event is left
                // out.
                visibleEvents.Clear();

                Event activeEvent = FindVisibleEventbyType(EventDefinition.Classification.Daily);

                if (activeEvent != null)
                {
                    visibleEvents.Add(activeEvent);
                }

                // Minimum 0 and maximum 4 hours selects Progress events shorter than 4 hours, and
                // expired ones stay visible for 10 minutes.
                activeEvent = FindVisibleEventbyType(EventDefinition.Classification.Progress, 0.0f, m_miniProgressEventThresholdInHours, m_miniProgressEventDisplayFinishedTimeInHours);

                if (activeEvent != null)
                {
                    visibleEvents.Add(activeEvent);
                }

                // Minimum 4 and maximum 0 selects Progress events of 4 hours or more, and expired
                // ones stay visible for 4 hours.
                activeEvent = FindVisibleEventbyType(EventDefinition.Classification.Progress, m_miniProgressEventThresholdInHours, 0.0f, m_maxiProgressEventDisplayFinishedTimeInHours);

                if (activeEvent != null)
                {
                    visibleEvents.Add(activeEvent);
                }

                activeEvent = FindVisibleEventbyType(EventDefinition.Classification.Ranking);

                if (activeEvent != null)
                {
                    visibleEvents.Add(activeEvent);
                }

                activeEvent = FindVisibleEventbyType(EventDefinition.Classification.Global);

                if (activeEvent != null)
                {
                    visibleEvents.Add(activeEvent);
                }
            }
        }

        public bool HasEnrolledEvent()
        {
            // True as soon as any event in the list reports Enrolled.
            for(int i = 0; i < m_events.Count; ++i)
            {
                Event theEvent = m_events[i];
                
                if(theEvent.Enrolled)
                    return true;
            }

            return false;
        }

        public void RefreshEvents()
        {
            // With no refresh recorded yet, a fetch is always requested. Otherwise one is
            // requested only if more than 256 seconds have passed. Update still sends it only once
            // the server is online.
            if (m_lastRefresh.CompareTo(DateTime.MinValue) == 0)
            {
                m_refreshEvents = true;
            }
            else
            {
                // check if the last refresh has been too long ago...Check for running events before refreshing
                DateTime currentTime = HLTime.GetCurrentTime().CurrentTime;
                TimeSpan elapsedTime = currentTime - m_lastRefresh;

                if (elapsedTime.TotalSeconds > 2 * 128)
                {
                    m_refreshEvents = true;
                }
            }
        }

        public void FirstTimeRefresh()
        {
            // Fires once: the first time the server is online it marks the first refresh done and
            // requests a fetch.
            if (ServerDispatch.IsServerOnline() && m_firstRefreshComplete == false)
            {
                m_firstRefreshComplete = true;
                m_refreshEvents = true;
            }
        }

        public void DelayedRefreshEventData(int eventId, float delay, bool forceKeepAlive = false)
        {
            // Every call queues a separate entry, so two calls for the same id lead to two
            // fetches.
            RefreshEventData data = new RefreshEventData();
            data.m_eventId = eventId;
            data.m_timeLeft = delay;
            data.m_forceKeepAlive = forceKeepAlive;
            m_delayedRefreshEvents.Add(data);
        }
        
        public bool AllowNotification(System.DateTime time)
        {
            // Blocks notifications until the player has played an event and the given time is at
            // least m_timeAfterFirstEventUntilNotificationsAllowed hours after that first play.
            // With the 4-hour default and a first play at 10:00, 13:30 is blocked and 14:00 is
            // allowed.
            if (!MonoSingleton<EventsController>.Instance.HasEverEnteredEvent || (time - MonoSingleton<EventsController>.Instance.FirstEventPlayTime) < System.TimeSpan.FromHours(m_timeAfterFirstEventUntilNotificationsAllowed))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Handler for the StartRunning event. Fires when the player starts a run where they may have a selected event.
        /// </summary>
        private void Event_StartRunning()
        {
            // A new run starts with no ended-run event, and the last active event is kept only
            // when some event is enrolled.
            m_eventRunEnded = null;
            if (!HasEnrolledEvent())
            {
                m_lastActiveEvent = null;
            }
        }
        
        /// <summary>
        /// Handler for the EventDefinitionsUpdated event. Fires when the definitions are updated.
        /// </summary>
        private void Event_EventDefinitionsUpdated()
        {
            // New events are counted from zero for this update.
            m_newEvents = 0;

            // Add all events that don't exist
            // Update all events that do exist
            List<EventDefinition> definitions = MonoSingleton<ServerDispatchEvents>.Instance.EventDefinitions;

            for (int i = 0; i < definitions.Count; i++)
            {
                // Invalid definitions neither create nor update events.
                if(definitions[i].IsValid)
                {
                    Event existingEvent = FindEvent(definitions[i].EventId);

                    if (existingEvent == null)
                    {
                        // A new event takes its banner sprite, and for Ranking events its rank
                        // icon, before it joins the list.
                        Event theEvent = new Event(definitions[i]);
                        LoadEventBannerImage(theEvent);
                        m_events.Add(theEvent);
                        m_newEvents++;
                    }
                    else
                    {
                        // An existing event is updated in place, so the state it already holds
                        // stays on the same object.
                        existingEvent.UpdateDefinition(definitions[i]);
                        LoadEventBannerImage(existingEvent);
                    }
                }
            }


            // Delete events that don't have a definition anymore
            List<Event> deadEvents = new List<Event>();
            for (int i = 0; i < m_events.Count; i++)
            {
                int checkEventId = m_events[i].EventId; // C# + closures does not work as C++ :(. Store the value for use in the predicate below
                // Searches every definition, valid or not, so an event whose definition is present
                // but invalid stays in the list.
                EventDefinition existingDefinition = definitions.Find(eventDef => eventDef.EventId == checkEventId);
                if (existingDefinition == null)
                {
                    deadEvents.Add(m_events[i]);
                }
            }

            for (int i = 0; i < deadEvents.Count; i++)
            {
                m_events.Remove(deadEvents[i]);
            }
            
            {
                // Entered event ids whose events are no longer in the list are removed from the
                // player's state, so entered-id checks and Update's refresh list ignore vanished
                // events.
                List<int> deadEnteredEvents = new List<int>();
                
                for (int i = 0; i < PlayerState.Instance.EnteredEvents.Count; i++)
                {
                    // True means "not found in m_events". The inner loop stops at the first event
                    // with this id.
                    bool entered = true;
                    
                    int eventId = PlayerState.Instance.EnteredEvents[i];
                    
                    for(int j = 0; j < m_events.Count && entered; ++j)
                    {
                        if(m_events[j].EventId == eventId)
                        {
                            entered = false;
                        }
                    }

                    if(entered)
                    {
                        deadEnteredEvents.Add(eventId);
                    }
                }
                
                if(deadEnteredEvents.Count > 0)
                {
                    // All removals happen inside one PlayerStateWriter scope, and only when at
                    // least one dead id was found.
                    using (var writer = new PlayerStateWriter("Removing Dead Entered Events"))
                    {
                        for (int i = 0; i < deadEnteredEvents.Count; i++)
                        {
                            writer.PlayerState.RemoveEnteredEvent(deadEnteredEvents[i]);
                        }
                    }
                }
            }

            // Sorting last puts new events and updated definitions into display order before any
            // visibility query.
            SortEvents();
        }

        /// <summary>
        /// Handler for the EventDataUpdated event. Fires when the event data is updated on the server.
        /// </summary>
        /// <param name="response">The event data that has been updated from the server.</param>
        public void Event_EventDataUpdated(EventDataResponse response)
        {
            // Any response makes the next Update rebuild notifications, even when no event in it
            // is known.
            m_refreshNotifications = true;

            for (int i = 0; i < response.EventDatas.Length; i++)
            {
                int eventId = response.EventDatas[i].EventId;
                Event theEvent = FindEvent(eventId);

                if (theEvent != null)
                {
                    long progress = response.EventDatas[i].EventProgress;
                    // Progress arrives as a long and is narrowed to int for the event.
                    theEvent.SetProgress((int)progress);

                    // An EventState of 2 is what this handler treats as the server closing the
                    // event.
                    bool closeEvent = (response.EventDatas[i].EventState == 2);

                    // Global events take community progress, its velocity and segments. Every
                    // other classification takes leaderboard entries and the rank-up threshold,
                    // along with the close flag.
                    if (theEvent.EventClassification == EventDefinition.Classification.Global)
                    {
                        theEvent.SetGlobalProgress(response.EventDatas[i].EventGlobalProgress,response.EventDatas[i].EventGlobalProgressVelocity);
                        theEvent.SetSegments(response.EventDatas[i].Segments);
                    }
                    else
                    {
                        theEvent.SetLeaderboard(response.EventDatas[i].Entries, response.EventDatas[i].RankUpThreshold, closeEvent);
                    }

                    // Closing and the follow-up checks only apply to events that are still open,
                    // so a repeated close response does not close an event or report it a second
                    // time.
                    if (theEvent.IsOpen)
                    {
                        if (closeEvent)
                        {
                            theEvent.CloseEvent();

                            // close event analytic
                            switch (theEvent.EventClassification)
                            {
                                case EventDefinition.Classification.Progress:
                                    {
                                        // 100 percent or more reports completion, and anything
                                        // less reports failure.
                                        if (theEvent.PercentageComplete() >= 100.0f)
                                            Telemetry.A13_ProgressEventAction(theEvent, "Event Complete");
                                        else
                                            Telemetry.A13_ProgressEventAction(theEvent, "Event Fail");

                                        int rank;
                                        int playersInRank;
                                        theEvent.LocalPlayerRanking(out rank, out playersInRank);

                                        // A rank whose reward index falls outside the event's
                                        // ranking rewards counts as a leaderboard failure.
                                        int resIndex = theEvent.CalcRewardIndexFromRank(rank);
                                        if (resIndex < 0 || resIndex >= theEvent.GetNumRankingRewards())
                                        {
                                            Telemetry.A14_LeaderboardEventAction(theEvent, "Event Fail");
                                        }
                                    }
                                    break;
                                case EventDefinition.Classification.Ranking:
                                    {
                                        // A Ranking end is reported here only when a reward has
                                        // been recorded and either the local rank number exceeds
                                        // the promotion rank or a promotion has been confirmed.
                                        if (!string.IsNullOrEmpty(theEvent.LatestReward))
                                        {
                                            int rank;
                                            int playersInRank;
                                            theEvent.LocalPlayerRanking(out rank, out playersInRank);

                                            if (rank > theEvent.GetPromotionRank() || theEvent.PromotionConfirmed)
                                            {
                                                Telemetry.A15_RankingEventAction(theEvent, "Event End");
                                            }
                                        }
                                    }
                                    break;
                                case EventDefinition.Classification.Global:
                                    {
                                        if (theEvent.PercentageComplete() >= 100.0f)
                                            Telemetry.A16_GlobalEventAction(theEvent, "Event Complete");
                                        else
                                            Telemetry.A16_GlobalEventAction(theEvent, "Event Fail");
                                    }
                                    break;
                                case EventDefinition.Classification.Daily:
                                    {
                                        if (theEvent.PercentageComplete() >= 100.0f)
                                            Telemetry.A17_DailyEventAction(theEvent, "Event Complete");
                                        else
                                            Telemetry.A17_DailyEventAction(theEvent, "Event Fail");
                                    }
                                    break;
                            }
                        }
                        else if (theEvent.HasFinished() && theEvent.EventClassification != EventDefinition.Classification.Daily)
                        {
                            // A finished but still-open non-Daily event is fetched again after a
                            // random 64 to 128 seconds, with a keep-alive first.
                            float checkAgainTime = 64.0f + UnityEngine.Random.Range(0.0f, 64.0f);
                            MonoSingleton<EventsController>.Instance.DelayedRefreshEventData(theEvent.EventId, checkAgainTime, true);
                        }
                    }
                }
            }
        }

        // The rank icons of the ranking events follow the player's league rank.
        private void Event_EventPlayerRankChanged()
        {
            foreach (Event theEvent in m_events)
            {
                // Reloads both the banner sprite and, for Ranking events, the rank icon. Events
                // that recorded a start rank keep it, and the others take the new player rank.
                LoadEventBannerImage(theEvent);
            }
        }

        private void Event_OnInboxMessagesHasNewMessage()
        {
            // Scans on from the list position given by the last fetched message id. The
            // processed-id check stops repeats.
            ProcessServerDispatchMessages((int)ServerDispatchMessages.LastFetchedMessageId);
        }

        private void Event_OnInboxMessagesFetched()
        {
            // After a full fetch the whole message list is scanned again, and messages already
            // processed are skipped by id.
            ProcessServerDispatchMessages(0);
        }

        private void ProcessServerDispatchMessages(int startIndex)
        {
            // Does nothing until a message list exists.
            if (ServerDispatchMessages.Messages == null)
            {
                return;
            }

            for (int i = startIndex; i < ServerDispatchMessages.Messages.Count; ++i)
            {
                ServerDispatchMessages.MessageEntry message = ServerDispatchMessages.Messages[i];

                if (m_processedMessages.Contains(message.MessageID))
                {
                    continue;
                }

                bool processedMessage = false;

                // Promotion messages
                if (message.MessageType == 2)
                {
                    // A promotion message applies only when its event is in the list. Otherwise
                    // the message stays unprocessed and is tried again on a later scan.
                    int eventId = message.EventId;
                    Event theEvent = FindEvent(eventId);
                    if (theEvent != null)
                    {
                        theEvent.SetPromotionConfirmed();
                        // The promotion reaches the player as an inbox item with the league rank reached.
                        using (PlayerStateWriter writer = new PlayerStateWriter("League promotion"))
                        {
                            // The inbox item takes the promotion title and localised body, and its
                            // NewRank is set to the player's current rank from the server.
                            MonoSingleton<Inventory.InboxManager>.Instance.AddItem(LanguageStringIdentifier.EVENT_RANK_PROMOTED, HLLanguage.Strings.GetString(LanguageStringIdentifier.EVENT_RANK_PROMOTED_BODY), null, 0, writer).NewRank = MonoSingleton<ServerDispatchEvents>.Instance.PlayerRank;
                        }

                        // Reports a Ranking end only when the event is already closed and has a
                        // recorded reward.
                        if (!theEvent.IsOpen && !string.IsNullOrEmpty(theEvent.LatestReward))
                        {
                            Telemetry.A15_RankingEventAction(theEvent, "Event End");
                        }
                        processedMessage = true;
                    }
                } // Reward messages
                else if (message.MessageType == 3)
                {
                    int eventId = message.EventId;
                    Event theEvent = FindEvent(eventId);
                    if (theEvent != null)
                    {
                        // The reward product is recorded for every classification. Ranking events
                        // send no telemetry for this message type.
                        theEvent.SetLatestReward(message.GiftProductId);
                        switch (theEvent.EventClassification)
                        {
                            case EventDefinition.Classification.Progress:
                                {
                                    if (theEvent.IsOpen)
                                    {
                                        Telemetry.A13_ProgressEventAction(theEvent, "Event Reward");
                                    }
                                }
                                break;
                            case EventDefinition.Classification.Global:
                                {
                                    Telemetry.A16_GlobalEventAction(theEvent, "Event Reward");
                                }
                                break;
                            case EventDefinition.Classification.Daily:
                                {
                                    Telemetry.A17_DailyEventAction(theEvent, "Event Reward");
                                }
                                break;
                        }
                        processedMessage = true;
                    }
                }// CompleteReward messages
                else if (message.MessageType == 4)
                {
                    int eventId = message.EventId;
                    Event theEvent = FindEvent(eventId);
                    if (theEvent != null)
                    {
                        // Records the reward. Progress reports a leaderboard completion, Ranking
                        // reports an end under the same rank test as in the close path but only
                        // once the event is closed, Global reports a reward and Daily reports
                        // nothing.
                        theEvent.SetLatestReward(message.GiftProductId);
                        switch (theEvent.EventClassification)
                        {
                            case EventDefinition.Classification.Progress:
                                {
                                    Telemetry.A14_LeaderboardEventAction(theEvent, "Event Complete");
                                }
                                break;
                            case EventDefinition.Classification.Ranking:
                                {
                                    if (!theEvent.IsOpen)
                                    {
                                        int rank;
                                        int playersInRank;
                                        theEvent.LocalPlayerRanking(out rank, out playersInRank);

                                        if (rank > theEvent.GetPromotionRank() || theEvent.PromotionConfirmed)
                                        {
                                            Telemetry.A15_RankingEventAction(theEvent, "Event End");
                                        }
                                    }
                                }
                                break;
                            case EventDefinition.Classification.Global:
                                {
                                    Telemetry.A16_GlobalEventAction(theEvent, "Event Reward");
                                }
                                break;
                        }
                        processedMessage = true;
                    }
                }


                // Only messages tied to a known event are marked, so messages for events not yet
                // loaded are retried on later scans.
                if (processedMessage)
                {
                    m_processedMessages.Add(message.MessageID);
                }
            }
        }

        /// <summary>
        /// Saves only events that have not expired or that the player has entered, followed by
        /// every processed message id.
        /// </summary>
        private void Event_OnPropertyStoreSave(HLPropertyList propertyList)
        {
            int numEvents = 0;
            List<int> eventIndexMap = new List<int>();

            for (int i = 0; i < m_events.Count; i++)
            {
                if (!m_events[i].HasExpired() || MonoSingleton<EventsController>.Instance.HasEnteredEvent(m_events[i].EventId))
                {
                    numEvents++;
                    eventIndexMap.Add(i);
                }
            }

            propertyList.AddProperty(SaveProperty_NumEvents, numEvents);

            for (int i = 0; i < numEvents; i++)
            {
                Event theEvent = m_events[eventIndexMap[i]];
                // Tags are numbered by their position among the saved events, so the save stays
                // dense. For example, keeping list entries 0 and 2 writes "Event_0" and "Event_1".
                string saveTag = "Event_" + i.ToString();
                theEvent.OnPropertyStoreSave(propertyList, saveTag);
            }

            propertyList.AddProperty(SaveProperty_NumProcessedMessages, m_processedMessages.Count);

            for (int i = 0; i < m_processedMessages.Count; i++)
            {
                propertyList.AddProperty(SaveProperty_EventMessage + i.ToString(), m_processedMessages[i]);
            }
        }

        /// <summary>
        /// Loaded events are added to the list, and processed message ids replace the current set.
        /// Notifications are rebuilt if saved events were present, a data refresh is always
        /// requested, and the list is re-sorted.
        /// </summary>
        private void Event_OnPropertyStoreLoad(HLPropertyList propertyList)
        {
            if (propertyList.PropertyValid(SaveProperty_NumEvents))
            {
                int numEvents = propertyList.AsInt(SaveProperty_NumEvents);
                m_refreshNotifications = true;

                for (int i = 0; i < numEvents; i++)
                {
                    string saveTag = "Event_" + i.ToString();
                    Event theEvent = Event.OnPropertyStoreLoad(propertyList, saveTag);
                    // The banner is loaded before the duplicate check. When an event with the same
                    // id is already in the list, the loaded copy is dropped and the existing
                    // object is kept.
                    LoadEventBannerImage(theEvent);

                    if (FindEvent(theEvent.EventId) == null)
                    {
                        m_events.Add(theEvent);
                    }
                }
            }

            if (propertyList.PropertyValid(SaveProperty_NumProcessedMessages))
            {
                int numProcessedMessages = propertyList.AsInt(SaveProperty_NumProcessedMessages);
                m_processedMessages.Clear();

                for (int i = 0; i < numProcessedMessages; ++i)
                {
                    string tag = SaveProperty_EventMessage + i.ToString();

                    // Missing message entries are skipped, so the loaded count can be lower than
                    // the stored count.
                    if (propertyList.PropertyValid(tag))
                    {
                        long messageId = propertyList.AsLong(tag);
                        m_processedMessages.Add(messageId);
                    }
                }
            }

            m_refreshEvents = true;
            SortEvents();
        }

        private void RefreshEventBanners()
        {
            // quick hack to refresh the event banners on a EventPage.
            if (MenuSystem.Instance.CurrentPage != null &&
                MenuSystem.Instance.CurrentPage.GetType() == typeof(EventsMenu))
            {
                EventsMenu eventMenu = (EventsMenu)MenuSystem.Instance.CurrentPage;
                eventMenu.Refresh();
            }
        }

        private Event FindEvent(EventDefinition definition)
        {
            return FindEvent(definition.EventId);
        }

        /// <summary>
        /// Linear search that returns the first event with the id, or null.
        /// </summary>
        private Event FindEvent(int eventId)
        {
            for (int i = 0; i < m_events.Count; ++i)
            {
                if (m_events[i].EventId == eventId)
                {
                    return m_events[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Fiuns a visible event in the event case.  Event will be visible in the
        /// Event case if it is active (and NOT expired) OR if it is prior to an event 
        /// that is visible.
        /// </summary>
        /// <param name="eventClassification}">classification of the Event required</param>
        /// <returns>An Event that is visible.</returns>
        private Event FindVisibleEventbyType(EventDefinition.Classification eventClassification, float minDuration = 0.0f, float maxDuration = 0.0f, float showExpireTime = 0.0f)
        {
            // Returns, for one classification, the last started and unexpired event in list order.
            // Failing that, it returns the first event that is either expired but still inside its
            // show window, or not started yet, whichever comes first in the list.
            Event matchingEvent = null;

            for (int i = 0; i < m_events.Count; ++i)
            {
                Event theEvent = m_events[i];

                // Duration filter: a positive maxDuration admits durations below it, a positive
                // minDuration admits durations at or above it, and when both are 0 every duration
                // passes.
                if (theEvent.EventClassification == eventClassification)
                {
                    // First check any duration restrictions
                    if (((float)theEvent.Duration.TotalHours < maxDuration && maxDuration > 0.0f) || ((float)theEvent.Duration.TotalHours >= minDuration && minDuration > 0.0f) || (maxDuration == 0.0f && minDuration == 0.0f))
                    {
                        // A started, unexpired event overwrites any earlier pick, so the last such
                        // event in sorted order is returned.
                        if (theEvent.HasStarted())
                        {
                            // If this event has started, so it's visible
                            if (!theEvent.HasExpired())
                            {
                                // If it hasn't expired, it's the one we want
                                matchingEvent = theEvent;
                            }
                            else
                            {
                                // This Event has expired, but see if it's still visible.
                                if (showExpireTime > -theEvent.TimeRemaining.TotalHours)
                                {
                                    // An expired event is picked only when nothing was picked
                                    // before it, and only while it has been over for less than
                                    // showExpireTime hours. With the default of 0 it is never
                                    // picked. With 1/6 hour, an event that ended 5 minutes ago
                                    // gives 0.083 < 0.167 and is picked.
                                    if (matchingEvent == null)
                                    {
                                        matchingEvent = theEvent;
                                    }
                                }
                            }
                        }
                        else if (matchingEvent == null)
                        {
                            // 'Next Active'
                            matchingEvent = theEvent;
                        }
                    }
                }
            }

            return matchingEvent;
        }

        /// <summary>
        /// Sets the banner sprite whose name equals BannerImageName, if one exists. For Ranking
        /// events it also sets the rank icon from m_rankDisplayData.
        /// </summary>
        private void LoadEventBannerImage(Event theEvent)
        {
            string bannerImageName = theEvent.BannerImageName;
            if ((m_bannerSprites != null) && !string.IsNullOrEmpty(bannerImageName))
            {
                for(int i = 0; i < m_bannerSprites.Length; i++)
                {
                    if(bannerImageName.CompareTo(m_bannerSprites[i].name) == 0)
                    {
                        theEvent.SetBannerImage(m_bannerSprites[i]);
                        break;
                    }
                }
            }

            if (theEvent.EventClassification == EventDefinition.Classification.Ranking)
            {
                // A negative start rank falls back to the player's current rank from the server.
                // If that is also negative, no rank icon is set.
                int rank = theEvent.RankAtStart;
                if (rank < 0)
                {
                    rank = MonoSingleton<ServerDispatchEvents>.Instance.PlayerRank;
                }

                if (rank >= 0)
                {
                    // Ranks past the table use the last icon. For example, rank 25 shows icon 20.
                    if (rank >= MaxRankIcons)
                    {
                        rank = MaxRankIcons - 1;
                    }
                    theEvent.SetRankImage(m_rankDisplayData[rank].m_sprite);
                }
            }
        }

        /// <summary>
        /// Clamps the rank to the last entry and formats the localised league name followed by that
        /// entry's level.
        /// </summary>
        public string GetEventRankString(int rank)
        {
            if (rank >= MaxRankIcons)
            {
                rank = MaxRankIcons - 1;
            }

            string LeagueName = HLLanguage.Strings.GetString(m_rankDisplayData[rank].m_stringId);
            return string.Format("{0} {1}", LeagueName, m_rankDisplayData[rank].m_level);
        }
    }
}
