/*
 * Sets up the rings-banked overlay. Show takes the held rings from Scoring and a multiplier of
 * stages run plus one, capped at Scoring's maximum, then builds the "x" labels and the ring count
 * before the multiplier. The two IfNeeded methods fire the increased or capped UnityEvent from
 * those values.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Lorsalio.Localisation;
using SonicDash.Achievements;

namespace SonicDash.UI.Content
{
    public class RingsBanked : OverlayPage
    {
        [DefaultPropertyValue(1234)]
        public int m_ringsBanked = 0;
        [DefaultPropertyValue(321)]
        public int m_ringsbeforeMultiplier = 0;
        private int m_multiplierValue;
        private int m_previousMultiplierValue;
        [DefaultPropertyValue("x3")]
        public string m_multiplierUsed = "x0";
        [DefaultPropertyValue("x2")]
        public string m_multiplierPrevious = "x0";

        [SerializeField]
        public UnityEvent m_onMultiplierIncreased = new UnityEvent();
        [SerializeField]
        public UnityEvent m_onMultiplierCapped = new UnityEvent();

        private int m_maxMultiplier = 5;

        public override void Show(object parameters)
        {
            if (Gameplay.Scoring.Instance != null)
            {
                m_maxMultiplier = Gameplay.Scoring.Instance.m_maxRingsBankingMultiplier;
            }

            m_ringsBanked = Gameplay.Scoring.Instance.CurrentHeldRings;
            // With 2 stages run this gives 3, so the labels read x3 and x2, and 1234 banked rings
            // give 1234 / 3 = 411 by integer division.
            m_multiplierValue = (int)PlayerStats.Instance.GetStat(PlayerStats.Stat.Stages_Run) + 1;

            base.Show(parameters);

            // Past the cap, both values equal the maximum, so UpdateMultiplierLabelIfNeeded fires
            // nothing. With 0 stages run, the previous value is held at 1.
            if (m_multiplierValue > m_maxMultiplier)
            {
                m_multiplierValue = m_maxMultiplier;
                m_previousMultiplierValue = m_maxMultiplier;
                m_onMultiplierCapped.Invoke();
            }
            else
            {
                m_previousMultiplierValue = System.Math.Max(1, m_multiplierValue - 1);
            }

            m_multiplierPrevious = "x" + m_previousMultiplierValue;
            m_multiplierUsed = "x" + m_multiplierValue;
            m_ringsbeforeMultiplier = m_ringsBanked / m_multiplierValue;
        }

        public void UpdateMultiplierLabelIfNeeded()
        {
            if (m_multiplierValue > 1 && m_multiplierValue != m_previousMultiplierValue)
            {
                m_onMultiplierIncreased.Invoke();
            }
        }

        /// <summary>
        /// Fires whenever the multiplier equals the maximum, including when it got there without
        /// clamping.
        /// </summary>
        public void ShowMaxedMultiplierIfNeeded()
        {
            if (m_multiplierValue == m_maxMultiplier)
            {
                m_onMultiplierCapped.Invoke();
            }
        }
    }
}
