/*
 * Shows the points just gained as short-lived "+N" lines on the in-run floating score overlay.
 * Distance points come every frame and are left out.
 */
using System.Collections.Generic;
using SonicDash.Gameplay;
using UnityEngine;
using UnityEngine.UI;

namespace SonicDash.UI.Content
{
    /// <summary>
    /// Each gain shown becomes an entry with its own countdown, starting at m_displayTime seconds.
    /// Update takes the frame time off every entry and drops those at or below zero. After each
    /// change, the label is rebuilt with one entry per line, oldest first. With the default of 1.0,
    /// a "+50" stays for about sixty frames at 60 fps.
    /// </summary>
    public class FloatingScoreManager : MonoSingleton<FloatingScoreManager>
    {
        private class FloatingScore
        {
            public string m_text;
            public float m_timeLeft;
        }

        [SerializeField] private Text m_label;
        [SerializeField] private float m_displayTime = 1.0f;

        private readonly List<FloatingScore> m_scores = new List<FloatingScore>();

        public void ShowScore(int score, Scoring.ScoreCriteria criteria)
        {
            if (score <= 0 || criteria == Scoring.ScoreCriteria.DistanceCovered)
            {
                return;
            }

            m_scores.Add(new FloatingScore { m_text = "+" + score, m_timeLeft = m_displayTime });
            UpdateLabel();
        }

        private void Update()
        {
            // With no entries the label is left alone, so an empty label is not rewritten every
            // frame.
            if (m_scores.Count == 0)
            {
                return;
            }

            // Walking backwards lets RemoveAt drop an entry without skipping the one after it.
            for (int i = m_scores.Count - 1; i >= 0; --i)
            {
                m_scores[i].m_timeLeft -= Time.deltaTime;
                if (m_scores[i].m_timeLeft <= 0.0f)
                {
                    m_scores.RemoveAt(i);
                }
            }

            UpdateLabel();
        }

        private void UpdateLabel()
        {
            if (m_label != null)
            {
                m_label.text = string.Join("\n", m_scores.ConvertAll(s => s.m_text));
            }
        }
    }
}
