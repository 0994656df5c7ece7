/*
 * Plays the game's music on one looping AudioSource: moves between the menu, zone and junction
 * tracks with a fade out and in, and changes the music's volume for a while (fading back after).
 */
using System.Collections;
using UnityEngine;

namespace SonicDash.Audio
{
    public class MusicManager : MonoSingleton<MusicManager>
    {
        [SerializeField]
        private AudioClip m_menuMusic;
        [SerializeField]
        private AudioClip m_zoneMusic;
        [SerializeField]
        private AudioClip m_junctionMusic;

        /// <summary>
        /// The same source plays every track and carries the volume for transitions and volume
        /// changes alike.
        /// </summary>
        private AudioSource m_source;
        /// <summary>
        /// Handles kept so that a new request can stop the one still running; a transition and a
        /// volume change can both run at once and both write the volume.
        /// </summary>
        private Coroutine m_volumeChange;
        private Coroutine m_transition;

        protected override void Awake()
        {
            base.Awake();
            m_source = GetComponent<AudioSource>();
            if (m_source == null)
            {
                m_source = gameObject.AddComponent<AudioSource>();
            }
            m_source.loop = true;
        }

        /// <summary>
        /// Starts the change at once; the enumerator returned waits for it to finish.
        /// </summary>
        public IEnumerator ChangeVolumeOfCurrentMusic(float targetVolume, float fadeTime, float changeDuration, float fadeTimeAfterDuration)
        {
            if (m_volumeChange != null)
            {
                // Stopping an earlier change part way also skips its fade back, so the earlier
                // volume is lost and this change starts from wherever the volume is now.
                StopCoroutine(m_volumeChange);
            }
            m_volumeChange = StartCoroutine(ChangeVolume(targetVolume, fadeTime, changeDuration, fadeTimeAfterDuration));
            // The change is already running; the enumerator only lets a caller yield until it
            // ends, and the change goes on even if the enumerator is discarded.
            return WaitFor(m_volumeChange);
        }

        public void TransitionCurrentMusicToMenuMusic(float targetVolume, float fadeOutTime, float fadeInTime)
        {
            StartTransition(m_menuMusic, targetVolume, fadeOutTime, fadeInTime);
        }

        public void TransitionCurrentMusicToZoneMusic(float targetVolume, float fadeOutTime, float fadeInTime)
        {
            StartTransition(m_zoneMusic, targetVolume, fadeOutTime, fadeInTime);
        }

        public void TransitionCurrentMusicToJunctionMusic(float targetVolume, float fadeOutTime, float fadeInTime)
        {
            StartTransition(m_junctionMusic, targetVolume, fadeOutTime, fadeInTime);
        }

        private void StartTransition(AudioClip clip, float targetVolume, float fadeOutTime, float fadeInTime)
        {
            if (m_transition != null)
            {
                StopCoroutine(m_transition);
            }
            m_transition = StartCoroutine(Transition(clip, targetVolume, fadeOutTime, fadeInTime));
        }

        private IEnumerator Transition(AudioClip clip, float targetVolume, float fadeOutTime, float fadeInTime)
        {
            // The old clip fades out to silence before the new clip is swapped in and started, so
            // the change of track is not heard.
            yield return Fade(0.0f, fadeOutTime);
            m_source.clip = clip;
            m_source.Play();
            yield return Fade(targetVolume, fadeInTime);
        }

        // Fades to the target; after changeDuration (when above zero) fades back to the volume it had.
        private IEnumerator ChangeVolume(float targetVolume, float fadeTime, float changeDuration, float fadeTimeAfterDuration)
        {
            // This is read before the fade, so a change started while another fade is running
            // later returns to that fade's midway volume.
            float previousVolume = m_source.volume;
            yield return Fade(targetVolume, fadeTime);
            if (changeDuration > 0.0f)
            {
                yield return new WaitForSecondsRealtime(changeDuration);
                yield return Fade(previousVolume, fadeTimeAfterDuration);
            }
        }

        private IEnumerator Fade(float targetVolume, float time)
        {
            float startVolume = m_source.volume;
            // Unscaled time keeps the fade going while the game's time scale is 0; a time of 0 or
            // less skips the loop and sets the target at once.
            for (float elapsed = 0.0f; elapsed < time; elapsed += Time.unscaledDeltaTime)
            {
                // With a time of 2 and 0.5 seconds elapsed, the volume sits a quarter of the way
                // from the start to the target.
                m_source.volume = Mathf.Lerp(startVolume, targetVolume, elapsed / time);
                yield return null;
            }
            // The loop stops before the fraction reaches 1, so this sets the exact target at the
            // end.
            m_source.volume = targetVolume;
        }

        private IEnumerator WaitFor(Coroutine coroutine)
        {
            yield return coroutine;
        }
    }
}
