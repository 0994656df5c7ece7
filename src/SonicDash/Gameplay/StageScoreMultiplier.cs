/*
 * Runs a timed score bonus that is chosen between tunnel events. Entering a tunnel picks one entry
 * at random from parallel inspector arrays as the pending bonus. Exiting the tunnel promotes the
 * pending bonus to the active bonus and starts the countdown. Update lowers the countdown by
 * Time.deltaTime each frame and clamps it at zero. Scoring code asks GetCurrentMultiplier for each
 * criterion and gets the bonus factor only while the countdown is positive, otherwise 1. The
 * pending and active bonuses can both be read through the properties.
 */
using System;
using UnityEngine;
using Lorsalio.Localisation;
using Lorsalio.Networking.VendorService;

namespace SonicDash.Gameplay
{
    public class StageScoreMultiplier : MonoSingleton<StageScoreMultiplier>
    {
        [SerializeField]
        Scoring.ScoreCriteria[] m_possibleCriterias = new Scoring.ScoreCriteria[] { Scoring.ScoreCriteria.RingsCollected, Scoring.ScoreCriteria.EnemiesDestroyed, Scoring.ScoreCriteria.DistanceCovered, Scoring.ScoreCriteria.Combo };
        [SerializeField]
        float[] m_possibleMultipliers = new float[] { 2, 2, 2, 2 };
        [SerializeField]
        LanguageStringIdentifier[] m_possibleCriteriasDescriptions;
        [SerializeField]
        float m_duration = 600000;


        Scoring.ScoreCriteria? m_currentScoringBonusCriteria = null;
        float m_currentScoringBonusMultiplier = 1;
        LanguageStringIdentifier m_currentCriteriaStringIdentifier;

        Scoring.ScoreCriteria? m_nextScoringBonusCriteria = null;
        float m_nextScoringBonusMultiplier = 1;
        LanguageStringIdentifier m_nextCriteriaStringIdentifier;

        /// <summary>
        /// The countdown is in Time.deltaTime units. A positive value means the active bonus
        /// applies.
        /// </summary>
        float m_durationLeft = 0;

        public float GetCurrentMultiplier(Scoring.ScoreCriteria criteria)
        {
            // A null active criterion never equals a real criterion. So an ExitTunnel with no
            // EnterTunnel before it makes this return 1.
            if(criteria == m_currentScoringBonusCriteria && m_durationLeft > 0) return m_currentScoringBonusMultiplier;
            return 1;
        }

        public Scoring.ScoreCriteria? GetCurrentCriteria { get { return m_currentScoringBonusCriteria; } }

        public LanguageStringIdentifier GetCurrentCriteriaStringIdentifier { get { return m_currentCriteriaStringIdentifier; } }

        public Scoring.ScoreCriteria? GetNextCriteria { get { return m_nextScoringBonusCriteria; } }

        public LanguageStringIdentifier GetNextCriteriaStringIdentifier { get { return m_nextCriteriaStringIdentifier; } }

        public float GetNextMultiplierValue { get { return m_nextScoringBonusMultiplier; } }

        void Start()
        {
            HLEventDispatch.RegisterInterest("EnterTunnel", this);
            HLEventDispatch.RegisterInterest("ExitTunnel", this);
        }

        void Update()
        {
            if (m_durationLeft > 0)
            {
                m_durationLeft -= Time.deltaTime;
            }
            if (m_durationLeft < 0)
            {
                m_durationLeft = 0;
            }
        }

        void SelectNextCriteria()
        {
            // The int overload of Random.Range excludes its maximum, so with four criteria pick is
            // 0 to 3. For example, pick 2 gives DistanceCovered with multiplier 2. The multiplier
            // and description arrays must be at least as long as the criteria array.
            int pick = UnityEngine.Random.Range(0, m_possibleCriterias.Length);
            m_nextScoringBonusCriteria = m_possibleCriterias[pick];
            m_nextScoringBonusMultiplier = m_possibleMultipliers[pick];
            m_nextCriteriaStringIdentifier = m_possibleCriteriasDescriptions[pick];
        }

        void Event_EnterTunnel()
        {
            SelectNextCriteria();
        }

        void Event_ExitTunnel()
        {
            m_currentScoringBonusCriteria = m_nextScoringBonusCriteria;
            m_currentScoringBonusMultiplier = m_nextScoringBonusMultiplier;
            m_currentCriteriaStringIdentifier = m_nextCriteriaStringIdentifier;
            m_durationLeft = m_duration;

            m_nextScoringBonusCriteria = null;
            m_nextScoringBonusMultiplier = 1;
        }
    }
}
