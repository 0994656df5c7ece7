/*
 * Plays the attached AudioSource while a trigger GameObject is active in the hierarchy, and can
 * pause and resume it with the pause system. Update drives the behaviour each frame. A nullable
 * flag records whether this component started or stopped the sound. A run ending clears any pause
 * this component made.
 */
using UnityEngine;

namespace SonicDash.Audio
{
    //! Play attached audio whenever the trigger object is active - or whenever contorlled via message.
    [RequireComponent(typeof(AudioSource))]
    internal class AudioActivation : MonoBehaviour
    {

        [SerializeField] private GameObject m_triggerObject;

        [SerializeField]
        private bool m_stopOnDisable = false;

        [SerializeField]
        private bool m_reactToPause = false;

        private AudioSource m_audioSource;
        /// <summary>
        /// Null means this component has not yet started or stopped the sound, so the real
        /// isPlaying state decides instead.
        /// </summary>
        private bool? m_audioPlaying = null;
        private bool m_audioPaused = false;

        #region Unity Callbacks

        //! Called before first frame update
        private void Awake()
        {
            m_audioSource = GetComponent<AudioSource>();

            HLEventDispatch.RegisterInterest("EndRunning", this);
        }

        //! Called on GameObject destruction. Deregister the script from receiving any events.
        void OnDestroy()
        {
            HLEventDispatch.UnregisterAllInterests(this);
        }

        //! Called on GameObject every frame
        private void Update()
        {
            bool startPlaying = true;

            //Handle pausing
            if (m_reactToPause && MonoSingleton<PauseSystem>.Instance != null && MonoSingleton<PauseSystem>.Instance.IsPaused)
            {
                // Only a source that is actually playing is marked as paused, so a silent source
                // is not started when the game resumes.
                if (m_audioSource.isPlaying)
                {
                    m_audioSource.Pause();
                    m_audioPaused = true;
                }
            }
            else if (m_audioPaused)
            {
                // Reached after the game unpauses, or when m_reactToPause is off, and only if this
                // component paused the source.
                m_audioSource.Play();
                m_audioPaused = false;
            }

            if (m_triggerObject)
            {
                if (m_triggerObject.activeInHierarchy)
                {
                    // && binds tighter than ||. For example, with the flag null and the source
                    // silent, the sound starts; once the flag is false, the sound starts again
                    // whatever isPlaying reports.
                    if (!m_audioSource.isPlaying && !m_audioPlaying.HasValue || m_audioPlaying == false)
                    {
                        m_audioSource.volume = MonoSingleton<GlobalSettings>.Instance.SfxVolume;
                        m_audioSource.Play();
                        // SendMessage reaches every component on this GameObject, including this
                        // one, so PlayingAudio also resets the flag here. Setting it to true
                        // afterwards restores this component's state, while any sibling
                        // AudioActivation is left at false.
                        base.SendMessage("PlayingAudio");
                        m_audioPlaying = true;
                    }
                }
                else
                {
                    if (m_audioSource.isPlaying && !m_audioPlaying.HasValue || m_audioPlaying == startPlaying)
                    {
                        m_audioPlaying = false;
                        // A non-looping clip keeps playing to its end unless m_stopOnDisable is
                        // set.
                        if (m_audioSource.loop || m_stopOnDisable)
                        {
                            m_audioSource.Stop();
                        }
                    }
                }
            }
        }
#endregion

        //! Receives message sent from above when playing audio.
        private void PlayingAudio()
        {
            m_audioPlaying = false;
        }

        private void Event_EndRunning(PlayerStateWriter writer, string reason)
        {
            // Stops audio that this component paused and clears the flag, so Update will not
            // resume it after the run has ended.
            if (m_reactToPause && m_audioPaused)
            {
                m_audioSource.Stop();
                m_audioPlaying = false;
                m_audioPaused = false;
            }
        }
    }
}
