/*
 * Keeps music and effects volumes as fractions from 0 to 1 and saves them in the player state. It
 * pushes them to the audio mixer as values interpolated between m_minVolumeValue and
 * m_maxVolumeValue. Event handlers set defaults for a new player state and load saved volumes once
 * the music manager exists. They also mute audio during ads, restore it afterwards with a music
 * fade, and clear the m_kamcordEnabled flag when the age check fails. Muting changes only the
 * mixer and leaves the stored volume fields as they were.
 */
using SonicDash.Audio;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using SonicDash.AgeLimit;


namespace SonicDash
{
    public class GlobalSettings : MonoSingleton<GlobalSettings>
    {
        [SerializeField] private AudioMixer m_masterMixer;
        /// <summary>
        /// m_maxVolumeValue is the mixer value for full volume, and m_minVolumeValue is the value
        /// for silence.
        /// </summary>
        [SerializeField] private float m_maxVolumeValue;
        [SerializeField] private float m_minVolumeValue = -80f;

        private float m_musicVolume = 1f;
        private float m_sfxVolume = 1f;

        private bool m_kamcordEnabled = true;


        public float MusicVolume
        {
            get { return m_musicVolume; }
        }

        public float SfxVolume
        {
            get { return m_sfxVolume; }
        }

        public bool KamcordEnabled
        {
            get { return m_kamcordEnabled; }
        }

        private void Start()
        {
            HLEventDispatch.RegisterInterest("PlayerStateCreated", this);
            HLEventDispatch.RegisterInterest("PlayerStateLoadComplete", this);
            HLEventDispatch.RegisterInterest("PlayersAgeSet", this);
            HLEventDispatch.RegisterInterest("AdActive", this);
            HLEventDispatch.RegisterInterest("AdInactive", this);
        }

        private void Event_AdActive(string adProvider)
        {
            TemporarilyMuteAudio();
        }

        private void Event_AdInactive(string adProvider)
        {
            RestoreMutedAudio();
        }

        private void Event_PlayerStateCreated(PlayerStateWriter writer)
        {
            // A new profile gets age -1 and full volume on both channels, written through the
            // writer the event supplies.
            writer.PlayerState.SetPlayersAge(-1);
            ChangeMusicVolume(1f, writer);
            ChangeSfxVolume(1f, writer);
        }

        private void Event_PlayerStateLoadComplete(PlayerState state)
        {
            m_sfxVolume = state.SFXVolume;
            m_musicVolume = state.MusicVolume;
            StartCoroutine(ApplySettings());
        }

        private void Event_PlayersAgeSet(PlayerStateWriter writer)
        {
            bool oldEnough = MonoSingleton<AgeLimitManager>.Instance.IsOldEnough;
            // The values are combined with AND, so once the flag is off, a later age event cannot
            // turn it back on here.
            SetKamcordEnabled(oldEnough && GetKamcordEnabled());
        }

        public IEnumerator ApplySettings()
        {
            // This checks once per frame, and the mixer is not touched until MusicManager.Instance
            // exists.
            while (MusicManager.Instance == null)
            {
                yield return null;
            }

            ApplySettings_sfxVolume();
            ApplySettings_MusicVolume();

        }

        public void ApplySettings_sfxVolume()
        {
            // Mathf.Lerp clamps its fraction to 0..1. With min -80 and max 0, a volume of 0.5
            // sends -40.
            m_masterMixer.SetFloat("sfxVolume", Mathf.Lerp(m_minVolumeValue, m_maxVolumeValue, m_sfxVolume));
        }

        public void ApplySettings_MusicVolume()
        {
            m_masterMixer.SetFloat("musicVolume", Mathf.Lerp(m_minVolumeValue, m_maxVolumeValue, m_musicVolume));
        }

        public void ChangeMusicVolume(float volume)
        {
            // The writer is disposed when the using block ends, after the volume has been stored
            // and applied.
            using (NonCriticalPlayerStateWriter writer = new NonCriticalPlayerStateWriter())
            {
                ChangeMusicVolume(volume, writer);
            }
        }

        public void ChangeMusicVolume(float volume, PlayerStateWriter writer)
        {
            m_musicVolume = volume;
            writer.PlayerState.SetMusicVolume(volume);
            ApplySettings_MusicVolume();
        }

        public void ChangeMusicVolume(float volume, NonCriticalPlayerStateWriter writer)
        {
            m_musicVolume = volume;
            writer.PlayerState.SetMusicVolume(volume);
            ApplySettings_MusicVolume();
        }

        public void ChangeSfxVolume(float volume)
        {
            using (NonCriticalPlayerStateWriter writer = new NonCriticalPlayerStateWriter())
            {
                ChangeSfxVolume(volume, writer);
            }
        }

        public void ChangeSfxVolume(float volume, PlayerStateWriter writer)
        {
            m_sfxVolume = volume;
            writer.PlayerState.SetSFXVolume(volume);
            ApplySettings_sfxVolume();
        }

        public void ChangeSfxVolume(float volume, NonCriticalPlayerStateWriter writer)
        {
            m_sfxVolume = volume;
            writer.PlayerState.SetSFXVolume(volume);
            ApplySettings_sfxVolume();
        }

        public void TemporarilyMuteAudio()
        {
            // The field is zeroed only for this one mixer write and then restored, so the user's
            // chosen level is still there for RestoreMutedAudio.
            float cachedSfxVolume = m_sfxVolume;
            m_sfxVolume = 0;
            ApplySettings_sfxVolume();
            m_sfxVolume = cachedSfxVolume;

            float cachedMusicVolume = m_musicVolume;
            m_musicVolume = 0;
            ApplySettings_MusicVolume();
            m_musicVolume = cachedMusicVolume;
        }

        public void RestoreMutedAudio()
        {
            ApplySettings_sfxVolume();
            
            StartCoroutine(FadeUpMusic());
        }

        IEnumerator FadeUpMusic()
        {
            float timeLength = 1;
            // Example with min -80, max 0 and music 0.8: half a second in, progress is 0.5, the
            // fraction is 0.4, and the mixer gets -48. Full volume is reached after about one
            // second.
            float timeMultiplier = 1.0f / timeLength;
            float progress = 0;
            while (progress < 1)
            {
                progress += Time.deltaTime * timeMultiplier;
                m_masterMixer.SetFloat("musicVolume", Mathf.Lerp(m_minVolumeValue, m_maxVolumeValue, Mathf.Clamp01(progress) * m_musicVolume));
                yield return true;
            }
        }

        public void CancelChanges()
        {
            // Saves and applies the current field values again through new non-critical writers.
            ChangeMusicVolume(m_musicVolume);
            ChangeSfxVolume(m_sfxVolume);
        }

        public bool GetKamcordEnabled()
        {
            return m_kamcordEnabled;
        }

        public void SetKamcordEnabled(bool b)
        {
            m_kamcordEnabled = b;
        }
    }
}
