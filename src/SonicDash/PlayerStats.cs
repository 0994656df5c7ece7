/*
 * Counts what the player does. Each GenericStat raised is added to its Stat of this run
 * ("<name>_Run"), since the last revive ("_BetweenRevives") and of the whole profile
 * ("_TotalProfile"), overall and for the character running. Run counts start again at each
 * run; profile counts are kept in the player state.
 */
using System.Collections.Generic;
using SonicDash.Constants;
using SonicDash.Player;

namespace SonicDash
{
    /// <summary>
    /// Run and between-revive counts live only in m_runValues. A profile count is its PlayerState
    /// value until raised, then it lives in m_profileValues until StoreProfileStats writes it back
    /// and clears it.
    /// </summary>
    public class PlayerStats : MonoSingleton<PlayerStats>
    {
        /// <summary>
        /// Each name here is a base key. Every increase goes to all three suffixed keys, whether or
        /// not Stat lists them.
        /// </summary>
        public enum GenericStat
        {
            DistanceRun,
            TimeRun,
            Stages,
            NumberOfRuns,
            RingsCollected,
            RingsBanked,
            RingsMissedAprox,
            RSRCollected,
            RSRSpentReviving,
            OrbsCollected,
            CollectedPowerup,
            EnemiesDestroyed,
            BeeDestroyed,
            CrabDestroyed,
            MotoBugDestroyed,
            MinesDestroyed,
            UsedDash,
            DashDistance,
            SmashedObjectsDuringDash,
            RollDistance,
            JumpedObstacle,
            JumpedEnemy,
            NearMiss,
            Junctions,
            RailGrindDistance,
            RailGrindDistanceRails,
            RailGrindDistanceGround,
            EnerbeamDistance,
            DamageAvoidedDistance,
            ComboAccumulation,
            FramesDrawnRunning,
            PaidRevive,
            FreeVideoRevive,
            FreeVIPRevive,
            FreeSpriteRevive,
            FreeCharacterAbilityRevive,
            MissionsCompleted,
            MissionSkipped,
            SpritesEvolved,
            SpritesFullyEvolved,
            TurboChargeRewarded,
            CharactersUnlocked,
        }

        /// <summary>
        /// Each name must be exactly a GenericStat name followed by a suffix, because GetStat looks
        /// it up with ToString. For example, RingsCollected_Run reads the key that Add builds from
        /// "RingsCollected".
        /// </summary>
        public enum Stat
        {
            DistanceRun_Run,
            DistanceRun_TotalProfile,
            TimeRun_Run,
            Stages_Run,
            NumberOfRuns_TotalProfile,
            RingsCollected_Run,
            RingsCollected_TotalProfile,
            RingsBanked_Run,
            RingsBanked_TotalProfile,
            RSRCollected_Run,
            RSRCollected_BetweenRevives,
            RSRSpentReviving_Run,
            OrbsCollected_Run,
            CollectedPowerup_Run,
            EnemiesDestroyed_Run,
            EnemiesDestroyed_TotalProfile,
            BeeDestroyed_Run,
            CrabDestroyed_Run,
            MotoBugDestroyed_Run,
            MinesDestroyed_Run,
            UsedDash_Run,
            DashDistance_Run,
            SmashedObjectsDuringDash_Run,
            RollDistance_Run,
            JumpedObstacle_Run,
            JumpedEnemy_Run,
            NearMiss_Run,
            Junctions_Run,
            RailGrindDistance_Run,
            EnerbeamDistance_Run,
            DamageAvoidedDistance_Run,
            ComboAccumulation_Run,
            PaidRevive_Run,
            FreeVideoRevive_Run,
            FreeVIPRevive_Run,
            FreeSpriteRevive_Run,
            FreeCharacterAbilityRevive_Run,
            MissionsCompleted_TotalProfile,
            SpritesEvolved_TotalProfile,
            TurboChargeRewarded_TotalProfile,
            CharactersUnlocked_TotalProfile,
        }

        private const string RunSuffix = "_Run";
        private const string BetweenRevivesSuffix = "_BetweenRevives";
        private const string TotalProfileSuffix = "_TotalProfile";

        /// <summary>
        /// Holds both "_Run" and "_BetweenRevives" keys, each with and without a
        /// ":&lt;character&gt;" ending.
        /// </summary>
        private Dictionary<string, long> m_runValues = new Dictionary<string, long>();
        // Profile counts read from, and not yet written back to, the player state.
        private Dictionary<string, long> m_profileValues = new Dictionary<string, long>();

        protected override void Awake()
        {
            base.Awake();
            HLEventDispatch.RegisterInterest("StartRunning", this, HLEventDispatch.Priority.Highest);
            HLEventDispatch.RegisterInterest("EndRunning", this);
            HLEventDispatch.RegisterInterest("OnRevive", this);
            HLEventDispatch.RegisterInterest("PlayerStateLoadComplete", this);
        }

        public long GetStat(Stat stat)
        {
            return GetValue(stat.ToString());
        }

        public long GetStatForCharacter(Stat stat, CharacterDefines.Type character)
        {
            // The character's enum name is appended after a colon. For a character C,
            // Stat.RingsCollected_Run reads "RingsCollected_Run:C".
            return GetValue(stat + ":" + character);
        }

        public void IncreaseStatBy(GenericStat stat, long amount)
        {
            string name = stat.ToString();
            Add(name, amount);
            // With no team, or with no character chosen (None), only the overall count rises.
            if (Team.Instance != null && Team.Instance.CurrentCharacterType != CharacterDefines.Type.None)
            {
                Add(name, amount, ":" + Team.Instance.CurrentCharacterType);
            }

            // Outside a run the profile counts are saved at once; in a run they are saved when it ends.
            if (GameFlow.Instance == null || !GameFlow.Instance.RunInProgress)
            {
                using (NonCriticalPlayerStateWriter writer = new NonCriticalPlayerStateWriter())
                {
                    StoreProfileStats(writer.PlayerState);
                }
            }
        }

        public void ResetStatsPerRun()
        {
            // Only run and between-revive counts are dropped; pending profile increases stay until
            // they are stored.
            m_runValues.Clear();
        }

        private void Add(string name, long amount, string character = "")
        {
            string runKey = name + RunSuffix + character;
            string betweenKey = name + BetweenRevivesSuffix + character;
            string profileKey = name + TotalProfileSuffix + character;
            // Worked example: Add("NearMiss", 2, ":C") with "NearMiss_Run:C" at 3 stores 5, and
            // the between key rises the same way. If PlayerState holds 10 for
            // "NearMiss_TotalProfile:C", 12 is kept pending.
            m_runValues[runKey] = GetValue(runKey) + amount;
            m_runValues[betweenKey] = GetValue(betweenKey) + amount;
            // The first read of a profile key falls through to PlayerState, and after that
            // m_profileValues holds the running total, so the saved value is never added twice.
            m_profileValues[profileKey] = GetValue(profileKey) + amount;
        }

        private long GetValue(string key)
        {
            long value;
            // Run keys never contain "_TotalProfile", so the order of the two lookups does not
            // change the result.
            if (m_runValues.TryGetValue(key, out value) || m_profileValues.TryGetValue(key, out value))
            {
                return value;
            }
            // Contains is used, not EndsWith, so per-character keys such as "X_TotalProfile:C"
            // still reach the player state.
            if (key.Contains(TotalProfileSuffix) && PlayerState.Instance != null)
            {
                return PlayerState.Instance.GetStat(key);
            }
            // Run and between-revive keys that were never raised read as 0.
            return 0L;
        }

        private void StoreProfileStats(PlayerState.EditablePlayerState state)
        {
            foreach (KeyValuePair<string, long> entry in m_profileValues)
            {
                // Totals are written, not increases, so storing the same values twice gives the
                // same state.
                state.SetStat(entry.Key, entry.Value);
            }
            // Once cleared, the next read of a profile key goes to PlayerState.Instance.GetStat.
            m_profileValues.Clear();
        }

        private void Event_StartRunning()
        {
            // Run counts are cleared before NumberOfRuns is counted, and NumberOfRuns only has a
            // profile Stat.
            ResetStatsPerRun();
            IncreaseStatBy(GenericStat.NumberOfRuns, 1);
        }

        private void Event_EndRunning(PlayerStateWriter writer, string reason)
        {
            // Profile counts raised during the run go into the writer that the EndRunning event
            // passes in.
            StoreProfileStats(writer.PlayerState);
        }

        private void Event_OnRevive()
        {
            // The keys are copied first, because removing entries from a Dictionary while
            // enumerating it throws.
            List<string> keys = new List<string>(m_runValues.Keys);
            foreach (string key in keys)
            {
                if (key.Contains(BetweenRevivesSuffix))
                {
                    m_runValues.Remove(key);
                }
            }
        }

        private void Event_PlayerStateLoadComplete(PlayerState state)
        {
            // Pending profile increases are dropped so that totals are read again from the newly
            // loaded state; any increase not yet stored is lost.
            m_profileValues.Clear();
        }
    }
}
