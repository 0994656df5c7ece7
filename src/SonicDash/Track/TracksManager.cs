/*
 * Builds and maintains the runner's track while a run is active. Each frame Update reads the
 * current character's track, segment, piece and lane, advances speed progress, raises tunnel enter
 * and exit events, despawns passed segments, and runs the junction and ground-rail timers that
 * only set flags. A long-lived SpawnTrack coroutine reads those flags in CreateNextSegment to pick
 * the next template section for the main track, tops the main track up to its visible count, and
 * feeds rails and enerbeam side tracks once a spring or powerup has started them. It also handles
 * forks that lead into tunnels and places scenic pieces behind main segments. Generation can be
 * paused through m_loading, for zone changes, or ended through m_spawning, for run resets, and the
 * whole world is shifted back to the origin with a matrix broadcast in the "ResetToOrigin" event.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using SonicDash.Templates;
using SonicDash.Utils;
using SonicDash.Gameplay;
using SonicDash.Player;
using SonicDash.Objects;
using SonicDash.Boss;
using SonicDash.FTUE;


namespace SonicDash.Track
{
    /// <summary>
    /// One scene instance is expected. Awake overwrites the static Instance, and ResetTrack reaches
    /// the main generator through Instance rather than through this object.
    /// </summary>
    public class TracksManager : MonoBehaviour
    {
        /// <summary>
        /// Sentinel for the rail and enerbeam start and end segment numbers, meaning no side track
        /// is active. Checks compare against it with both "!=" and "&gt;", so real segment numbers
        /// must be zero or above.
        /// </summary>
        public const int NoSegment = -1;

        /// <summary>
        /// Indexed by (int)Track.Type. Its length is the number of enum members, so every track
        /// type has a slot. m_numSegmentsVisible, m_trackGenerators and m_areTracksOrdered use the
        /// same indexing.
        /// </summary>
        [SerializeField]
        Track[] m_tracks = new Track[Enum.GetNames(typeof(Track.Type)).Length];
        [SerializeField]
        List<ScenicSegment> m_scenicTrack = new List<ScenicSegment>();
        /// <summary>
        /// Per-track count of segments to keep ahead. SpawnTrack generates main segments while
        /// count &lt;= this value, but generates rails and enerbeam segments only while count &lt;
        /// this value. BuildScenic also uses the main entry as its coverage target.
        /// </summary>
        [SerializeField]
        int[] m_numSegmentsVisible = new int[Enum.GetNames(typeof(Track.Type)).Length];
        /// <summary>
        /// Passed to RemoveTunnelSegmentsUntil when the tunnel exit is generated, to limit how many
        /// main segments stay ahead of the player inside the tunnel.
        /// </summary>
        [SerializeField]
        int m_numSegmentsVisibleInTunnel = 4;

        /// <summary>
        /// Vertical offset added to the enerbeam powerup's position when the enerbeam track root is
        /// placed in SpawnEnerbeamTrack.
        /// </summary>
        [SerializeField]
        float m_enerbeamHeightAboveGround = 30.0f;
        /// <summary>
        /// Distances along z, before and after the end of a fully generated enerbeam, within which
        /// placeables are banished from the main track so the landing is clear.
        /// </summary>
        [SerializeField]
        float m_enerbeamSafeLandingBefore = 15.0f;
        [SerializeField]
        float m_enerbeamSafeLandingAfter = 45.0f;
        /// <summary>
        /// Same landing distances as the enerbeam ones, used around the z of the last rails
        /// segment's out control point.
        /// </summary>
        [SerializeField]
        float m_railsSafeLandingBefore = 15.0f;
        [SerializeField]
        float m_railsSafeLandingAfter = 45.0f;

        /// <summary>
        /// When set, reaching MaxDifficultyLevel starts a countdown of
        /// m_timeAfterMaxDifficultyBeforeReset seconds. When it runs out, speed progress resets to
        /// the start.
        /// </summary>
        public bool m_debugAutoRunResetDiffAndAutoSelectChar = false;
        /// <summary>
        /// Each junction delay is drawn from this range by CalculateTimeNextJunction and added to
        /// the running timer. For example, with timer 12 and range 0..10, the next junction is due
        /// between 12 and 22 seconds.
        /// </summary>
        [SerializeField]
        float m_minTimeBeforeJuntcions = 0.0f;
        [SerializeField]
        float m_maxTimeBeforeJuntcions = 10.0f;
        /// <summary>
        /// Number of non-split junctions allowed before the next junction must be a ForkSplit
        /// section. With 0 the check 0 &gt;= 0 passes at once, so every junction requested for a
        /// team is forced.
        /// </summary>
        [SerializeField]
        int m_maxJunctionsBeforeForceChangeZone = 0;
        /// <summary>
        /// Range used by CalculateTimeNextGroundRails, with the same add-to-timer scheme as the
        /// junction delays.
        /// </summary>
        [SerializeField]
        float m_minTimeBeforeGroundRails = 0.0f;
        [SerializeField]
        float m_maxTimeBeforeGroundRails = 10.0f;
        /// <summary>
        /// Generated right after a fork when the character takes a tunnel lane. TryBuildScenic
        /// never places scenery for segments of this section.
        /// </summary>
        [SerializeField]
        TemplateSection m_tunnelSection = null;
        /// <summary>
        /// First section of every spawned track, unless GeneratingFromEditor is set. One main
        /// segment is created per template segment in it.
        /// </summary>
        [SerializeField]
        TemplateSection m_startSection = null;
        /// <summary>
        /// Tutorial sections chosen in SpawnTrack, GenerateTunnelExit and
        /// PrepareGenerationForJunction, depending on FTUEManager flags and the team lineup.
        /// </summary>
        [SerializeField]
        TemplateSection m_FTUESection = null;
        [SerializeField]
        TemplateSection m_junctionFTUESection = null;
        [SerializeField]
        TemplateSection m_KnucklesTutorial = null;
        [SerializeField]
        TemplateSection m_shadowTutorial = null;
        [SerializeField]
        TemplateSection m_bossTutorial = null;

        /// <summary>
        /// One generator per track type, in the same order as m_tracks. GeneratorsAreReady waits
        /// until every one reports IsLoaded.
        /// </summary>
        [SerializeField]
        TrackGenerator[] m_trackGenerators = new TrackGenerator[Enum.GetNames(typeof(Track.Type)).Length];
        /// <summary>
        /// Only exposed through GetRelativePointToSpawnRails; nothing else in this class reads it.
        /// </summary>
        [SerializeField]
        Vector3 m_relativePointToSpawnRails = new Vector3(0.0f, 25.0f, 22.5f);

        /// <summary>
        /// Fraction of the current segment, compared with CurrentSegmentProgression, that the
        /// character must pass before the oldest main segment is despawned, a pending team swap
        /// starts, or a fork is processed.
        /// </summary>
        [SerializeField]
        float m_segmentRatioToDespawnPrevious = 0.0f;
        [SerializeField]
        ScenicGenerator m_scenicGenerator = null;
        [SerializeField]
        bool m_debugQuickJunctions = false;

        /// <summary>
        /// Seconds accumulated outside tunnels. It is paused during gameplay tutorials and while a
        /// boss is loaded. A junction is requested once it reaches m_timeNextJunction.
        /// </summary>
        double m_junctionsTimer = 0;
        double m_timeNextJunction = 0;
        /// <summary>
        /// Ground-rail counterpart of the junction timer. It runs whenever the current piece is not
        /// a tunnel.
        /// </summary>
        double m_groundRailsTimer = 0;
        double m_timeNextGroundRails = 0;
        /// <summary>
        /// Counts junctions since the last ForkSplit section. When it reaches
        /// m_maxJunctionsBeforeForceChangeZone, m_isNextJunctionForced restricts the next pick to
        /// ForkSplit sections.
        /// </summary>
        int m_numJunctionsBeforeForcedChange = 0;
        bool m_isNextJunctionForced = false;
        /// <summary>
        /// Set per track by SetOrderedGameplayForTrack and passed to every generator Reset. For the
        /// main track it also stops CreateNextSegment from injecting junctions or ground rails.
        /// Nothing in this class sets it back to false.
        /// </summary>
        bool[] m_areTracksOrdered = new bool[Enum.GetNames(typeof(Track.Type)).Length];
        /// <summary>
        /// Requests set from Update and HandleTunnelSpawning, and read during generation. The
        /// junction flag is cleared in PrepareGenerationForJunction, the ground-rail flag in
        /// PrepareGenerationForGroundRails or inside a tunnel, and the tunnel flag in
        /// GenerateTunnelExit.
        /// </summary>
        bool m_isNextSectiontJunction = false;
        bool m_isNextSectionTunnel = false;
        bool m_isNextSectionGroundRails = false;
        /// <summary>
        /// Tunnel state of the last segment change, used to raise EnterTunnel and ExitTunnel only
        /// on transitions.
        /// </summary>
        bool m_previousSegmentWasTunnel = false;
        /// <summary>
        /// m_running gates Update. m_loading pauses generation and despawning during a zone change.
        /// m_spawning keeps the SpawnTrack loop alive. m_generatingTrack is true during one
        /// generation pass, so ChangeZone can wait it out.
        /// </summary>
        bool m_running = false;
        bool m_loading = false;
        bool m_spawning = false;
        bool m_isReadyForRun = false;
        bool m_generatingTrack = false;
        /// <summary>
        /// Requests a world shift back to the origin. The SpawnTrack loop performs it once
        /// IsSafeToPerformReset allows; EndRunning cancels it.
        /// </summary>
        bool m_resetToOriginPending = false;
        /// <summary>
        /// Zone index and zone list applied by ChangeZonesIfNeededAndSpawnTrack after a run reset.
        /// ResetTrack stores them.
        /// </summary>
        int m_zoneIndexAfterReset = 0;
        string[] m_zonesAfterReset = null;
        /// <summary>
        /// Main segment number from which the next scenic piece is needed. BuildScenic advances it
        /// by the length of the piece it placed.
        /// </summary>
        int m_nextScenicNeededSegmentNumber = 0;
        /// <summary>
        /// Segment number of the last fork handled. HandleTunnelSpawning runs on every generation
        /// pass, so this keeps each fork from being counted or acted on twice.
        /// </summary>
        int m_lastForkProcesedSegmentNumber = -1;

        /// <summary>
        /// Refreshed from the character in Update. SpawnTrack and HandleTunnelSpawning read
        /// whatever the latest Update stored.
        /// </summary>
        Track.Type m_currentTrackType = Track.Type.Main;
        Track m_currentTrack = null;
        TrackSegment m_currentSegment = null;
        TrackPiece m_currentPiece = null;
        TrackPiece.Lane? m_currentLane = null;
        /// <summary>
        /// Segment seen on the previous segment change, used by UpdateTunnelEnterAndExit to detect
        /// transitions.
        /// </summary>
        TrackSegment m_previousSegment = null;
        /// <summary>
        /// Rails side track bookkeeping. Start is the main segment number after the one holding the
        /// spring, the approximate end is start plus length, to-spawn is the planned length, and
        /// completed is set once the rails track length reaches it.
        /// </summary>
        int m_railTrackStartAtMainTrackSegment = -1;
        int m_railTrackAproxEndsAtMainTrackSegment = -1;
        int m_railTrackToSpawn = 0;
        bool m_railTrackCompleted = false;
        /// <summary>
        /// Enerbeam bookkeeping, kept the same way as the rails bookkeeping. m_enerbeamCount counts
        /// enerbeams this run: the first resets its generator and later ones continue with its next
        /// section.
        /// </summary>
        int m_enerbeamTrackStartAtMainTrackSegment = -1;
        int m_enerbeamTrackAproxEndAtMainTrackSegment = -1;
        int m_enerbeamTrackToSpawn = 0;
        bool m_enerbeamTrackCompleted = false;
        int m_enerbeamCount = 0;
        /// <summary>
        /// Set when the character enters a tunnel from a fork. UpdateCharacterSwap raises
        /// StartTeamSwap once, then clears it.
        /// </summary>
        bool m_isCharacterSwapPending = false;
        /// <summary>
        /// Last difficulty passed to TrackGenerator.ChangeDifficulty. The integer difficulty is
        /// compared against it each frame, so the generator is only told about changes.
        /// </summary>
        float m_pendingDifficulty = 1.0f;

        /// <summary>
        /// Junction sections loaded from Resources in LoadTemplates. SelectRandomJunctionIndex
        /// picks from them.
        /// </summary>
        TemplateSection[] m_forkSections = null;

        /// <summary>
        /// Countdown length for the debug reset at maximum difficulty. m_maxDifficultyResetTimer
        /// holds the remaining time.
        /// </summary>
        [SerializeField]
        float m_timeAfterMaxDifficultyBeforeReset = 0.0f;
        float m_maxDifficultyResetTimer = 0.0f;

        // This variable will be set if a segment will be spawned no matter
        // what (for example to go back into a tunnel) and we wont want to overlap
        // the powerup with a trackpiece. Gets reset at the end of every SpawnNextSegment
        bool m_hasSpawnedSpringOrEnerbeamThisSegment = false;

        /// <summary>
        /// Compared with the 1-based difficulty from GetDifficultyAtNextNegmentGenerationPoint.
        /// </summary>
        public static int MaxDifficultyLevel = 10;
        private static float s_trackLevelHeight = 2.0f;

        public bool IsRunning
        {
            get { return m_running; }
        }

        public bool IsLoading
        {
            get { return m_loading; }
        }

        public bool IsGenerating
        {
            get { return m_generatingTrack; }
        }

        /// <summary>
        /// True only after SpawnTrack has built the initial segments and while its loop has not
        /// been stopped by ResetTrack.
        /// </summary>
        public bool IsReadyForRun
        {
            get
            {
                return (m_spawning && m_isReadyForRun);
            }
        }

        public static TracksManager Instance
        {
            get;
            private set;
        }

        public static float TrackLevelHeight
        {
            get
            {
                return s_trackLevelHeight;
            }
        }

        /// <summary>
        /// When true, SpawnTrack skips the start and tutorial sections, and
        /// UpdateSpeedAndDifficulty applies the speed descriptor's override level.
        /// </summary>
        public static bool GeneratingFromEditor
        {
            get;
            set;
        }

        /// <summary>
        /// Track getter.
        /// Public so TracksManagerEditor can use it.
        /// </summary>
        /// <returns>The track.</returns>
        /// <param name="trackType">Track.</param>
        public Track GetTrack(Track.Type trackType)
        {
            return m_tracks[(int)trackType];
        }

        public Quaternion GetTrackRotation(Track.Type trackType)
        {
            // The generator's transform rotation is used as the track's heading.
            // SpawnEnerbeamTrack uses the main one to push the enerbeam forward.
            Transform generatorTransform = m_trackGenerators[(int)trackType].transform;
            return generatorTransform.rotation;
        }

        public TrackGenerator GetTrackGenerator(Track.Type trackType)
        {
            return m_trackGenerators[(int)trackType];
        }

        /// <summary>
        /// A rail may start only if no spring or enerbeam spawned in this segment and no rail is
        /// active. With an enerbeam active, the next main segment must lie past the enerbeam's
        /// start plus length. For example, an enerbeam starting at 20 with length 5 blocks rails
        /// until the last main segment is 25, since 26 &gt; 25.
        /// </summary>
        public bool CanSpawnRail()
        {
            if (m_hasSpawnedSpringOrEnerbeamThisSegment)
            {
                return false;
            }
            if (m_railTrackStartAtMainTrackSegment != NoSegment)
            {
                return false;
            }

            if (m_enerbeamTrackStartAtMainTrackSegment != NoSegment)
            {
                int nextSegmentNumber = m_tracks[(int)Track.Type.Main].GetLastSegment().SegmentNumber + 1;
                return nextSegmentNumber > (m_enerbeamTrackStartAtMainTrackSegment + m_enerbeamTrackToSpawn);
            }
            return true;
        }

        /// <summary>
        /// Mirror of CanSpawnRail with the roles swapped: a blocking enerbeam or active enerbeam
        /// refuses, and an active rail only refuses until the next main segment is past its start
        /// plus length.
        /// </summary>
        public bool CanSpawnEnerbeam()
        {
            if (m_hasSpawnedSpringOrEnerbeamThisSegment)
            {
                return false;
            }
            if (m_enerbeamTrackStartAtMainTrackSegment != NoSegment)
            {
                return false;
            }

            if (m_railTrackStartAtMainTrackSegment != NoSegment)
            {
                int nextSegmentNumber = m_tracks[(int)Track.Type.Main].GetLastSegment().SegmentNumber + 1;
                return nextSegmentNumber > (m_railTrackStartAtMainTrackSegment + m_railTrackToSpawn);
            }
            return true;
        }

        /// <summary>
        /// Changes the generation of the given track type to ordered mode. The generation will
        /// start from the first segment of the first template using the segments in the order
        /// they are stored inside.
        /// NOTE: This will reset the generation of such track inmediatly。
        /// </summary>
        /// <param name="trackType">Track type.</param>
        public void SetOrderedGameplayForTrack(Track.Type trackType, TemplateSection[] sections, bool forceNow, bool resetToBeginning)
        {
            // Besides switching the generator, the flag makes every later Reset of this generator
            // ordered, and for the main track it stops junction and ground-rail injection.
            m_trackGenerators[(int)trackType].SetGenerationToOrdered(sections, forceNow, resetToBeginning);
            m_areTracksOrdered[(int)trackType] = true;
        }

        /// <summary>
        /// Estimates the seconds until the character reaches the out control point of the newest
        /// segment of the track at index 0, as (segmentZ - playerZ) / speed. For example, (300 -
        /// 180) / 40 gives 3 s. Returns 0 when the speed is zero or the track has no segments.
        /// </summary>
        public float GuesstimateExtraProgressAtGenerationPoint()
        {
            float currentSpeed = TrackResourcesManager.Instance.GetSpeedDescriptor().GetSpeed();
            float secondsExtra = 0.0f;
            if (currentSpeed != 0 && m_tracks[0].m_segments.Count > 0)
            {
                float offPointGenerationZ = m_tracks[0].m_segments[m_tracks[0].m_segments.Count - 1].EndPoints[(int)TrackSegment.Point.ControlPointOut].Location.z;
                float currentPlayerZ = Team.Instance.CurrentCharacter.CurrentPosition.z;
                secondsExtra = (offPointGenerationZ - currentPlayerZ) / currentSpeed;
            }
            return secondsExtra;
        }

        public int GetDifficultyAtCharacterPoint()
        {
            float nextTimeTransition = 0.0f;
            // The descriptor's level is zero-based; adding 1 gives the 1-based difficulty used
            // with MaxDifficultyLevel.
            return TrackResourcesManager.Instance.GetSpeedDescriptor().GetProgressLevel(out nextTimeTransition) + 1;
        }

        /// <summary>
        /// Difficulty that will apply where the next segment is generated. Progress is extended by
        /// the seconds the character still needs to reach that point.
        /// </summary>
        public int GetDifficultyAtNextNegmentGenerationPoint()
        {
            float nextTimeTransition = 0.0f;
            float secondsExtra = GuesstimateExtraProgressAtGenerationPoint();
            return TrackResourcesManager.Instance.GetSpeedDescriptor().GetProgressLevelWithExtraProgress(secondsExtra, out nextTimeTransition) + 1;
        }

        /// <summary>
        /// Queues the Knuckles or Shadow tutorial section when asked, Knuckles taking precedence,
        /// and otherwise lets the generator build its own tunnel exit. It then clears the tunnel
        /// request, resets the forced-change counter, and trims tunnel segments ahead of
        /// playerSegment.
        /// </summary>
        public void GenerateTunnelExit(TrackSegment playerSegment, bool useKnucklesTutorial, bool useShadowTutorial)
        {
            if (useKnucklesTutorial)
            {
                m_trackGenerators[(int)Track.Type.Main].SetGenerationToSpecific(m_KnucklesTutorial, 1, false, true, true);
            }
            else if (useShadowTutorial)
            {
                m_trackGenerators[(int)Track.Type.Main].SetGenerationToSpecific(m_shadowTutorial, 1, false, true, true);
            }
            else
            {
                m_trackGenerators[(int)Track.Type.Main].GenerateTunnelExit();
            }
            
            m_isNextSectionTunnel = false;
            m_numJunctionsBeforeForcedChange = 0;

            m_tracks[(int)Track.Type.Main].RemoveTunnelSegmentsUntil(m_numSegmentsVisibleInTunnel, playerSegment);
        }

        public Vector3 GetRelativePointToSpawnRails()
        {
            return m_relativePointToSpawnRails;
        }

        /// <summary>
        /// Returns the amount of segments ahead of the character that should
        /// be visible.
        /// </summary>
        /// <returns>The num segments visible for track.</returns>
        /// <param name="tracktype">Tracktype.</param>
        public int GetNumSegmentsVisibleForTrack(Track.Type tracktype)
        {
            return m_numSegmentsVisible[(int)tracktype];
        }

        /// <summary>
        /// Call this after you spawn a rail or enerbeam but before the spawn
        /// which is generated from then
        /// Remember to sync the addition of this with the call to the 
        /// track segment count methods along with the track segment
        /// SpawnNext calls.
        /// </summary>
        public void SetRailOrEnerbeamHasSpawnedThisSegmentFlag()
        {
            // Cleared again at the end of each CreateNextSegment. While set, CanSpawnRail and
            // CanSpawnEnerbeam both return false.
            m_hasSpawnedSpringOrEnerbeamThisSegment = true;
        }

        #region Initialization

        void Awake()
        {
            // Instance is set before anything else can ask for it. LoadTemplates runs as a
            // coroutine but loads the fork list before its first yield.
            Instance = this;
            StartCoroutine(LoadTemplates());
        }

        void Start()
        {
            // Each registered event name has a matching Event_ handler further down. Start, end
            // and initial-load events are registered at highest priority.
            HLEventDispatch.RegisterInterest("InitialGameLoadComplete", this, HLEventDispatch.Priority.Highest);
            HLEventDispatch.RegisterInterest("StartRunning", this, HLEventDispatch.Priority.Highest);
            HLEventDispatch.RegisterInterest("EndRunning", this, HLEventDispatch.Priority.Highest);
            HLEventDispatch.RegisterInterest("ChangeZone", this);
            HLEventDispatch.RegisterInterest("PlayerStateLoadComplete", this);
            HLEventDispatch.RegisterInterest("TeamSwapCharacterSelected", this);

            // Initial thresholds are drawn from a zero timer; RequestResetRunning does the same at
            // every reset.
            m_timeNextJunction = CalculateTimeNextJunction(0);
            m_timeNextGroundRails = CalculateTimeNextGroundRails(0);
        }

        /// <summary>
        /// Cache the sections we will user as custom gameplay.
        /// </summary>
        /// <returns>The templates.</returns>
        IEnumerator LoadTemplates()
        {
            // The Resources path is "Track/" followed by the junction group name. The loaded
            // list's templates become the junction pool.
            string forkSectionPath = "Track/" + TemplateGroups.GetNameForGroup(TemplateGroups.Group.Junctions);

            TemplateSectionList forkList = Resources.Load<TemplateSectionList>(forkSectionPath);

            m_forkSections = forkList.Templates;
            yield return null;
        }

        #endregion

        #region Unity Update

        void Update()
        {
            // Nothing updates unless the StartRunning event has arrived, there is a current
            // character, and it is not in the dead state.
            if (m_running == false)
            {
                return;
            }

            Character character = Team.Instance.CurrentCharacter;
            if (character == null)
            {
                return;
            }

            if (character.MainTrackMovementController.IsDeadState)
            {
                return;
            }

            // Update progress (do it before everything else).
            UpdateSpeedAndDifficulty();

            // The cached fields are refreshed only here, after UpdateSpeedAndDifficulty, so
            // progress for this frame is judged on the previous frame's piece and segment.
            m_currentTrack = character.CurrentTrack;
            m_currentSegment = character.CurrentSegment;
            m_currentPiece = character.CurrentPiece;
            if (m_currentSegment == null || m_currentPiece == null)
            {
                // The character most likely fell off the road.
                return;
            }
            // The track type comes from the character's track, so on rails or an enerbeam despawn
            // checks look at that track's first segments.
            m_currentTrackType = m_currentTrack.TrackType;
            m_currentLane = character.CurrentLane;

            // The steps below rely on m_currentPiece and m_currentSegment being non-null, which
            // the early return above ensures.
            UpdateTunnelEnterAndExit();
            UpdateDespawning();
            UpdateCharacterSwap();
            UpdateJunctionTimer();
            UpdateGroundRailsTimer();
        }

        /// <summary>
        /// Progress advances by the frame time only off tunnel pieces and Energy segments, while
        /// not dashing, outside gameplay tutorials, not during a boss tutorial, and not while the
        /// junction tutorial waits for a team. Difficulty is then recomputed every frame, and the
        /// generator only hears of changes.
        /// </summary>
        void UpdateSpeedAndDifficulty()
        {
            // Update foward progression.
            if (m_currentPiece != null && m_currentSegment != null &&
                m_currentPiece.PieceType != TrackPiece.Type.Tunnel &&
                m_currentSegment.SegmentType != TrackSegment.Type.Energy &&
                MonoSingleton<Dashing>.Instance.IsDashing == false &&
                MonoSingleton<FTUEManager>.Instance.GameplayTutorialInProgress == false)
            {
                // With a boss loaded, progress stops only if the boss tutorial is still to be
                // shown.
                if (!MonoSingleton<BossLoader>.Instance.IsBossLoaded() || !MonoSingleton<FTUEManager>.Instance.ShowBossTutorial)
                {
                    // Progress is frozen while the pending team has more than one member and the
                    // junction tutorial has not yet been shown.
                    if (!((MonoSingleton<CharacterLoader>.Instance.PendingTeamSize() > 1) && MonoSingleton<FTUEManager>.Instance.ShowJunctionTutorial == true))
                    {
                        TrackResourcesManager.Instance.GetSpeedDescriptor().IncreaseProgress(Time.deltaTime);
                    }
                }
            }

            // Override for debug.
            if (GeneratingFromEditor && TrackResourcesManager.Instance.GetSpeedDescriptor().m_overrideLevel >= 0)
            {
                TrackResourcesManager.Instance.GetSpeedDescriptor().SetProgressToLevel(TrackResourcesManager.Instance.GetSpeedDescriptor().m_overrideLevel, fromStart: false);
            }
            // A float compared with an int. For example, stored 3.0 and new 4 differ, so
            // ChangeDifficulty(4) runs once and later frames at 4 skip it.
            int nextGenDiff = GetDifficultyAtNextNegmentGenerationPoint();
            if (nextGenDiff != m_pendingDifficulty)
            {
                // Entering the maximum starts the debug countdown. Later frames at the maximum
                // count it down, and at zero progress resets, which lowers difficulty and restarts
                // the cycle.
                if (m_debugAutoRunResetDiffAndAutoSelectChar && nextGenDiff == MaxDifficultyLevel)
                {
                    m_maxDifficultyResetTimer = m_timeAfterMaxDifficultyBeforeReset;
                }
                m_pendingDifficulty = nextGenDiff;
                TrackGenerator.ChangeDifficulty(nextGenDiff);
            }
            else if (m_debugAutoRunResetDiffAndAutoSelectChar && nextGenDiff == MaxDifficultyLevel)
            {
                m_maxDifficultyResetTimer -= Time.deltaTime;
                if (m_maxDifficultyResetTimer < 0)
                {
                    m_maxDifficultyResetTimer = 0;
                    TrackResourcesManager.Instance.GetSpeedDescriptor().ResetProgress();
                }
            }
        }

        /// <summary>
        /// Acts only when the segment changes. The first segment seen after m_previousSegment is
        /// cleared only becomes the reference: no event fires and the stored tunnel state stays as
        /// it was.
        /// </summary>
        void UpdateTunnelEnterAndExit()
        {
            bool isOnTunnel = false;
            if (m_previousSegment != m_currentSegment)
            {
                if (m_previousSegment != null && m_currentSegment != null)
                {
                    isOnTunnel = m_currentSegment.SegmentType == TrackSegment.Type.Tunnel;
                    if (m_previousSegmentWasTunnel == false && isOnTunnel == true)
                    {
                        HLEventDispatch.GenerateEvent("EnterTunnel");
                    }
                    else if (m_previousSegmentWasTunnel == true && isOnTunnel == false)
                    {
                        HLEventDispatch.GenerateEvent("ExitTunnel");
                    }
                    m_previousSegmentWasTunnel = isOnTunnel;
                }
                m_previousSegment = m_currentSegment;
            }
        }

        /// <summary>
        /// Despawning waits while loading, and always while the character is on the first segment
        /// of its own track. During a gameplay tutorial it also waits on the second segment;
        /// otherwise it waits until the segment progression reaches
        /// m_segmentRatioToDespawnPrevious.
        /// </summary>
        bool CanDespawn()
        {
            if (m_loading)
            {
                return false;
            }
            if (m_currentSegment == m_tracks[(int)m_currentTrackType].m_segments[0])
            {
                return false;
            }
            if (MonoSingleton<FTUEManager>.Instance.GameplayTutorialInProgress)
            {
                if (m_currentSegment == m_tracks[(int)m_currentTrackType].m_segments[1])
                {
                    return false;
                }
            }
            else
            {
                if (Team.Instance.CurrentCharacter.CurrentSegmentProgression < m_segmentRatioToDespawnPrevious)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// On the rails every call allows rail despawning. On the main track it is allowed only
        /// once the current segment number is past the segment where the rails started.
        /// </summary>
        bool CanDespawnRails()
        {
            if (m_currentTrackType == Track.Type.Rails)
            {
                // If we're on the rails we can despawn events on the main track.
                return true;
            }
            else if (m_railTrackStartAtMainTrackSegment > NoSegment)
            {
                // If we're on the main track we can despawn it if we're passed
                // the segment on the main track where it started.
                if (m_currentTrackType == Track.Type.Main && m_currentSegment.SegmentNumber > m_railTrackStartAtMainTrackSegment)
                {
                    return true;
                }
            }
            return false;
        }

        bool CanDespawnEnerbeam()
        {
            if (m_currentTrackType == Track.Type.Enerbeam)
            {
                // If we're on the enerbeam we can despawn events on the main track.
                return true;
            }
            else if (m_enerbeamTrackStartAtMainTrackSegment > NoSegment)
            {
                // If we're on the main track we can despawn it if we're passed
                // the seg on the main track where it started.
                if (m_currentTrackType == Track.Type.Main && m_currentSegment.SegmentNumber > m_enerbeamTrackStartAtMainTrackSegment)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each call removes at most one segment from each of rails, enerbeam and main. When a side
        /// track is found empty, its start and end are set back to NoSegment, which lets
        /// CanSpawnRail or CanSpawnEnerbeam allow a new one.
        /// </summary>
        void UpdateDespawning()
        {
            if (CanDespawn())
            {
                if (CanDespawnRails())
                {
                    if (m_tracks[(int)Track.Type.Rails].m_segments.Count > 0)
                    {
                        m_trackGenerators[(int)Track.Type.Rails].DespawnFirstSegment();
                    }
                    else
                    {
                        // Always enter here because a rails track can never reset
                        // back to origin.
                        m_railTrackStartAtMainTrackSegment = NoSegment;
                        m_railTrackAproxEndsAtMainTrackSegment = NoSegment;
                    }
                }
                if (CanDespawnEnerbeam())
                {
                    if (m_currentTrackType == Track.Type.Main)
                    {
                        // If the player is back on the main track and not on the enerbeam.
                        // Make sure that we can cancel it later if we need to.
                        m_enerbeamTrackToSpawn = Math.Min(m_enerbeamTrackToSpawn, m_tracks[(int)Track.Type.Enerbeam].TrackLength);
                        m_enerbeamTrackCompleted = false;
                    }

                    if (m_tracks[(int)Track.Type.Enerbeam].m_segments.Count > 0)
                    {
                        m_trackGenerators[(int)Track.Type.Enerbeam].DespawnFirstSegment();
                    }
                    else
                    {
                        // Always enter here because a main line never reset and rails don't
                        // support enerbeam. Only enerbeam can reset.
                        m_enerbeamTrackStartAtMainTrackSegment = NoSegment;
                        m_enerbeamTrackAproxEndAtMainTrackSegment = NoSegment;
                    }
                }

                // Main despawning is not gated by side-track state, only by CanDespawn.
                m_trackGenerators[(int)Track.Type.Main].DespawnFirstSegment();
            }
        }

        /// <summary>
        /// The swap starts once per tunnel entry, when the character is on a tunnel piece past the
        /// despawn ratio.
        /// </summary>
        void UpdateCharacterSwap()
        {
            Character character = Team.Instance.CurrentCharacter;
            if (m_isCharacterSwapPending && character.CurrentPiece != null && character.CurrentPiece.PieceType == TrackPiece.Type.Tunnel)
            {
                if (character.CurrentSegmentProgression >= m_segmentRatioToDespawnPrevious)
                {
                    HLEventDispatch.GenerateEvent("StartTeamSwap");
                    m_isCharacterSwapPending = false;
                }
            }
        }

        /// <summary>
        /// Inside a tunnel the junction threshold is redrawn from the current timer each frame, so
        /// a junction can't come due there. After the tunnel a fresh random delay applies.
        /// </summary>
        void UpdateJunctionTimer()
        {
            if (m_currentPiece.PieceType == TrackPiece.Type.Tunnel)
            {
                m_timeNextJunction = CalculateTimeNextJunction(m_junctionsTimer);
            }
            else
            { 
                if(!MonoSingleton<FTUEManager>.Instance.GameplayTutorialInProgress) 
                {
                    if (!MonoSingleton<BossLoader>.Instance.IsBossLoaded())
                    {
                        m_junctionsTimer += Time.deltaTime;
                    }
                }
            }
            // When a junction is due and no tunnel is pending: a single loaded runner gets no
            // junction, only new thresholds and an origin reset request. A team gets a junction
            // request, forced to a split once the counter has reached its limit.
            if (m_junctionsTimer >= m_timeNextJunction && !m_isNextSectionTunnel)
            {
                if (MonoSingleton<CharacterLoader>.Instance.LoadedTeamSize() == 1)
                {
                    m_timeNextJunction = CalculateTimeNextJunction(m_junctionsTimer);
                    m_timeNextGroundRails = CalculateTimeNextGroundRails(m_groundRailsTimer);
                    m_resetToOriginPending = true;
                }
                else
                {
                    if (m_numJunctionsBeforeForcedChange >= m_maxJunctionsBeforeForceChangeZone)
                    {
                        m_isNextJunctionForced = true;
                        m_numJunctionsBeforeForcedChange = 0;
                    }
                    m_isNextSectiontJunction = true;
                }
            }
        }

        /// <summary>
        /// Inside a tunnel any pending ground rails are dropped and a new threshold is drawn.
        /// Elsewhere the request is raised once the timer reaches the threshold and neither a
        /// tunnel nor a junction is pending.
        /// </summary>
        void UpdateGroundRailsTimer()
        {
            if (m_currentPiece.PieceType != TrackPiece.Type.Tunnel)
            {
                m_groundRailsTimer += Time.deltaTime;
            }
            else
            {
                m_isNextSectionGroundRails = false;
                m_timeNextGroundRails = CalculateTimeNextGroundRails(m_groundRailsTimer);
            }
            if (m_groundRailsTimer >= m_timeNextGroundRails && !m_isNextSectionTunnel && !m_isNextSectiontJunction && !m_isNextSectiontJunction)
            {
                m_isNextSectionGroundRails = true;
            }
        }

        #endregion

        #region Generation

        /// <summary>
        /// Generation may only begin once every generator has loaded. An empty generator array
        /// counts as ready.
        /// </summary>
        bool GeneratorsAreReady()
        {
            for (int gen = 0; gen < m_trackGenerators.Length; gen++)
            {
                if (m_trackGenerators[gen].IsLoaded == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Waits for generators and track resources, resets each generator, builds the start
        /// section one segment per template segment, then optionally queues a tutorial. For
        /// example, a 3-segment start section with 8 visible makes 3 + 7 = 10 initial segments. It
        /// then loops once per fixed update until m_spawning is cleared, and ends with
        /// RequestResetRunning.
        /// </summary>
        IEnumerator SpawnTrack(bool blocking)
        {
            // This is here so other game scripts can start measure the load.
            yield return null;
            while (GeneratorsAreReady() == false)
            {
                yield return null;
            }
            while (TrackResourcesManager.IsLoaded == false)
            {
                yield return null;
            }
            for (int gen = 0; gen < m_trackGenerators.Length; gen++)
            {
                if (m_trackGenerators[gen].IsLoaded == false)
                {
                    yield return null;
                }
                // Each generator restarts in ordered or normal mode as set for its track.
                m_trackGenerators[gen].Reset(m_areTracksOrdered[gen]);
            }

            m_spawning = true;
            if (GeneratingFromEditor == false)
            {
                m_trackGenerators[(int)Track.Type.Main].SetGenerationToSpecific(m_startSection, 1, true, true, true);
                for (int segIndex = 0; segIndex < m_startSection.m_templateSegments.Length; ++segIndex)
                {
                    yield return StartCoroutine(CreateNextSegment(Track.Type.Main, TrackPiece.Lane.Middle, blocking));
                }

                // Tutorial priority: gameplay tutorial first; then a loaded boss, with no
                // character tutorial; then slot 1 of a normal lineup; then the special setup
                // slots.
                if (MonoSingleton<FTUEManager>.Instance.GameplayTutorialInProgress)
                {
                    m_trackGenerators[(int)Track.Type.Main].SetGenerationToSpecific(m_FTUESection, 1, true, true, true);
                }
                else if(MonoSingleton<BossLoader>.Instance.IsBossLoaded())
                {
                    if (MonoSingleton<FTUEManager>.Instance.ShowBossTutorial)
                    {
                        m_trackGenerators[(int)Track.Type.Main].SetGenerationToSpecific(m_bossTutorial, 1, true, true, true);
                    }
                }
                else if (MonoSingleton<CharacterLoader>.Instance.SpecialLineUp == false)
                {
                    if (PlayerState.Instance.GetCharacterSlot(1) == Constants.CharacterDefines.Type.Knuckles && MonoSingleton<FTUEManager>.Instance.ShowKnucklesTutorial == true)
                    {
                        m_trackGenerators[(int)Track.Type.Main].SetGenerationToSpecific(m_KnucklesTutorial, 1, true, true, true);
                    }
                    else if (PlayerState.Instance.GetCharacterSlot(1) == Constants.CharacterDefines.Type.Shadow && MonoSingleton<FTUEManager>.Instance.ShowShadowTutorial == true)
                    {
                        m_trackGenerators[(int)Track.Type.Main].SetGenerationToSpecific(m_shadowTutorial, 1, true, true, true);
                    }
                }
                else if (MonoSingleton<CharacterLoader>.Instance.GetSpecialSetupSlots[1] == 3 && MonoSingleton<FTUEManager>.Instance.ShowKnucklesTutorial == true)
                {
                    m_trackGenerators[(int)Track.Type.Main].SetGenerationToSpecific(m_KnucklesTutorial, 1, true, true, true);
                }
                else if (MonoSingleton<CharacterLoader>.Instance.GetSpecialSetupSlots[1] == 6 && MonoSingleton<FTUEManager>.Instance.ShowShadowTutorial == true)
                {
                    m_trackGenerators[(int)Track.Type.Main].SetGenerationToSpecific(m_shadowTutorial, 1, true, true, true);
                }
            }

            // Starts at 1, so this loop adds one fewer segment than the main visible count on top
            // of the start section.
            for (int initSegIndex = 1; initSegIndex < m_numSegmentsVisible[(int)Track.Type.Main]; ++initSegIndex)
            {
                yield return StartCoroutine(CreateNextSegment(Track.Type.Main, TrackPiece.Lane.Middle, blocking));
            }
            yield return null;
            m_isReadyForRun = true;

            // Only the initial fill uses the caller's blocking mode; every pass of the steady loop
            // runs non-blocking.
            blocking = false;
            while (m_spawning)
            {
                // The origin shift waits for a safe moment, then for the end of the frame, before
                // moving everything.
                if (m_resetToOriginPending && IsSafeToPerformReset())
                {
                    yield return new WaitForEndOfFrame();
                    PerformResetToOrigin();
                }
                // While a zone change runs, the loop only waits, so no segments are added during
                // loading.
                if (m_loading == false)
                {
                    m_generatingTrack = true;
                    int requiredVisibleSegments = m_numSegmentsVisible[(int)Track.Type.Main];
                    int actualSegments = m_tracks[(int)Track.Type.Main].m_segments.Count;
                    // Uses <=, so the main track is topped up to one more than the visible count.
                    // For example, with 8 visible, a count of 8 triggers a ninth segment.
                    if (actualSegments <= requiredVisibleSegments)
                    {
                        yield return StartCoroutine(CreateNextSegment(Track.Type.Main, TrackPiece.Lane.Middle, blocking));
                        if (m_tracks[(int)Track.Type.Rails].TrackLength == m_railTrackToSpawn)
                        {
                            m_railTrackCompleted = true;
                        }

                        // remove placeables near end of rail spawn.
                        if (m_currentTrack != null && m_currentTrack.TrackType == Track.Type.Rails && m_railTrackCompleted)
                        {
                            Track mainTrack = m_tracks[(int)Track.Type.Main];
                            Track railsTrack = m_tracks[(int)Track.Type.Rails];
                            int mainLength = mainTrack.m_segments.Count;
                            int railsLength = railsTrack.m_segments.Count;

                            Vector3 position = new Vector3(0, 0, railsTrack.m_segments[railsLength - 1].EndPoints[(int)TrackSegment.Point.ControlPointOut].Location.z);
                            mainTrack.BanishPlaceablesAround(mainTrack.m_segments[mainLength - 1],
                                position,
                                m_railsSafeLandingAfter,
                                true,
                                false);
                            mainTrack.BanishPlaceablesAround(mainTrack.m_segments[mainLength - 1],
                                position,
                                m_railsSafeLandingBefore,
                                false,
                                true);
                        }

                        if (m_tracks[(int)Track.Type.Enerbeam].TrackLength == m_enerbeamTrackToSpawn)
                        {
                            m_enerbeamTrackCompleted = true;
                        }

                        // remove placeables near end of enerbeam spawn.
                        if (m_currentTrack != null && m_currentTrack.TrackType == Track.Type.Enerbeam && m_enerbeamTrackCompleted)
                        {
                            Track mainTrack = m_tracks[(int)Track.Type.Main];
                            Track beamTrack = m_tracks[(int)Track.Type.Enerbeam];
                            int mainLength = mainTrack.m_segments.Count;
                            int beamLength = beamTrack.m_segments.Count;

                            Vector3 position = new Vector3(0, 0, beamTrack.m_segments[beamLength - 1].EndPoints[(int)TrackSegment.Point.ControlPointOut].Location.z);
                            mainTrack.BanishPlaceablesAround(mainTrack.m_segments[mainLength - 1],
                                position,
                                m_enerbeamSafeLandingAfter,
                                true,
                                false);
                            mainTrack.BanishPlaceablesAround(mainTrack.m_segments[mainLength - 1],
                                position,
                                m_enerbeamSafeLandingBefore,
                                false,
                                true);
                        }

                        // While dashing, each newly generated main segment is followed by a
                        // HideObjectsWhenDashing call on the main track.
                        if (Dashing.Instance.IsDashing)
                        {
                            m_tracks[(int)Track.Type.Main].HideObjectsWhenDashing(false);
                        }
                    }
                        
                    // Rails segments are added only while fewer than the visible count exist and
                    // the planned length has not been reached. The start segment must be above
                    // zero.
                    int actualSegmentsRails = m_tracks[(int)Track.Type.Rails].m_segments.Count;
                    if (actualSegmentsRails < m_numSegmentsVisible[(int)Track.Type.Rails])
                    {           
                        // Only spawn rails if generated from main track;
                        if (m_railTrackStartAtMainTrackSegment > 0 && m_tracks[(int)Track.Type.Rails].TrackLength < m_railTrackToSpawn)
                        {
                            yield return StartCoroutine(CreateNextSegment(Track.Type.Rails, TrackPiece.Lane.Middle, blocking));
                        }
                    }

                    // Enerbeam segments follow the same rule, with the enerbeam's own start,
                    // planned length and visible count.
                    int actualSegmentsEnerbeam = m_tracks[(int)Track.Type.Enerbeam].m_segments.Count;
                    if (actualSegmentsEnerbeam < m_numSegmentsVisible[(int)Track.Type.Enerbeam])
                    {
                        // Only spawn enerbeam if generated from main track;
                        if (m_enerbeamTrackStartAtMainTrackSegment > 0 && m_tracks[(int)Track.Type.Enerbeam].TrackLength < m_enerbeamTrackToSpawn)
                        {
                            yield return StartCoroutine(CreateNextSegment(Track.Type.Enerbeam, TrackPiece.Lane.Middle, blocking));
                        }
                    }

                    // Always check forks and tunnels when generation the main track.
                    yield return StartCoroutine(HandleTunnelSpawning(blocking));

                    // Cleared only after the full pass, so ChangeZone never despawns segments
                    // mid-generation.
                    m_generatingTrack = false;
                }

                // Each pass adds at most one segment per track, then waits for the next fixed
                // update.
                yield return new WaitForFixedUpdate();
            }

            // Reached only after ResetTrack clears m_spawning. The reset starts a new SpawnTrack
            // once zones are handled.
            RequestResetRunning();
        }

        /// <summary>
        /// Acts once per fork segment, after the character passes the despawn ratio. It counts the
        /// junction and works out the fork lane from the lane and fork type. When that lane leads
        /// into a tunnel, it drops everything ahead and generates the tunnel at once.
        /// </summary>
        IEnumerator HandleTunnelSpawning(bool blocking)
        {
            if (m_currentSegment == null)
            {
                // The character most likely fell off the road.
                yield break;
            }

            bool newLastSegmentIsFork = m_currentSegment.IsFork();
            if (newLastSegmentIsFork && m_lastForkProcesedSegmentNumber != m_currentSegment.SegmentNumber)
            {
                if (Team.Instance.CurrentCharacter.CurrentSegmentProgression >= m_segmentRatioToDespawnPrevious)
                {
                    MonoSingleton<PlayerStats>.Instance.IncreaseStatBy(PlayerStats.GenericStat.Junctions, 1);

                    TrackPiece.Lane forkLane = TrackPiece.Lane.Middle;
                    // A side lane maps to itself only if the fork opens that way, and the runner
                    // is then told to recenter on the next segment. For example, the Left lane on
                    // a ForkRight stays Middle with no recentering.
                    switch (m_currentPiece.PieceLane)
                    {
                    case TrackPiece.Lane.Left: 
                        switch (m_currentSegment.SegmentType)
                        {
                        case TrackSegment.Type.ForkLeft:
                        case TrackSegment.Type.ForkSplit:
                        case TrackSegment.Type.Fork3:
                            forkLane = TrackPiece.Lane.Left;
                            Team.Instance.CurrentCharacter.TrackRunner.SetToMiddleLaneOnNextSegment = true;
                            break;

                        default:
                            // Do nothing.
                            break;
                        }
                        break;

                    case TrackPiece.Lane.Middle:
                        // Do nothing.
                        break;

                    case TrackPiece.Lane.Right:
                        switch (m_currentSegment.SegmentType)
                        {
                        case TrackSegment.Type.ForkRight:
                        case TrackSegment.Type.ForkSplit:
                        case TrackSegment.Type.Fork3:
                            forkLane = TrackPiece.Lane.Right;
                            Team.Instance.CurrentCharacter.TrackRunner.SetToMiddleLaneOnNextSegment = true;
                            break;

                        default:
                            // Do nothing.
                            break;
                        }
                        break;
                    }

                    // Every main segment from this index to the end is despawned below, so the
                    // tunnel attaches directly after the fork.
                    int nextPieceIndex = m_tracks[(int)Track.Type.Main].m_segments.IndexOf(m_currentSegment) + 1;
                    
                    // Is it fork or junction which leads to tunnel
                    if (m_currentSegment.GoingToTunnel[(int) m_currentLane])
                    {
                        // The middle lane never enters a tunnel, even when GoingToTunnel is set
                        // for it.
                        bool characterCanGoIntoTunnel = m_currentLane != TrackPiece.Lane.Middle;

                        if (characterCanGoIntoTunnel)
                        {
                            // Setting the tunnel flag blocks new junction and ground-rail requests
                            // until GenerateTunnelExit clears it. The swap flag lets
                            // UpdateCharacterSwap start the team swap inside the tunnel.
                            m_isNextSectionTunnel = true;
                            m_isCharacterSwapPending = true;
                            m_isNextSectionGroundRails = false;
                            m_timeNextGroundRails = CalculateTimeNextGroundRails(m_groundRailsTimer);

                            RemoveSegmentsFromTrack(Track.Type.Main, nextPieceIndex);
                            m_trackGenerators[(int)Track.Type.Main].SetGenerationToSpecific(m_tunnelSection, 0, true, true, true);

                            Pair<TemplateSection, TemplateSegment> generatedPair = new Pair<TemplateSection, TemplateSegment>();
                            // Do not restrict gaps because characters spawn on middle tunnel.
                            yield return StartCoroutine(m_trackGenerators[(int)Track.Type.Main].GenerateNextSegment(forkLane, generatedPair, restrictGaps: false, blocking: blocking));
                            // The runner looks for its next spline again because the segments it
                            // was heading for were just replaced.
                            Team.Instance.CurrentCharacter.TrackRunner.FindNextSpline(m_currentTrack);
                            HLEventDispatch.GenerateEvent("StartBankRings");
                        }
                    }

                    // Recorded even when no tunnel is taken, so the fork is not counted again on
                    // later passes.
                    m_lastForkProcesedSegmentNumber = m_currentSegment.SegmentNumber;
                }
            }
        }

        /// <summary>
        /// Counts from the given segment to the end of the main track, inclusive. For example,
        /// index 2 in 10 segments gives 8. Returns 0 when the segment is not found.
        /// </summary>
        int NumberOfSegmentsAheadOnMainTrack(TrackSegment segment)
        {
            List<TrackSegment> mainSegments = m_tracks[(int)Track.Type.Main].m_segments;
            for (int index = 0; index < mainSegments.Count; ++index)
            {
                if (mainSegments[index] == segment)
                {
                    return mainSegments.Count - index;
                }
            }
            return 0;
        }

        /// <summary>
        /// The segment's index in the main track, which equals the number of segments behind it; 0
        /// when not found.
        /// </summary>
        int NumberOfSegmentsBehindOnMainTrack(TrackSegment segment)
        {
            List<TrackSegment> mainSegments = m_tracks[(int)Track.Type.Main].m_segments;
            for (int index = 0; index < mainSegments.Count; ++index)
            {
                if (mainSegments[index] == segment)
                {
                    return index;
                }
            }
            return 0;
        }

        /// <summary>
        /// Always redraws both thresholds, clears the junction request and asks for an origin
        /// reset. A junction section is queued only for a pending team of more than one that is not
        /// on an enerbeam. The tutorial junction wins and pushes the next junction out to infinity,
        /// until a tunnel redraws it.
        /// </summary>
        void PrepareGenerationForJunction()
        {
            m_timeNextJunction = CalculateTimeNextJunction(m_junctionsTimer);
            m_isNextSectiontJunction = false;
            m_timeNextGroundRails = CalculateTimeNextGroundRails(m_groundRailsTimer);

            m_resetToOriginPending = true;

            bool isPlayerAlone = (MonoSingleton<CharacterLoader>.Instance.PendingTeamSize() <= 1);
           
            if (isPlayerAlone) {
                return;
            }
            if (Team.Instance.CurrentCharacter.isOnEnerbeam())
            {
                return;
            }

            if (MonoSingleton<FTUEManager>.Instance.ShowJunctionTutorial)
            {
                m_trackGenerators[(int)Track.Type.Main].SetGenerationToSpecific(m_junctionFTUESection, 1, false, true, true);
                m_timeNextJunction = Double.PositiveInfinity;
                return;
            }

            int index = SelectRandomJunctionIndex(m_isNextJunctionForced);
            m_trackGenerators[(int)Track.Type.Main].SetGenerationToSpecific(m_forkSections[index], 1, false, true, true);

            return;
        }

        /// <summary>
        /// A forced pick allows only ForkSplit sections. For example, 5 sections with 2 splits
        /// leaves a choice of 2. Random.Range(int, int) excludes the upper bound, so every allowed
        /// entry can be chosen. Any ForkSplit pick clears the forced state and the counter; other
        /// picks increase it.
        /// </summary>
        int SelectRandomJunctionIndex(bool forcedChange)
        {
            List<int> allowedJunctions = new List<int>();
            for (int i = 0; i < m_forkSections.Length; ++i)
            {
                if (forcedChange)
                {
                    if (m_forkSections[i].ContainsJuntion() != TrackSegment.Type.ForkSplit)
                    {
                        continue;
                    }
                }
                allowedJunctions.Add(i);
            }
            int junctionSectionIndex = allowedJunctions[UnityEngine.Random.Range(0, allowedJunctions.Count)]; 
            if (m_forkSections[junctionSectionIndex].ContainsJuntion() == TrackSegment.Type.ForkSplit)
            {
                m_isNextJunctionForced = false;
                m_numJunctionsBeforeForcedChange = 0;
            }
            else
            {
                m_numJunctionsBeforeForcedChange++;
            }
            return junctionSectionIndex;
        }

        /// <summary>
        /// Ground rails never override a specific section that is current or queued, such as a
        /// tutorial, junction or tunnel. Either way the request is consumed and the next one waits
        /// for a threshold to be redrawn.
        /// </summary>
        void PrepareGenerationForGroundRails()
        {
            if (m_trackGenerators[(int)Track.Type.Main].CurrentGenerationType != TrackGenerator.GenerationType.SpecificSection && m_trackGenerators[(int)Track.Type.Main].NextGenerationType != TrackGenerator.GenerationType.SpecificSection)
            {
                m_trackGenerators[(int)Track.Type.Main].GenerateGroundRails();
            }
            m_isNextSectionGroundRails = false;
            m_timeNextGroundRails = Double.PositiveInfinity;
        }

        /// <summary>
        /// Setups the safe landing area for objects in the correct place so that
        /// we don't have any gap failures on the landing points.
        /// </summary>
        void SetupSafeLandingZoneForGaps(Track.Type trackType, out bool restrictGaps)
        {
            // Gaps are restricted only on the main track, for the segment whose length lies within
            // one of a side track's start plus length. For example, an enerbeam at 20 with length
            // 6 ends at 26, so lengths 25 to 27 match. The character must also be on or bound for
            // that side track, or not yet past its start.
            restrictGaps = false;
            // Only setup restriction zones on the main track.
            if (trackType == Track.Type.Main)
            {
                bool isCharacterValid = Team.Instance.CurrentCharacter != null;
                if (isCharacterValid == false)
                {
                    return;
                }

                if (m_enerbeamTrackStartAtMainTrackSegment != NoSegment)
                {
                    int segmentOnMainTrackToEndAt = m_enerbeamTrackStartAtMainTrackSegment + m_enerbeamTrackToSpawn;
                    if ((m_tracks[(int)Track.Type.Main].TrackLength >= segmentOnMainTrackToEndAt - 1) &&
                        (m_tracks[(int)Track.Type.Main].TrackLength <= segmentOnMainTrackToEndAt + 1))
                    {
                        if (Team.Instance.CurrentCharacter.isOnEnerbeam() ||
                            Team.Instance.CurrentCharacter.MainTrackMovementController.IsJumpingToEnerbeam() ||
                            m_currentSegment == null ||
                            m_currentSegment.SegmentNumber <= m_enerbeamTrackStartAtMainTrackSegment)
                        {
                            restrictGaps = true;
                        }
                    }
                }
                if (m_railTrackStartAtMainTrackSegment != NoSegment)
                {
                    int segmentOnMainTrackToEndAt = m_railTrackStartAtMainTrackSegment + m_railTrackToSpawn;
                    if ((m_tracks[(int)Track.Type.Main].TrackLength >= segmentOnMainTrackToEndAt - 1) &&
                        (m_tracks[(int)Track.Type.Main].TrackLength <= segmentOnMainTrackToEndAt + 1))
                    {
                        if (m_currentTrackType == Track.Type.Rails || m_currentSegment == null || m_currentSegment.SegmentNumber <= m_railTrackStartAtMainTrackSegment)
                        {
                            restrictGaps = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inspects the newest main segment before the next one is built. A spring starts rails
        /// only if none are active and the segment is past the enerbeam's approximate end. A
        /// powerup starts an enerbeam only if no rail started in this call, none is active, and it
        /// is past the rails' approximate end. Springs or powerups that are not used are
        /// deactivated.
        /// </summary>
        void CheckForRailsAndEnerbeams()
        {
            bool doSpawnRails = false;
            TrackSegment segment = m_tracks[(int)Track.Type.Main].GetLastSegment();
            if (segment != null)
            {
                Spring spring = segment.GetSpringGoingOtherTrackInSegment(Track.Type.Rails);
                if (spring != null)
                {
                    if (m_railTrackStartAtMainTrackSegment == NoSegment && segment.SegmentNumber > m_enerbeamTrackAproxEndAtMainTrackSegment)
                    {
                        SpawnRailTrack(spring);
                        doSpawnRails = true;
                    }
                    else
                    {
                        spring.gameObject.SetActive(false);
                    }
                }

                PowerUp powerup = segment.FindPowerupInSegment(PowerUp.Type.Enerbeam);
                if (powerup != null)
                {
                    if (doSpawnRails == false &&
                        m_enerbeamTrackStartAtMainTrackSegment == NoSegment &&
                        segment.SegmentNumber > m_railTrackAproxEndsAtMainTrackSegment)
                    {
                        SpawnEnerbeamTrack(m_tracks[(int)Track.Type.Main].GetLastSegment().SegmentNumber, powerup.transform);
                    }
                    else
                    {
                        powerup.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the rails track and plans it from the next main segment for the spring's length.
        /// It uses the spring's own section when one is set, otherwise the generator's next
        /// section. The rails root is then placed at the end of the spring bounce.
        /// </summary>
        void SpawnRailTrack(Spring spring)
        {
            m_tracks[(int)Track.Type.Rails].Clear();
            m_railTrackStartAtMainTrackSegment = m_tracks[(int)Track.Type.Main].GetLastSegment().SegmentNumber + 1;
            m_railTrackToSpawn = spring.NumSegmentsToSpawn;
            m_railTrackAproxEndsAtMainTrackSegment = m_railTrackStartAtMainTrackSegment + m_railTrackToSpawn;
            m_railTrackCompleted = false;

            if (spring.SectionToSpawn != null)
            {
                m_trackGenerators[(int)Track.Type.Rails].SetGenerationToSpecific(spring.SectionToSpawn, 1, true, true, true);
            }
            else
            {
                m_trackGenerators[(int)Track.Type.Rails].StartNextSection();
            }
            Transform tracksTransform = m_tracks[(int)Track.Type.Rails].transform;
            tracksTransform.position = spring.GetEndOfSpringBounce().Location;
            Quaternion euler = spring.GetEndOfSpringBounce().Orientation;
            // Rebuilding the rotation from Euler angles keeps yaw and roll and drops the pitch of
            // the bounce.
            euler = Quaternion.Euler(0, euler.eulerAngles.y, euler.eulerAngles.z);
            tracksTransform.rotation = euler;
        }

        void SpawnEnerbeamTrack(int startSegment, Transform powerUpTransform)
        {
            int currentSegmentNumber = startSegment;
            // Nothing happens when an enerbeam is already planned from this segment plus one, so a
            // repeat call for the same segment is ignored.
            if (m_enerbeamTrackStartAtMainTrackSegment != currentSegmentNumber + 1)
            {
                // The character should only be null at the very first generation of the first section.
                Character character = Team.Instance.CurrentCharacter;
                // The length comes from the character, or from the default minimum when no
                // character exists yet.
                int enableTrackLength = character != null ? character.CalcEnerbeamTrackLength() : CharacterDefaultParameters.Instance.m_enerbeamControllerParameters.m_enerbeamMinLength;
                m_tracks[(int)Track.Type.Enerbeam].Clear();
                m_enerbeamTrackStartAtMainTrackSegment = currentSegmentNumber + 1;
                m_enerbeamTrackToSpawn = enableTrackLength;
                m_enerbeamTrackAproxEndAtMainTrackSegment = m_enerbeamTrackStartAtMainTrackSegment + m_enerbeamTrackToSpawn;
                m_enerbeamTrackCompleted = false;

                Vector3 position = powerUpTransform.position;
                position.y += m_enerbeamHeightAboveGround;
                if (character != null)
                {
                    // Arrival point of the track.
                    Quaternion mainTrackRotation = GetTrackRotation(Track.Type.Main);
                    Vector3 heading = mainTrackRotation * Vector3.forward;
                    // The track is pushed ahead along the main heading by the distance covered
                    // during launch and initial pull. For example, (0.5 + 0.3) s at speed 50 gives
                    // 40 units.
                    float span = (character.EnerbeamLaunchTime + character.EnerbeamInitialPullTime) * character.MainTrackMovementController.TrackRunner.CurrentSpeed;
                    position += heading * span;
                }

                Quaternion rotation = powerUpTransform.rotation;
                rotation = Quaternion.Euler(0, rotation.eulerAngles.y, rotation.eulerAngles.z);
                Transform tracksTransform = m_tracks[(int)Track.Type.Enerbeam].transform;
                tracksTransform.position = position;
                tracksTransform.rotation = rotation;

                // The first enerbeam of a run restarts its generator, and later ones continue with
                // the generator's next section.
                if (m_enerbeamCount == 0)
                {
                    m_trackGenerators[(int)Track.Type.Enerbeam].Reset(m_areTracksOrdered[(int)Track.Type.Enerbeam]);
                }
                else
                {
                    m_trackGenerators[(int)Track.Type.Enerbeam].StartNextSection();
                }
                m_enerbeamCount++;
            }
        }

        /// <summary>
        /// Order matters. Gap restriction is judged on the state before this segment; side tracks
        /// are then detected on the current last segment, so a spring in segment N starts rails at
        /// N+1, the segment about to be built. The junction request takes precedence over ground
        /// rails, and generation comes last.
        /// </summary>
        IEnumerator CreateNextSegment(Track.Type trackType, TrackPiece.Lane lane, bool blocking)
        {
            bool restrictGaps = false;
            SetupSafeLandingZoneForGaps(trackType, out restrictGaps);

            // Check rails and enerbeams for the main track only
            if (trackType == Track.Type.Main)
            {
                CheckForRailsAndEnerbeams();
            }

            if (m_isNextSectiontJunction && trackType == Track.Type.Main && !m_areTracksOrdered[(int)Track.Type.Main])
            {
                PrepareGenerationForJunction();
            }
            else if (m_isNextSectionGroundRails && trackType == Track.Type.Main && !m_areTracksOrdered[(int)Track.Type.Main])
            {
                PrepareGenerationForGroundRails();
            }

            TrackGenerator generator = m_trackGenerators[(int)trackType];

            // Do the actual generation.
            Pair<TemplateSection, TemplateSegment> generatedPair = new Pair<TemplateSection, TemplateSegment>();
            yield return StartCoroutine(generator.GenerateNextSegment(lane, generatedPair, restrictGaps: restrictGaps, blocking: blocking));

            if (trackType == Track.Type.Main)
            {
                // Scenic placement and the OnSegmentSpawned event follow only main segments;
                // enerbeam segments raise their own event, and rails segments raise none.
                yield return StartCoroutine(TryBuildScenic(generatedPair.First, blocking));
                HLEventDispatch.GenerateEvent("OnSegmentSpawned");
            }
            else if (trackType == Track.Type.Enerbeam)
            {
                HLEventDispatch.GenerateEvent("OnEnerbeamSegmentSpawned");
            }

            // We're resetting this at the end after we knnow the new segment is going to be on screen
            m_hasSpawnedSpringOrEnerbeamThisSegment = false;
        }

        /// <summary>
        /// Scenery is placed only when the newest main segment reaches the next needed number, and
        /// never for tunnel section segments.
        /// </summary>
        IEnumerator TryBuildScenic(TemplateSection currentTemplateSection, bool blocking)
        {
            TrackSegment lastSegment = m_tracks[(int)Track.Type.Main].GetLastSegment();
            if (lastSegment.SegmentNumber >= m_nextScenicNeededSegmentNumber && currentTemplateSection != m_tunnelSection)
            {
                yield return StartCoroutine(BuildScenic(lastSegment, currentTemplateSection, blocking));
            }
        }

        IEnumerator BuildScenic(TrackSegment lastSegment, TemplateSection currentTemplateSection, bool blocking)
        {
            // The piece type follows the section's junction type. Segment 0 always uses Start
            // covering 6 segments, and every other piece covers 4. A non-junction section leaves
            // the type null, which GetValueOrDefault turns into the enum's default value.
            ScenicSegment.Type? prefab = null;
            if (currentTemplateSection != null)
            {
                switch (currentTemplateSection.ContainsJuntion())
                {
                case TrackSegment.Type.ForkLeft:
                    prefab = ScenicSegment.Type.TurnLeft;
                    break;
                case TrackSegment.Type.ForkRight:
                    prefab = ScenicSegment.Type.TurnRight;
                    break;
                case TrackSegment.Type.ForkSplit:
                case TrackSegment.Type.Fork3:
                    prefab = ScenicSegment.Type.Fork;
                    break;
                }
            }

            int length = 0;
            if (lastSegment.SegmentNumber == 0)
            {
                prefab = ScenicSegment.Type.Start;
                length = 6;
            }
            else if (currentTemplateSection != null && prefab != null)
            {
                length = 4;
            }
            else
            {
                length = 4;
            }

            // Calculate how many segments we have in the pipe and remove the old ones if filling too much.
            int visibles = m_numSegmentsVisible[(int)Track.Type.Main];
            int covered = 0;
            for (int index = 0; index < m_scenicTrack.Count; ++index)
            {
                if (m_scenicTrack[index].m_type == ScenicSegment.Type.Start)
                {
                    covered += 6;
                }
                else
                {
                    covered += 4;
                }
            }
            ScenicSegment unneededScenic = null;
            while (covered > visibles + 6)
            {
                if (m_scenicTrack[0].m_type == ScenicSegment.Type.Start)
                {
                    covered -= 6;
                }
                else
                {
                    covered -= 4;
                }
                // No switch, do nothing with it.
                if (unneededScenic == null)
                {
                    unneededScenic = m_scenicTrack[0];
                }
                else
                {
                    // When we recycle many old ones because we skipped one, we need to recycle them into the pool.
                    m_scenicGenerator.DespawnScenic(m_scenicTrack[0]);
                }
                
                m_scenicTrack.RemoveAt(0);
            }

            ScenicSegment.Type finalRequiredType = prefab.GetValueOrDefault();
            ScenicSegment scenic = null;
            // A candidate of the required type is moved instead of pooling it and fetching a new
            // one.
            bool canReuseScenic = unneededScenic != null && unneededScenic.m_type == finalRequiredType;
            if (canReuseScenic)
            {
                scenic = unneededScenic;
                unneededScenic = null;
            }
            else 
            {
                scenic = m_scenicGenerator.GetNextScenicSegment(finalRequiredType);
            }
            scenic.transform.position = lastSegment.transform.position;
            scenic.transform.rotation = lastSegment.transform.rotation;
            // An unused candidate is despawned after a fixed update when not blocking, which
            // spreads the work out.
            if (unneededScenic != null)
            {
                if (blocking == false)
                {
                    yield return new WaitForFixedUpdate();
                }
                m_scenicGenerator.DespawnScenic(unneededScenic);
            }
            m_scenicTrack.Add(scenic);
            scenic.gameObject.SetActive(true);

            // For example, a normal piece placed at segment 12 makes the next one needed at 16.
            m_nextScenicNeededSegmentNumber = lastSegment.SegmentNumber + length;
        }

        #endregion

        #region Junctions and tunnels

        double CalculateTimeNextJunction(double currentTime)
        {
            // Random.Range with floats includes both bounds, so min equal to max gives a fixed
            // delay.
            double nextTime = currentTime + UnityEngine.Random.Range(m_minTimeBeforeJuntcions, m_maxTimeBeforeJuntcions);
            return nextTime;
        }

        double CalculateTimeNextGroundRails(double currentTime)
        {
            double nextTime = currentTime + UnityEngine.Random.Range(m_minTimeBeforeGroundRails, m_maxTimeBeforeGroundRails);
            return nextTime;
        }

        #endregion

        #region Reset running (and change zone)

        /// <summary>
        /// Pauses generation and despawning, waits for any generation pass in progress, and clears
        /// everything before the tunnel along with the scenery. It then swaps to the next zone and
        /// shifts the world to the origin before resuming.
        /// </summary>
        IEnumerator ChangeZone()
        {
            m_loading = true;

            while (m_generatingTrack)
            {
                yield return null;
            }

            m_tracks[(int)Track.Type.Main].DespawnEverythingBeforeTunnel();

            m_scenicTrack.Clear();
            m_scenicGenerator.Unload();

            yield return StartCoroutine(TrackResourcesManager.Instance.UnLoadZone());
            yield return null;
            int nextZone = TrackResourcesManager.Instance.GetNextZone();
            yield return StartCoroutine(TrackResourcesManager.Instance.LoadZone(nextZone, TrackResourcesManager.Instance.CurrentZones));
            yield return new WaitForEndOfFrame();

            PerformResetToOrigin();

            m_loading = false;
        }

        /// <summary>
        /// A reset waits while any rails or enerbeam segments exist, and while the character is
        /// spring jumping, falling, jumping to an enerbeam or changing lanes.
        /// </summary>
        bool IsSafeToPerformReset()
        {
            // Most common part of track for spring, enerbeam or tunnel transitions
            if(m_tracks[(int)Track.Type.Rails].m_segments.Count > 0)
            {
                return false;
            }
            if (m_tracks[(int)Track.Type.Enerbeam].m_segments.Count > 0)
            {
                return false;
            }
            Character character = Team.Instance.CurrentCharacter;
            // Unity's implicit bool on an object is false for null or destroyed objects, so the
            // character checks are skipped then.
            if (character)
            {
                if (character.MainTrackMovementController.IsSpringJumping ||
                    character.MainTrackMovementController.IsFallingState ||
                    character.MainTrackMovementController.IsJumpingToEnerbeam())
                {
                    return false;
                }
                if (character.TrackRunner.ChangingLanes == true)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Multiplies every segment's, section's and scenic piece's world matrix by the inverse of
        /// the first main segment's. That puts the first segment at the origin with no rotation,
        /// and everything else keeps its placement relative to it. For example, a first segment at
        /// z 1000 moves a segment at z 1060 to z 60. The main track must hold at least one segment.
        /// </summary>
        void PerformResetToOrigin()
        {
            Track mainTrack = m_tracks[(int)Track.Type.Main];
            Transform p_first = mainTrack.m_segments[0].transform;
            Matrix4x4 part1 = p_first.worldToLocalMatrix;

            for (int trackIndex = 0; trackIndex < m_tracks.Length; ++trackIndex)
            {
                for (int segIndex = 0; segIndex < m_tracks[trackIndex].m_segments.Count; ++segIndex)
                {
                    TrackSegment seg = m_tracks[trackIndex].m_segments[segIndex];
                    Matrix4x4 part2 = seg.transform.localToWorldMatrix;
                    Matrix4x4 part3 = part1 * part2;

                    seg.transform.position = Vector3Extensions.ExtractTranslationFromMatrix(ref part3);
                    seg.transform.rotation = QuaternionExtensions.ExtractRotationFromMatrix(ref part3);

                    // End points are regenerated because they are world positions and would
                    // otherwise still hold the old coordinates.
                    seg.GenerateEndPoints();
                }

                for (int sectionIndex = 0; sectionIndex < m_tracks[trackIndex].m_sections.Count; ++sectionIndex)
                {
                    TrackSection section = m_tracks[trackIndex].m_sections[sectionIndex];
                    Matrix4x4 part2 = section.transform.localToWorldMatrix;
                    Matrix4x4 part3 = part1 * part2;

                    section.transform.position = Vector3Extensions.ExtractTranslationFromMatrix(ref part3);
                    section.transform.rotation = QuaternionExtensions.ExtractRotationFromMatrix(ref part3);
                }
            }

            // Still use 2 part version of this as we don't need tunnel pieces as well.
            for (int scenicIndex = 0; scenicIndex < m_scenicTrack.Count; ++scenicIndex)
            {
                ScenicSegment seg = m_scenicTrack[scenicIndex];
                Matrix4x4 part2 = seg.transform.localToWorldMatrix;
                Matrix4x4 part3 = part1 * part2;

                seg.transform.position = Vector3Extensions.ExtractTranslationFromMatrix(ref part3);
                seg.transform.rotation = QuaternionExtensions.ExtractRotationFromMatrix(ref part3);
            }

            // The same matrix is broadcast so listeners can move their own objects by the same
            // shift.
            HLEventDispatch.GenerateEvent("ResetToOrigin", part1);

            m_resetToOriginPending = false;
        }

        /// <summary>
        /// Despawns from the last segment down to the given index, so the indices still to be
        /// visited stay valid. An index at or past the count removes nothing.
        /// </summary>
        void RemoveSegmentsFromTrack(Track.Type track, int initialSegmentIndex)
        {
            for (int segIndex = m_tracks[(int)track].m_segments.Count - 1; segIndex >= initialSegmentIndex; --segIndex)
            {
                m_tracks[(int)track].DespawnSegmentAtIndex(segIndex);
            }
        }

        /// <summary>
        /// Resets progress and starts the first SpawnTrack in non-blocking mode. It then evaluates
        /// every GameObjectDestroyer under this object, inactive ones included.
        /// </summary>
        void Event_InitialGameLoadComplete()
        {
            m_isReadyForRun = false;
            TrackResourcesManager.Instance.GetSpeedDescriptor().ResetProgress();
            StartCoroutine(SpawnTrack(false));

            GameObjectDestroyer[] gameObjects = gameObject.GetComponentsInChildren<GameObjectDestroyer>(true);
            for (int i = 0; i < gameObjects.Length; ++i )
            {
                if (gameObjects[i] != null)
                {
                    gameObjects[i].Evaluate();
                }
            }
        }

        void Event_PlayerStateLoadComplete(PlayerState state)
        {

        }

        /// <summary>
        /// Resetting the count makes the first enerbeam of the new run restart its generator.
        /// </summary>
        void Event_StartRunning()
        {
            m_running = true;
            m_enerbeamCount = 0;
        }

        /// <summary>
        /// Stops the per-frame updates and drops any pending origin shift. The SpawnTrack loop
        /// itself keeps running until ResetTrack.
        /// </summary>
        void Event_EndRunning(PlayerStateWriter writer, string reason)
        {
            m_running = false;
            m_resetToOriginPending = false;
        }

        void Event_ChangeZone()
        {
            StartCoroutine(ChangeZone());
        }

        // The team swap is decided: the tunnel ends, into the new runner's tutorial if it still has one to show.
        void Event_TeamSwapCharacterSelected()
        {
            Constants.CharacterDefines.Type character = Team.Instance.CurrentCharacterType;
            GenerateTunnelExit(Team.Instance.CurrentCharacter.CurrentSegment, character == Constants.CharacterDefines.Type.Knuckles && MonoSingleton<FTUEManager>.Instance.ShowKnucklesTutorial, character == Constants.CharacterDefines.Type.Shadow && MonoSingleton<FTUEManager>.Instance.ShowShadowTutorial);
        }

        /// <summary>
        /// Called when the SpawnTrack loop ends. It puts every timer, flag and side-track marker
        /// back to its starting value, returns all scenery and generated segments to their pools,
        /// then starts zone handling and a new spawn.
        /// </summary>
        void RequestResetRunning()
        {
            m_isReadyForRun = false;

            // Reset timers.
            m_junctionsTimer = 0;
            m_timeNextJunction = CalculateTimeNextJunction(0);
            m_groundRailsTimer = 0;
            m_timeNextGroundRails = CalculateTimeNextGroundRails(0);
            m_running = false;
            m_loading = false;
            m_previousSegment = null;
            m_previousSegmentWasTunnel = false;
            m_isNextSectiontJunction = false;
            m_isNextSectionTunnel = false;
            m_isNextSectionGroundRails = false;
            m_isCharacterSwapPending = false;
            m_numJunctionsBeforeForcedChange = 0;
            m_isNextJunctionForced = false;
            m_lastForkProcesedSegmentNumber = -1;
            m_railTrackStartAtMainTrackSegment = NoSegment;
            m_railTrackAproxEndsAtMainTrackSegment = NoSegment;
            m_enerbeamTrackStartAtMainTrackSegment = NoSegment;
            m_enerbeamTrackAproxEndAtMainTrackSegment = NoSegment;
            m_nextScenicNeededSegmentNumber = 0;
            m_pendingDifficulty = 1.0f;
            TrackGenerator.ChangeDifficulty(1.0f);
            TrackResourcesManager.Instance.GetSpeedDescriptor().ResetProgress();
            m_enerbeamCount = 0;

            m_maxDifficultyResetTimer = 0.0f;
            
            // Despawn all scenic because a tunnel reset moves their position as well.
            for (int index = 0; index < m_scenicTrack.Count; ++index)
            {
                m_scenicGenerator.DespawnScenic(m_scenicTrack[index]);
            }
            m_scenicTrack.Clear();

            // Reset generators to send the last segments generated into pools.
            for (int index = 0; index < m_trackGenerators.Length; ++ index)
            {
                m_trackGenerators[index].Reset(m_areTracksOrdered[index]);
            }

            StartCoroutine(ChangeZonesIfNeededAndSpawnTrack());
        }

        /// <summary>
        /// If the current zone appears in the requested list, the list is rebased at its index
        /// without reloading. Otherwise the requested zone is unloaded and loaded again. With no
        /// list stored this step is skipped. ResetRunning is raised before the blocking spawn of
        /// the new track.
        /// </summary>
        IEnumerator ChangeZonesIfNeededAndSpawnTrack()
        {
            bool needReset = true;
            if (m_zonesAfterReset != null)
            {
                for (int index = 0; index < m_zonesAfterReset.Length; ++index)
                {
                    if (m_zonesAfterReset[index].Equals(TrackResourcesManager.Instance.CurrentZoneID))
                    {
                        TrackResourcesManager.Instance.RebaseZone(index, m_zonesAfterReset);
                        needReset = false;
                        break;
                    }
                }
                if (needReset)
                {
                    // Not using change zone handler because we need to call spawn afterwards.
                    yield return StartCoroutine(TrackResourcesManager.Instance.UnLoadZone());
                    yield return StartCoroutine(TrackResourcesManager.Instance.LoadZone(m_zoneIndexAfterReset, m_zonesAfterReset));
                }
            }

            HLEventDispatch.GenerateEvent("ResetRunning");
            yield return StartCoroutine(SpawnTrack(true));
        }
        
        IEnumerator DeactivatePlaceablesOnMainTrack()
        { 
            // Wait for a couple of seconds to avoid the user seeing
            // the non-placeables getting removed.
            yield return new WaitForSeconds(2.0f);

            // We need to check numseg + 2 because we can have rails
            // and enerbeam spawning
            int numToEmpty = Mathf.Min(m_enerbeamTrackToSpawn + 2, m_tracks[(int)Track.Type.Main].m_segments.Count);

            for (int i = 0; i < numToEmpty; ++i)
            {
                m_tracks[(int)Track.Type.Main].m_segments[i].DeactivatePlaceables();
            }
            if (m_railTrackStartAtMainTrackSegment > NoSegment && m_railTrackStartAtMainTrackSegment < (m_enerbeamTrackStartAtMainTrackSegment + m_enerbeamTrackToSpawn))
            {
                m_tracks[(int)Track.Type.Rails].Clear();
                m_railTrackStartAtMainTrackSegment = NoSegment;
            }
        }

        /// <summary>
        /// Applies only to an active, fully generated enerbeam. Every main segment loses placeables
        /// in the z range from end minus the before distance to end plus the after distance. For
        /// example, end 500 with 15 and 45 gives 485 to 545.
        /// </summary>
        public void RemovePlaceablesNearEndOfEnerbeam()
        {
            if (m_enerbeamTrackStartAtMainTrackSegment > NoSegment && m_tracks[(int)Track.Type.Enerbeam].TrackLength == m_enerbeamTrackToSpawn)
            {
                TrackSegment segment = m_tracks[(int)Track.Type.Enerbeam].GetLastSegment();
                float endControlPoint = segment.EndPoints[(int)TrackSegment.Point.ControlPointOut].Location.z;

                float startBan = endControlPoint - m_enerbeamSafeLandingBefore;
                float endBan = endControlPoint + m_enerbeamSafeLandingAfter;

                for(int i = 0; i < m_tracks[(int)Track.Type.Main].m_segments.Count; i ++)
                {
                    m_tracks[(int)Track.Type.Main].m_segments[i].RemovePlaceables(startBan, endBan);
                }
            }
        }

        /// <summary>
        /// Clearing m_spawning ends the SpawnTrack loop at its next check, which leads to
        /// RequestResetRunning. A null zone list means the normal zones; passing false for standard
        /// templates leaves the main generator's template choice unchanged.
        /// </summary>
        public void ResetTrack(int zoneIndex = 0, string[] zones = null, bool useStandardTemplates = true)
        {
            m_spawning = false;

            m_zoneIndexAfterReset = zoneIndex;
            m_zonesAfterReset = zones == null ? TrackResourcesManager.s_normalZones : zones;
            if (useStandardTemplates)
            {
                Instance.GetTrackGenerator(Track.Type.Main).UseStandardTemplates(true);
            }
        }

        #endregion
    }
}
