/*
 * The full-screen fade to white between menu pages. StartTransition runs the bloom up to white over
 * the given seconds; unless told to stop at white it then runs back down over the same time.
 * FinishTransition runs it back down from wherever it is. Real time is used, so it also runs while
 * the game is paused.
 */
using UnityEngine;

namespace SonicDash.UI
{
    public class MenuBloomTransition : MonoSingleton<MenuBloomTransition>
    {
        private float m_seconds;
        private bool m_stopAtWhite;
        private float m_direction;

        /// <summary>
        /// How white the screen is, from 0 (no bloom) to 1 (all white).
        /// </summary>
        public float Bloom { get; private set; }

        public void StartTransition(float seconds, bool stopAtWhite)
        {
            m_seconds = seconds;
            m_stopAtWhite = stopAtWhite;
            m_direction = 1.0f;
        }

        public void FinishTransition()
        {
            m_direction = -1.0f;
        }

        private void Update()
        {
            if (m_direction == 0.0f)
            {
                return;
            }
            float step = m_seconds > 0.0f ? Time.unscaledDeltaTime / m_seconds : 1.0f;
            Bloom = Mathf.Clamp01(Bloom + m_direction * step);
            if (m_direction > 0.0f && Bloom >= 1.0f)
            {
                m_direction = m_stopAtWhite ? 0.0f : -1.0f;
            }
            else if (m_direction < 0.0f && Bloom <= 0.0f)
            {
                m_direction = 0.0f;
            }
        }
    }
}
