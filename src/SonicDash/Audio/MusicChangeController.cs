/*
 * Exposes parameterless methods that ask MusicManager to switch the current music to menu, zone or
 * junction music, using fade settings serialized on this component.
 */
using UnityEngine;

namespace SonicDash.Audio
{
    public class MusicChangeController : MonoBehaviour
    {
        [SerializeField]
        private float targetVolume;
        [SerializeField]
        private float fadeOutTime;
        [SerializeField]
        private float fadeInTime;

        /// <summary>
        /// All three methods pass the same target volume and fade-out and fade-in times, and differ
        /// only in which music they switch to.
        /// </summary>
        public void TransitionCurrentMusicToMenuMusic()
        {
            MusicManager.Instance.TransitionCurrentMusicToMenuMusic(targetVolume, fadeOutTime, fadeInTime);
        }

        public void TransitionCurrentMusicToZoneMusic()
        {
            MusicManager.Instance.TransitionCurrentMusicToZoneMusic(targetVolume, fadeOutTime, fadeInTime);
        }

        public void TransitionCurrentMusicToJunctionMusic()
        {
            MusicManager.Instance.TransitionCurrentMusicToJunctionMusic(targetVolume, fadeOutTime, fadeInTime);
        }
    }
}
