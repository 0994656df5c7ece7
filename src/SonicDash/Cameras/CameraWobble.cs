/*
 * Shakes the game camera. It sits on the camera object under the CameraController, whose pose it
 * offsets locally; WobbleCamera starts a shake that dies away over m_wobbleTime.
 */
using UnityEngine;

namespace SonicDash.Cameras
{
    public class CameraWobble : MonoBehaviour
    {
        [SerializeField] private float m_wobbleTime = 0.5f;
        [SerializeField] private float m_wobbleFrequency = 30.0f;
        [SerializeField] private float m_wobbleScale = 0.05f;

        /// <summary>
        /// This is the most recently woken wobble. WobbleCamera acts only on it and does nothing
        /// when there is none.
        /// </summary>
        private static CameraWobble s_instance;

        private float m_strength;
        private float m_timeLeft;

        /// <summary>
        /// Each call restarts the shake at full length with the new strength, replacing any shake
        /// still running rather than adding to it.
        /// </summary>
        public static void WobbleCamera(float strength)
        {
            if (s_instance != null)
            {
                s_instance.m_strength = strength;
                s_instance.m_timeLeft = s_instance.m_wobbleTime;
            }
        }

        private void Awake()
        {
            s_instance = this;
        }

        private void OnDestroy()
        {
            // The field is cleared only while it still points here, so destroying an older wobble
            // cannot drop a newer one.
            if (s_instance == this)
            {
                s_instance = null;
            }
        }

        private void LateUpdate()
        {
            // Once the shake has ended, the offset is reset every frame so the camera sits exactly
            // at its parent's pose.
            if (m_timeLeft <= 0.0f)
            {
                transform.localPosition = Vector3.zero;
                return;
            }

            m_timeLeft = Mathf.Max(m_timeLeft - Time.deltaTime, 0.0f);
            // The amplitude falls linearly to zero. With the defaults and a strength of 2, it is 2
            // × 0.05 × 1 = 0.1 at the start and 0.05 halfway through.
            float amplitude = m_strength * m_wobbleScale * (m_timeLeft / m_wobbleTime);
            float phase = m_timeLeft * m_wobbleFrequency;
            // The vertical wave runs at 1.3 times the horizontal frequency, so the two axes drift
            // out of step. Depth is never offset.
            transform.localPosition = new Vector3(Mathf.Sin(phase) * amplitude, Mathf.Sin(phase * 1.3f) * amplitude, 0.0f);
        }
    }
}
