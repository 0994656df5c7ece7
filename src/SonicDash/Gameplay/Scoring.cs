/*
 * Keeps the running score of one endless run as a sum of per-character, per-criterion totals, and
 * feeds gameplay statistics along the way. Update turns frame speed into whole distance units and
 * passes them to AddScore. AddScore applies ring multipliers, updates stats and lets the current
 * character's CharacterScore weight the points. Every addition re-sums all character totals to
 * report the gain. The StartRunning, team swap, ring banking and EndRunning handlers reset, pause,
 * bank and finalise that shared state. EndRunning grants banked rings, attaches the high-score
 * report and records a new personal best.
 */
namespace SonicDash.Gameplay {
    using System;
    using System.Linq;
    using UnityEngine;
    using SonicDash.Utils;
    using SonicDash.Constants;
    using SonicDash.UI;
    using SonicDash.UI.Content;
    using SonicDash.Player;
    using SonicDash.Inventory;
    using SonicDash.Sprites;

    public class Scoring : MonoSingleton<Scoring> {
        /// <summary>
        /// Upper bound on the factor that Event_StartBankRings applies to held rings. The factor
        /// otherwise follows the number of stages run this run.
        /// </summary>
        public int m_maxRingsBankingMultiplier = 5;

        public enum ScoreCriteria {
            DistanceCovered = 0,
            RingsCollected = 1,
            OrbsCollected = 2,
            EnemiesDestroyed = 3,
            ObstacleDestroyed = 4,
            DashPadHit = 5,
            SpringHit = 6,
            NearMiss = 7,
            Combo = 8,
            Hoop = 9,
            Touchdown = 10,
            Smash = 11,
            Mine = 12,
            BossMine = 13
        };
        /// <summary>
        /// Serialized points per unit for each criterion, indexed by the enum's integer value;
        /// GetBaseScoreValue guards against an array shorter than the enum.
        /// </summary>
        [SerializeField] private float[] m_baseScoreValues = new float[EnumUtilities.GetCount<ScoreCriteria>()];
        private const string BestScoreProperty = "Best_Score";
        private const string ExperiencePointsProperty = "Experience_Points";
        /// <summary>
        /// Cached sum of every character's floored totals. Only RecalculateCurrentScore and
        /// Event_StartRunning write it.
        /// </summary>
        private long m_currentScore = 0L;

        /// <summary>
        /// Starts with an empty handler, so the two invocations below never need a null check. The
        /// arguments are the criterion, the quantity and the integer gain.
        /// </summary>
        public event Action<ScoreCriteria, float, int> OnScoreAdded = (a, b, c) => { };

        /// <summary>
        /// Read once at run start and added into every multiplier sum until the next run starts.
        /// </summary>
        public float TurboBoostScoreForThisRunOnly { get; private set; }
        public bool NewBestScore { get; private set; }
        public long PreviousBestScore { get; private set; }
        public int CurrentHeldRings { get; private set; }
        public void ResetCurrentHeldRings() {
            CurrentHeldRings = 0;
        }

        private float m_pendingTime = 0f;
        private float m_pendingDistance = 0f;
        private bool m_swapping = false;
        private bool m_running = false;
        /// <summary>
        /// Both arrays are indexed by the integer value of CharacterDefines.Type and sized to the
        /// number of enum values, so every character type has a slot.
        /// </summary>
        private CharacterScore[] m_preRunCharacterScores = new CharacterScore[Enum.GetValues(typeof(CharacterDefines.Type)).Length];
        private CharacterScore[] m_characterScores = new CharacterScore[Enum.GetValues(typeof(CharacterDefines.Type)).Length];
        private TeamSnapshot m_startingTeamSnapshot;

        public long GetTotalScore() {
            return m_currentScore;
        }

        /// <summary>
        /// Sums one criterion across all characters who scored this run, using each character's
        /// floored value; slots that were never created count as zero.
        /// </summary>
        public long GetTotalScoreFromCriteria(ScoreCriteria criteria) {
            long totalScoreFromCriteria = 0L;
            for (int i = 0; i < m_characterScores.Length; ++i) {
                var score = m_characterScores[i];
                if (score != null) {
                    totalScoreFromCriteria += score.GetScore((int)criteria);
                }
            }

            return totalScoreFromCriteria;
        }

        public long GetCharacterScore(CharacterDefines.Type character) {
            if (m_characterScores[(int)character] != null) {
                return m_characterScores[(int)character].TotalScore();
            }

            return 0L;
        }

        public long GetCharacterScoreComponent(CharacterDefines.Type character, ScoreCriteria criteria) {
            if (m_characterScores[(int)character] != null) {
                return m_characterScores[(int)character].GetScore((int)criteria);
            }

            return 0L;
        }

        /// <summary>
        /// Compares against the stored best, which only changes in Event_EndRunning. During a run
        /// this is true only when the score exactly equals the previous best.
        /// </summary>
        public bool CurrentScoreIsBestScore() {
            return m_currentScore == BestScore();
        }

        public TeamSnapshot GetStartingTeamSnapshot() {
            return m_startingTeamSnapshot;
        }

        /// <summary>
        /// Points come from the caller's per-unit value instead of the serialized base value, and
        /// smash/mine remapping does not happen here. It relies on the current character's slot
        /// having been created by Event_StartRunning or Event_EndTeamSwap.
        /// </summary>
        public int AddSpecificScoreBeforeMultipliers(ScoreCriteria criteria, float quantity, float scorePerQuantityUnit) {
            long oldScore = m_currentScore;
            m_characterScores[(int)Team.Instance.CurrentCharacterType].AddSpecific(criteria, quantity, scorePerQuantityUnit);
            RecalculateCurrentScore();

            // The gain is the difference of re-summed floored totals. A fractional addition may
            // show 0 now and contribute to a later gain once the total crosses an integer.
            int gainedScore = (int)(m_currentScore - oldScore);
            FloatingScoreManager.Instance.ShowScore(gainedScore, criteria);
            OnScoreAdded(criteria, quantity, gainedScore);

            return gainedScore;
        }

        /// <summary>
        /// Central entry for gameplay scoring. It adjusts ring quantities, updates stats, creates
        /// the character's slot if needed, adds weighted points and reports the resulting integer
        /// gain.
        /// </summary>
        public void AddScore(ScoreCriteria criteria, float quantity) {
            if (criteria == ScoreCriteria.RingsCollected) {
                float ringMultiplier = 1f;
                SpriteInstance instance;
                var ringMultiplierBehaviour = SpriteInventory.Instance.GetEquippedBehaviour<SonicDash.SpriteBehaviour.RingMultiplierBehaviour>(out instance);
                if (ringMultiplierBehaviour) {
                    ringMultiplier = ringMultiplierBehaviour.GetMultiplier(instance);
                }

                // Example: 3 rings with a 1.5 multiplier becomes 4.5. Held rings and the stat get
                // the truncated 4, while scoring below uses the full 4.5.
                quantity *= ringMultiplier;

                CurrentHeldRings += (int)quantity;
                  PlayerStats.Instance.IncreaseStatBy(PlayerStats.GenericStat.RingsCollected, (long)quantity);
                }
                if (criteria == ScoreCriteria.OrbsCollected) {
                    PlayerStats.Instance.IncreaseStatBy(PlayerStats.GenericStat.OrbsCollected, (long)quantity);
                }
                long oldScore = m_currentScore;
                if (m_characterScores[(int)Team.Instance.CurrentCharacterType] == null) {
                    m_characterScores[(int)Team.Instance.CurrentCharacterType] = new CharacterScore(Team.Instance.CurrentCharacter);
                }

                // Smash and Mine points are stored under ObstacleDestroyed, so those two criteria
                // keep no totals of their own. The floating score and OnScoreAdded still receive
                // the original criterion.
                if (criteria == ScoreCriteria.Smash || criteria == ScoreCriteria.Mine) {
                    m_characterScores[(int)Team.Instance.CurrentCharacterType].Add(ScoreCriteria.ObstacleDestroyed, quantity);
                } else {
                    m_characterScores[(int)Team.Instance.CurrentCharacterType].Add(criteria, quantity);
                }

                RecalculateCurrentScore();
                int gainedScore = (int)(m_currentScore - oldScore);
                FloatingScoreManager.Instance.ShowScore(gainedScore, criteria);
                OnScoreAdded(criteria, quantity, gainedScore);
        }

        public long BestScore() {
            return PlayerState.Instance.BestScore;
        }

        public float GetBaseScoreValue(ScoreCriteria criteria) {
            int c = (int)criteria;
            // Returns 1.0 for any criterion beyond the serialized array, for example an array left
            // shorter than the enum in the inspector.
            return c < m_baseScoreValues.Length ? m_baseScoreValues[c] : 1.0f;
        }

        public float TeamScoreMultiplier() {
            return 1f;
        }

        /// <summary>
        /// These subscriptions drive the Event_ handlers below. EndRunning has the highest priority
        /// and ExitTunnel high priority.
        /// </summary>
        protected void OnEnable() {
            HLEventDispatch.RegisterInterest("StartRunning", this);
            HLEventDispatch.RegisterInterest("EndRunning", this, HLEventDispatch.Priority.Highest);
            HLEventDispatch.RegisterInterest("StartTeamSwap", this);
            HLEventDispatch.RegisterInterest("EndTeamSwap", this);
            HLEventDispatch.RegisterInterest("StartBankRings", this);
            HLEventDispatch.RegisterInterest("ExitTunnel", this, HLEventDispatch.Priority.High);
        }

        protected void Update() {
            Team team = Team.Instance;
            // Scoring and run stats accrue only while a run is active, no team swap is in
            // progress, and the current segment allows scoring. Each check guards the dereference
            // that follows it.
            if (m_running && !m_swapping && team != null && team.CurrentCharacter != null && team.CurrentCharacter.CurrentSegment != null && !team.CurrentCharacter.CurrentSegment.SuppressScoring) {
                // World distance moved this frame: track speed times the movement controller's
                // speed multiplier times frame time.
                float dist = Team.Instance.CurrentCharacter.TrackRunner.CurrentSpeed * Team.Instance.CurrentCharacter.MainTrackMovementController.SpeedMultiplier * Time.deltaTime;

                m_pendingTime += Time.deltaTime;
                // Whole milliseconds go to the stat and the remainder carries over. Example:
                // 0.0167 s gives 16 ms, and 0.0007 s is kept for the next frame.
                if (m_pendingTime > 0.001) {
                    var millis = Mathf.FloorToInt(m_pendingTime * 1000);
                    PlayerStats.Instance.IncreaseStatBy(PlayerStats.GenericStat.TimeRun, millis);
                    m_pendingTime -= millis / 1000f;
                }

                PlayerStats.Instance.IncreaseStatBy(PlayerStats.GenericStat.FramesDrawnRunning, 1);
                m_pendingDistance += dist;
                // Distance is scored only in whole units, and only once the pending amount exceeds
                // 1. Example: 0.6 then 0.7 gives 1.3, so 1 unit is scored and 0.3 is kept; exactly
                // 1.0 waits for the next frame.
                if (m_pendingDistance > 1f) {
                    int distToAdd = Mathf.FloorToInt(m_pendingDistance);
                    AddScore(ScoreCriteria.DistanceCovered, distToAdd);

                    // Rail and enerbeam distance are mutually exclusive here, and rail distance is
                    // further split by whether the track type is Rails.
                    if (Team.Instance.CurrentCharacter.isOnRails()) {
                        PlayerStats.Instance.IncreaseStatBy(PlayerStats.GenericStat.RailGrindDistance, distToAdd);
                        if (Team.Instance.CurrentCharacter.CurrentTrack.TrackType == SonicDash.Track.Track.Type.Rails) {
                            PlayerStats.Instance.IncreaseStatBy(PlayerStats.GenericStat.RailGrindDistanceRails, distToAdd);
                        } else {
                            PlayerStats.Instance.IncreaseStatBy(PlayerStats.GenericStat.RailGrindDistanceGround, distToAdd);
                        }
                    } else if (Team.Instance.CurrentCharacter.isOnEnerbeam()) {
                        PlayerStats.Instance.IncreaseStatBy(PlayerStats.GenericStat.EnerbeamDistance, distToAdd);
                    }

                    PlayerStats.Instance.IncreaseStatBy(PlayerStats.GenericStat.DistanceRun, distToAdd);
                    // Dashing takes precedence over rolling, so a frame's distance counts toward
                    // at most one of the two.
                    if (Dashing.Instance.IsDashing) {
                        PlayerStats.Instance.IncreaseStatBy(PlayerStats.GenericStat.DashDistance, distToAdd);
                    } else if (Team.Instance.CurrentCharacter.MainTrackMovementController.IsRolling) {
                        PlayerStats.Instance.IncreaseStatBy(PlayerStats.GenericStat.RollDistance, distToAdd);
                    }
                    PlayerStats.Instance.IncreaseStatBy(PlayerStats.GenericStat.DamageAvoidedDistance, distToAdd);

                    m_pendingDistance -= distToAdd;
                }
            }
        }

        protected virtual void Start() {
            HLEventDispatch.RegisterInterest("PlayerStateCreated", this, HLEventDispatch.Priority.Highest);
        }

        /// <summary>
        /// Rebuilds the total from scratch rather than adding the latest gain, so the cached total
        /// always matches the sum of floored per-criterion values.
        /// </summary>
        private void RecalculateCurrentScore() {
            long newTotal = 0L;
            for (int i = 0; i < m_characterScores.Length; ++i) {
                var charScore = m_characterScores[i];
                if (charScore != null) {
                    newTotal += charScore.TotalScore();
                }
            }

            m_currentScore = newTotal;
        }

        private void BankRings() {
            BankRingsAmount(CurrentHeldRings);
        }

        /// <summary>
        /// Adds the given amount to the banked stat and then clears held rings, whatever the
        /// amount, so banking twice in a row adds the second time only what the caller passes.
        /// </summary>
        public void BankRingsAmount(int amount) {
            PlayerStats.Instance.IncreaseStatBy(PlayerStats.GenericStat.RingsBanked, amount);
            ResetCurrentHeldRings();
        }

        /// <summary>
        /// Run reset: clears the score, carry-overs and every character slot, and records the best
        /// score from before the run. It then creates the starting character's slot, shows the
        /// floating score page, snapshots the team and samples the turbo multiplier for this run.
        /// </summary>
        private void Event_StartRunning() {
            m_running = true;
            m_currentScore = 0L;
            m_pendingDistance = m_pendingTime = 0f;
            for (int i = 0; i < m_characterScores.Length; ++i) {
                m_characterScores[i] = null;
            }

            PreviousBestScore = PlayerState.Instance.BestScore;
            AddCurrentCharacter();
            PreRunSnapshotCurrentCharacter();

            OverlaySystem.Instance.ShowPage(OverlayPageIdentifier.ingame_floating_score);

            m_startingTeamSnapshot = new TeamSnapshot();
            m_startingTeamSnapshot.SnapshotCurrentTeam();

            TurboBoostScoreForThisRunOnly = TurboCharger.Instance.GetCurrentTurboChargeAdditionalMultiplier();
        }

        /// <summary>
        /// Held rings are banked before the RingsBanked_Run stat is read, so the reward is granted
        /// after that final banking.
        /// </summary>
        private void Event_EndRunning(PlayerStateWriter writer, string reason) {
            BankRings();
            m_running = false;
            var context = new Vendor.RewardContext("GoldRing");
            context.Quantity = (int)PlayerStats.Instance.GetStat(PlayerStats.Stat.RingsBanked_Run);
            Vendor.Instance.RewardContent(context, writer, null, "GoldRingsCollected");

            long finalScore = GetTotalScore();
            CTNetTypes.PlayerSnapshot startingSnapshot = GetStartingTeamSnapshot().toServerSnapshot();
              // The score report pairs the final score with the team as it was at run start, not
              // after any swaps.
              CTNetTypes.HiScoreReport hiScore = new CTNetTypes.HiScoreReport();
          hiScore.Score = finalScore;
            hiScore.Snapshot = startingSnapshot;
            writer.AttachHiScoreData(hiScore);

            // Strictly greater, so tying the best does not count. PreviousBestScore is reassigned
            // the stored best before the new best is written through the writer.
            NewBestScore = finalScore > PlayerState.Instance.BestScore;
            
            if (NewBestScore) {
                this.PreviousBestScore = PlayerState.Instance.BestScore;
                writer.PlayerState.SetBestScore(finalScore, startingSnapshot);
            }

            if (LeaderboardsMenu.Instance != null) {
                LeaderboardController.Instance.RequestFetchFriendsLeaderboard(0f);
            }
        }

        /// <summary>
        /// Each tunnel exit ends a stage for telemetry and adds one to the Stages stat.
        /// </summary>
        private void Event_ExitTunnel() {
            SonicDash.Analytics.Telemetry.A7_RunStageEnd(false);
            PlayerStats.Instance.IncreaseStatBy(PlayerStats.GenericStat.Stages, 1);
        }

        /// <summary>
        /// While swapping, Update adds no distance or run stats. Ending the swap makes sure the
        /// incoming character has a score slot.
        /// </summary>
        private void Event_StartTeamSwap() {
            m_swapping = true;
        }

        private void Event_EndTeamSwap() {
            m_swapping = false;
            AddCurrentCharacter();
        }

        /// <summary>
        /// Held rings are multiplied by the number of stages run this run, counting the one this
        /// tunnel ends, capped at m_maxRingsBankingMultiplier. Example: 12 rings at the end of the
        /// third stage with a cap of 5 gives 36. The animation is told at most 30, and the full 36
        /// is then banked.
        /// </summary>
        private void Event_StartBankRings() {
            if (CurrentHeldRings != 0) {
                CurrentHeldRings *= Math.Min(m_maxRingsBankingMultiplier, (int)PlayerStats.Instance.GetStat(PlayerStats.Stat.Stages_Run) + 1);
                Team.Instance.CurrentCharacter.AnimationController.BankRings(CurrentHeldRings > 30 ? 30 : CurrentHeldRings);
                OverlaySystem.Instance.ShowPage(OverlayPageIdentifier.ingame_ringsbanked);
            }

            BankRings();
        }

        /// <summary>
        /// Slots are created once per character per run and kept, so a character who swaps out and
        /// back in keeps accumulating into the same totals.
        /// </summary>
        private void AddCurrentCharacter() {
            if (m_characterScores[(int)Team.Instance.CurrentCharacterType] == null) {
                m_characterScores[(int)Team.Instance.CurrentCharacterType] = new CharacterScore(Team.Instance.CurrentCharacter);
            }
        }

        private void PreRunSnapshotCurrentCharacter() {
            for (int i = 0; i < m_preRunCharacterScores.Length; ++i) {
                m_preRunCharacterScores[i] = null;
            }

            if (m_preRunCharacterScores[(int)Team.Instance.CurrentCharacterType] == null) {
                m_preRunCharacterScores[(int)Team.Instance.CurrentCharacterType] =
                    new CharacterScore(Team.Instance.CurrentCharacter);
            }
        }

        /// <summary>
        /// Sets the global multiplier to 1 on the new player state. That multiplier is added into
        /// the multiplier sum in CharacterScore.
        /// </summary>
        private void Event_PlayerStateCreated(PlayerStateWriter writer) {
            writer.PlayerState.SetGlobalMultiplier(1f);
        }

        /// <summary>
        /// Per-character accumulator that keeps two arrays indexed by criterion. One holds the raw
        /// quantities and the other the weighted points, stored as floats so that fractional points
        /// build up between floors.
        /// </summary>
        public class CharacterScore {
            private float[] m_scoringEventsAmount = new float[EnumUtilities.GetCount<ScoreCriteria>()];
            private float[] m_scoringEventsValues = new float[EnumUtilities.GetCount<ScoreCriteria>()];

            public CharacterScore(SonicDash.Player.Character character) {
            }

            /// <summary>
            /// Same weighting as Add, but points per unit come from the caller instead of
            /// GetBaseScoreValue.
            /// </summary>
            public void AddSpecific(ScoreCriteria criteria, float quantity, float scorePerQuantityUnit) {
                m_scoringEventsAmount[(int)criteria] += quantity;

                float doubler = 1f;
                if (Team.Instance.CurrentCharacter.IsInScoreDoublerMode()) {
                    doubler *= 2f;
                }

                SpriteInstance instance;
                var globalMult = SpriteInventory.Instance.GetEquippedBehaviour<SonicDash.SpriteBehaviour.GlobalMultiplierBehaviour>(out instance);
                float currentSpriteMultiplier = 0f;
                if (globalMult != null) {
                    currentSpriteMultiplier = globalMult.GetExtraMultiplier(instance);
                }
                // The multipliers are added, not multiplied, and the doubler then scales the sum.
                // Example: a global multiplier of 1, a sprite bonus of 0.5 and turbo 0 give 1.5,
                // or 3 while in score-doubler mode.
                doubler *= PlayerState.Instance.GlobalMultiplier + currentSpriteMultiplier + Gameplay.Scoring.Instance.TurboBoostScoreForThisRunOnly;
                doubler *= StageScoreMultiplier.Instance.GetCurrentMultiplier(criteria);

                float upgradableMultiplier = 1f;
                if (CharacterAbilityLevels.Instance != null) {
                    for (int i = 0; i < 3; ++i) {
                        CharacterDefines.Type character = Team.Instance.GetCharacterType(i);
                        // Each of the three team slots adds its upgrade bonus above 1, and Unknown
                        // slots add nothing. Example: levels of 1.2 and 1.1 plus one Unknown slot
                        // give 1 + 0.2 + 0.1 = 1.3.
                        upgradableMultiplier += character == CharacterDefines.Type.Unknown ? 0f : (CharacterAbilityLevels.Instance.GetUpgradableMultiplier(character, criteria) - 1f);
                    }
                }

                m_scoringEventsValues[(int)criteria] += quantity * scorePerQuantityUnit * upgradableMultiplier * doubler;
            }

            /// <summary>
            /// The multipliers are taken at the moment of the event and baked into the stored
            /// points, so later multiplier changes never alter points already earned.
            /// </summary>
            public void Add(ScoreCriteria criteria, float quantity) {
                m_scoringEventsAmount[(int)criteria] += quantity;

                float doubler = 1f;

                if (Team.Instance.CurrentCharacter.IsInScoreDoublerMode()) {
                    doubler *= 2f;
                }

                SpriteInstance instance;
                var globalMult = SpriteInventory.Instance.GetEquippedBehaviour<SonicDash.SpriteBehaviour.GlobalMultiplierBehaviour>(out instance);
                float currentSpriteMultiplier = 0f;
                if (globalMult != null) {
                    currentSpriteMultiplier = globalMult.GetExtraMultiplier(instance);
                }
                doubler *= PlayerState.Instance.GlobalMultiplier + currentSpriteMultiplier + Gameplay.Scoring.Instance.TurboBoostScoreForThisRunOnly;
                doubler *= StageScoreMultiplier.Instance.GetCurrentMultiplier(criteria);

                float upgradableMultiplier = 1f;
                if (CharacterAbilityLevels.Instance != null) {
                    for (int i = 0; i < 3; ++i) {
                        CharacterDefines.Type character = Team.Instance.GetCharacterType(i);
                        upgradableMultiplier += character == CharacterDefines.Type.Unknown ? 0f : (CharacterAbilityLevels.Instance.GetUpgradableMultiplier(character, criteria) - 1f);
                    }
                }

                // Example: 10 units at a base value of 2, an upgradable multiplier of 1.3 and a
                // doubler of 3 add 10 × 2 × 1.3 × 3 = 78 points.
                m_scoringEventsValues[(int)criteria] += quantity * Scoring.Instance.GetBaseScoreValue(criteria) * upgradableMultiplier * doubler;
            }

            public long GetScoringEventsAmount(ScoreCriteria criteria) {
                // Amounts are rounded to the nearest whole number, while points in GetScore are
                // floored.
                return (long)Math.Round(m_scoringEventsAmount[(int)criteria]);
            }

            public void ResetScore(ScoreCriteria criteria) {
                m_scoringEventsAmount[(int)criteria] = 0f;
                m_scoringEventsValues[(int)criteria] = 0f;
            }

            /// <summary>
            /// Floors a single criterion. Fractions therefore never combine across criteria: 0.6 in
            /// each of two criteria totals 0, not 1.
            /// </summary>
            public long GetScore(int criteria) {
                return (long)Math.Floor(m_scoringEventsValues[criteria]);
            }

            public long TotalScore() {
                long scoreTotal = 0L;
                for (int i = 0; i < m_scoringEventsValues.Length; ++i) {
                    scoreTotal += GetScore(i);
                }

                return scoreTotal;
            }
        }
    }
}
