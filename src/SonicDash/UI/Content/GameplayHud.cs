/*
 * Drives the in-run heads-up display. Its properties are getters that pull live score, ring,
 * multiplier, event and doubler values from game singletons, and their setters discard writes.
 * Messages registered in Show, and StartRunning registered in Start, reach the matching Event_
 * handlers, which reset per-run state or fire the serialized UnityEvents that drive the HUD's
 * visuals. Update writes the distance label and DashFill every frame, and Show uses the last
 * DashFill to restore the filled dash look. HideComplete drops most subscriptions and parks an
 * open friend-score page so the next Show reopens it.
 */
using UnityEngine;
using System.Text;
using UnityEngine.Events;
using SonicDash.Sprites;
using SonicDash.SpriteBehaviour;
using Sprite = UnityEngine.Sprite;

namespace SonicDash.UI.Content
{
    public class GameplayHud : OverlayPage
    {
        #region Variables

        private float m_runningTime = 0f;
        private bool m_running = false;
        /// <summary>
        /// Set the first time CurrentScore is read above the previous best in a run, so the
        /// highscore event fires at most once per run; Event_StartRunning clears it.
        /// </summary>
        private bool m_highScoreReached = false;

        /// <summary>
        /// Filled by the first read of UpdatedGlobalMultiplier that finds an equipped
        /// global-multiplier sprite; the Sprite* properties read it and treat null as no sprite. It
        /// is cleared at each run start so the lookup is redone.
        /// </summary>
        private SpriteInstance m_spriteInstance = null;
        private GlobalMultiplierBehaviour m_globalMultiplierBehaviour = null;

        [SerializeField]
        private DistanceRunLabel m_distanceLabel = null;

        [SerializeField]
        protected UnityEvent m_onDashFilled = new UnityEvent();

        [SerializeField]
        protected UnityEvent m_onDashRestoreFilledState = new UnityEvent();

        [SerializeField]
        protected UnityEvent m_onDashActivated = new UnityEvent();

        [SerializeField]
        protected UnityEvent m_onDashEnded = new UnityEvent();

        [SerializeField]
        protected UnityEvent m_onMissionCompleted = new UnityEvent();

        [SerializeField]
        protected UnityEvent m_onEventCompleted = new UnityEvent();

        [SerializeField]
        protected UnityEvent m_onHighscoreReached = new UnityEvent();

        [SerializeField]
        protected UnityEvent m_onHideHighScoreBadge = new UnityEvent();

        [SerializeField]
        protected UnityEvent m_onDoubleScoreModeStart = new UnityEvent();

        [SerializeField]
        protected UnityEvent m_onDoubleScoreModeEnd = new UnityEvent();

        private StringBuilder m_stringBuilder = new StringBuilder();

        /// <summary>
        /// Last values used to build the cached strings below; a string is rebuilt only when the
        /// live multiplier differs, so an unchanged multiplier builds no new string on each read.
        /// </summary>
        private float m_baseMultiplier = 1f;
        private float m_updatedMultiplier = 1f;

        private string m_baseMultiplierString = "x1";
        private string m_updatedMultiplierString = "x1";

        /// <summary>
        /// Set when HideComplete closes an open friend-score page; Show reopens the page while this
        /// is set, and Event_EndRunning clears it so a finished run does not reopen it.
        /// </summary>
        private bool m_friendScorePendingToOpen = false;

        #endregion

        #region Properties

        [DefaultPropertyValue("SectionName\nSegmentName")]
        public string Section { get; set; }

        [DefaultPropertyValue("Speed: 12.345")]
        public string Speed { get; set; }

        [DefaultPropertyValue("Time: 678.9")]
        public string RunningTime { get; set; }

        [DefaultPropertyValue("DifficultyTime: 456.7")]
        public string DifficultyTime { get; set; }

        [DefaultPropertyValue("DifficultyTime AtGenerationPoint: 488.8")]
        public string DifficultyTimeAtGenerationPoint { get; set; }

        [DefaultPropertyValue("Difficulty: -1")]
        public string Difficulty { get; set; }

        [DefaultPropertyValue("Difficulty AtGenerationPoint: -1")]
        public string DifficultyAtGenerationPoint { get; set; }

        [DefaultPropertyValue("Hopping")]
        public string PlayerState { get; set; }

        [DefaultPropertyValue("MissionCompleted")]
        public string MissionText { get; set; }

        [DefaultPropertyValue("Stage X Completed")]
        public string EventHeaderText { get; set; }

        [DefaultPropertyValue("Done X Things")]
        public string EventText { get; set; }

        [DefaultPropertyValue(0.8f)]
        public float DashFill { get; set; }

        [DefaultPropertyValue(9001)]
        public long CurrentScore
        {
            // Reading the score also checks for a new best. Example: previous best 100 and score
            // 101 set the flag and fire m_onHighscoreReached once; with a previous best of 0 the
            // flag is set but no event fires, so a player with no best yet sees no badge.
            get
            {
                long currentScore = MonoSingleton<Gameplay.Scoring>.Instance.GetTotalScore();

                if (!m_highScoreReached && currentScore > MonoSingleton<Gameplay.Scoring>.Instance.PreviousBestScore)
                {
                    if(MonoSingleton<Gameplay.Scoring>.Instance.PreviousBestScore > 0)
                        m_onHighscoreReached.Invoke();

                    m_highScoreReached = true;
                }

                return currentScore;
            }

            set{}
        }

        [DefaultPropertyValue(false)]
        public bool ProgressEventIsActive
        {
            get
            {
                // True only when an event is enrolled, a last active event exists and that event
                // has at least one progress reward.
                if(MonoSingleton<Events.EventsController>.Instance != null && MonoSingleton<Events.EventsController>.Instance.HasEnrolledEvent())
                {
                    Events.Event evt = MonoSingleton<Events.EventsController>.Instance.LastActiveEvent;

                    if(evt != null) {
                        return evt.GetNumProgressRewards() > 0;
                    }
                }

                return false;
            }

            set {}
        }

        [DefaultPropertyValue("No Active Event")]
        public string CurrentEvent
        {
            get{ return MonoSingleton<Events.EventsController>.Instance.GetEnrolledEventTitle(); }
            set{}
        }

        [DefaultPropertyValue(999)]
        public int CurrentEventScore
        {
            get{
                var evt = MonoSingleton<Events.EventsController>.Instance.LastActiveEvent;

                if( evt != null )
                    return evt.Progress;

                return 0;
            }
            set{}
        }

        [DefaultPropertyValue(false)]
        public bool EventUsingSprite
        {
            get{
                var evt = MonoSingleton<Events.EventsController>.Instance.LastActiveEvent;

                if(evt != null)
                {
                    // True only when the event definition has a special boss and a sprite with a
                    // BossDamageMultiplier behaviour is equipped; the returned sprite instance is
                    // not used.
                    if( evt.Def.SpecialBoss != null )
                    {
                        Sprites.SpriteInstance inst;
                        
                        var eventsSprite = MonoSingleton<Inventory.SpriteInventory>.Instance.GetEquippedBehaviour<BossDamageMultiplier>( out inst );
                        
                        return eventsSprite != null;
                    }
                }

                return false;
            }

            set{}
        }

        [DefaultPropertyValue(false)]
        public bool EventScoreOverThousand
        {
            get
            {
                var evt = MonoSingleton<Events.EventsController>.Instance.LastActiveEvent;

                if(evt != null)
                {
                    // The threshold is inclusive, so a local score of exactly 1000 returns true.
                    return evt.GetLocalPlayerScore() >= 1000;
                }

                return false;
            }

            set{}
        }

        [DefaultPropertyValue(61765)]
        public int CurrentRings
        {
            get
            {
                return MonoSingleton<Gameplay.Scoring>.Instance.CurrentHeldRings;
            }
            set{}
        }

        [DefaultPropertyValue(123)]
        public int CurrentRedStarRings
        {
            get{
                // Shows banked rings plus the smaller of two counts: rings collected since the
                // last bank and rings the player state still holds. Example: 7 collected this run,
                // 3 banked and 2 held give min(4, 2) + 3 = 5.
                int currentSection = (int)MonoSingleton<PlayerStats>.Instance.GetStat(PlayerStats.Stat.RSRCollected_Run);
                int bankedSection = (int)MonoSingleton<PlayerStats>.Instance.GetStat(PlayerStats.Stat.RSRCollected_BetweenRevives);
                int unbankedTotal = SonicDash.PlayerState.Instance.RedStarRings;

                return System.Math.Min(currentSection - bankedSection, unbankedTotal) + bankedSection;
            }
            set{}
        }

        [DefaultPropertyValue("x11")]
        public string BaseGlobalMultiplier
        {
            get{
                float newMultiplier = SonicDash.PlayerState.Instance.GlobalMultiplier;

                // Exact float comparison only decides whether to rebuild the cached string; for
                // example, a multiplier of 2.5 yields "x2.5".
                if(newMultiplier != m_baseMultiplier)
                {
                    m_baseMultiplier = newMultiplier;
                    m_baseMultiplierString = string.Format("x{0}", newMultiplier.ToString());
                }

                return m_baseMultiplierString;
            }
            set{}
        }

        [DefaultPropertyValue("x99")]
        public string UpdatedGlobalMultiplier
        {
            get
            {
                float newMultiplier = SonicDash.PlayerState.Instance.GlobalMultiplier;

                // The inventory lookup runs only while both cache fields are null. When no such
                // sprite is equipped they stay null, and the lookup repeats on every read.
                if (m_spriteInstance == null && m_globalMultiplierBehaviour == null)
                    m_globalMultiplierBehaviour = MonoSingleton<Inventory.SpriteInventory>.Instance.GetEquippedBehaviour<GlobalMultiplierBehaviour>(out m_spriteInstance);

                float extras = 0f;

                if (m_globalMultiplierBehaviour != null)
                {
                    extras = m_globalMultiplierBehaviour.GetExtraMultiplier(m_spriteInstance, false);
                    newMultiplier += extras;
                }

                // The total is base plus sprite extra plus this run's turbo boost, then doubled in
                // score-doubler mode. Example: base 3, extra 0.5 and turbo 1 give 4.5, shown as x9
                // while doubling.
                newMultiplier += MonoSingleton<Gameplay.Scoring>.Instance.TurboBoostScoreForThisRunOnly;

                if (MonoSingleton<Player.Team>.Instance.CurrentCharacter.IsInScoreDoublerMode())
                    newMultiplier *= 2f;

                if(newMultiplier != m_updatedMultiplier)
                {
                    m_updatedMultiplier = newMultiplier;
                    m_updatedMultiplierString = string.Format("x{0}", newMultiplier.ToString());
                }

                return m_updatedMultiplierString;
            }
            set{}
        }


        [DefaultPropertyValue("0.5")]
        public float ScoreDoublerModeRemaining
        {
            get { return MonoSingleton<Player.Team>.Instance.CurrentCharacter.ScoreDoublerModeRemaining; }
            set { }
        }

        public bool IsMultiplierSpriteUsed
        {
            // These sprite properties depend on a read of UpdatedGlobalMultiplier having filled
            // m_spriteInstance. Until then they report no sprite, a null image, black and 0.
            get { return !(m_spriteInstance == null); }
            set { }
        }

        public Sprite SpriteMultiplierImage
        {
            get { return m_spriteInstance  == null ? null : m_spriteInstance.DisplayImage; }
            set { }
        }

        public Color SpriteMultiplierColor
        {
            get { return m_spriteInstance == null ? Color.black : m_spriteInstance.Parent.PrimaryColour; }
            set { }
        }

        public float SpriteMultiplierValue
        {
            // Casts the sprite's behaviour to GlobalMultiplierBehaviour, relying on the cached
            // instance having been found through that behaviour type.
            get { return m_spriteInstance == null ? 0f : ((GlobalMultiplierBehaviour)m_spriteInstance.Behaviour).GetExtraMultiplier(m_spriteInstance, false); }
            set { }
        }

        public string SpriteMultiplierValueAsPercentageString
        {
            // Converts the fraction to a percentage, so 0.25 becomes "+25%".
            get { return string.Format("+{0}%", SpriteMultiplierValue * 100f); }
            set { }
        }

        #endregion

        #region Methods

        public override void Show(object parameters)
        {
            base.Show(parameters);

            // Each name registered here has a matching Event_ handler in this class. HideComplete
            // removes these subscriptions so a hidden HUD stops reacting to them.
            HLEventDispatch.RegisterInterest("StartRunning", this);
            HLEventDispatch.RegisterInterest("EndRunning", this);
            HLEventDispatch.RegisterInterest("OnDashFilled", this);
            HLEventDispatch.RegisterInterest("OnDashActivated", this);
            HLEventDispatch.RegisterInterest("OnDashEnded", this);
            HLEventDispatch.RegisterInterest("ShowMissionCompleted", this);
            HLEventDispatch.RegisterInterest("ShowEventCompleted", this);
            HLEventDispatch.RegisterInterest("DoubleScoreModeStarted", this);
            HLEventDispatch.RegisterInterest("DoubleScoreModeEnded", this);

            // DashFill holds the charge progress from the last Update. A HUD reshown with a full
            // charge restores the filled dash visuals instead of waiting for another OnDashFilled.
            if(DashFill == 1f)
            {
                m_onDashRestoreFilledState.Invoke();
            }

            // Reopens the friend-score page that HideComplete closed when this HUD was hidden
            // mid-run.
            if (m_friendScorePendingToOpen)
            {
                OverlaySystem.Instance.ShowPage(OverlayPageIdentifier.ingame_friend_score);
            }
        }

        //------------------------------------
        protected override void Start()
        {
            base.Start();
            // Publishes this instance to the debug status bar through a static field.
            DebugStatusBar.s_gameplayHUD = this;
            // Subscribed here as well as in Show, so the per-run reset in Event_StartRunning still
            // happens while the HUD is hidden; only OnDestroy removes this subscription.
            HLEventDispatch.RegisterInterest("StartRunning", this);
        }
        //-----------------------------------
        protected void Update()
        {
            // Skips the frame until a team and a current character exist, leaving the label and
            // DashFill unchanged.
            if (MonoSingleton<Player.Team>.Instance == null || MonoSingleton<Player.Team>.Instance.CurrentCharacter == null)
                return;

            int distanceRun = (int)MonoSingleton<PlayerStats>.Instance.GetStat(PlayerStats.Stat.DistanceRun_Run);

            // Integer division drops the remainder, so 12345 m shows as "12km" while 9999 m stays
            // "9999m".
            if (distanceRun >= 10000)
            {
                m_distanceLabel.Distance = (distanceRun / 1000).ToString() + "km";
            }
            else
            {
                m_distanceLabel.Distance = distanceRun.ToString() + "m";
            }

            DashFill = MonoSingleton<Gameplay.Dashing>.Instance.GetChargeProgress();
        }
        //------------------------------------
        protected override void HideComplete()
        {
            base.HideComplete();

            HLEventDispatch.UnregisterInterest("EndRunning", this);
            HLEventDispatch.UnregisterInterest("OnDashFilled", this); 
            HLEventDispatch.UnregisterInterest("OnDashActivated", this);
            HLEventDispatch.UnregisterInterest("OnDashEnded", this);
            HLEventDispatch.UnregisterInterest("OnRevive", this);
            HLEventDispatch.UnregisterInterest("ShowMissionCompleted", this);
            HLEventDispatch.UnregisterInterest("ShowEventCompleted", this);
            HLEventDispatch.UnregisterInterest("DoubleScoreModeStarted", this);
            HLEventDispatch.UnregisterInterest("DoubleScoreModeEnded", this);

            // A friend-score page that is open when the HUD hides is closed along with it and
            // flagged so Show brings it back.
            if (OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.ingame_friend_score))
            {
                OverlaySystem.Instance.HidePage(OverlayPageIdentifier.ingame_friend_score);
                m_friendScorePendingToOpen = true;
            }
        }
        //-----------------------------------
        protected override void OnDestroy()
        {
            base.OnDestroy();

            HLEventDispatch.UnregisterInterest("StartRunning", this);
        }
        //-----------------------------------
        #endregion

        #region Event Handlers
        //------------------------------------
        //called to initialise on run
        private void Event_StartRunning()
        {
            // Resets per-run state. Clearing the sprite cache makes UpdatedGlobalMultiplier look
            // up the equipped multiplier sprite again for the new run.
            m_highScoreReached = false;
            m_running = true;
            m_runningTime = 0f;

            m_spriteInstance = null;
            m_globalMultiplierBehaviour = null;

            // Fires the dash-ended event so the dash visuals start each run in the uncharged
            // state.
            m_onDashEnded.Invoke();
        }
        //------------------------------------
        //----------------------------------------
        //called when dead
        private void Event_EndRunning(PlayerStateWriter writer, string reason)
        {
            m_onDashEnded.Invoke();

            // Hides the badge only when the highscore flag was set during this run.
            if (m_highScoreReached)
            {
                m_onHideHighScoreBadge.Invoke();
            }

            m_running = false;
            // Closes the in-run overlay pages that may still be up when the run ends.
            OverlaySystem.Instance.HidePage(OverlayPageIdentifier.ingame_dashchargedprompt);
            OverlaySystem.Instance.HidePage(OverlayPageIdentifier.ingame_freerevive);
            OverlaySystem.Instance.HidePage(OverlayPageIdentifier.ingame_combo_protected);
            OverlaySystem.Instance.HidePage(OverlayPageIdentifier.ingame_mission);
            OverlaySystem.Instance.HidePage(OverlayPageIdentifier.ingame_event);
            OverlaySystem.Instance.HidePage(OverlayPageIdentifier.ingame_countdown);
            OverlaySystem.Instance.HidePage(OverlayPageIdentifier.sprite_ingame_feedback);
            OverlaySystem.Instance.HidePage(OverlayPageIdentifier.combo);
            OverlaySystem.Instance.HidePage(OverlayPageIdentifier.ingame_ringsbanked);

            m_friendScorePendingToOpen = false;
        }
        //-----------------------------------
        private void Event_OnDashFilled()
        {
            m_onDashFilled.Invoke();
        }
        //------------------------------------
        private void Event_OnDashActivated()
        {
            m_onDashActivated.Invoke();
        }
        //------------------------------------
        private void Event_OnDashEnded()
        {
            m_onDashEnded.Invoke();
        }
        //------------------------------------
        private void Event_ShowMissionCompleted(Missions.Mission mission)
        {
            // Stores the text before firing the event, so anything bound to MissionText already
            // shows the new mission when the completion visuals start.
            this.MissionText = mission.Description;
            m_onMissionCompleted.Invoke();
        }
        //------------------------------------
        private void Event_ShowEventCompleted(string headerText, string displayText)
        {
            // Both texts are set before the event fires so bound labels show them at once.
            EventHeaderText = headerText;
            EventText = displayText;
            m_onEventCompleted.Invoke();
        }
        //------------------------------------
        private void Event_DoubleScoreModeStarted()
        {
            m_onDoubleScoreModeStart.Invoke();
        }
        //------------------------------------
        private void Event_DoubleScoreModeEnded()
        {
            m_onDoubleScoreModeEnd.Invoke();
        }
        #endregion
    }
}
