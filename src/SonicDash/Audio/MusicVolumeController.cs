/*
 * Asks MusicManager to change the volume of the current music using serialized settings, and
 * records which controller was used last.
 */
using UnityEngine;
using System.Collections;

namespace SonicDash.Audio
{
    public class MusicVolumeController : MonoBehaviour
    {
        /// <summary>
        /// Static, so it is shared by all instances and is overwritten by whichever controller
        /// calls either method most recently.
        /// </summary>
        public static MusicVolumeController LastActivatedMusicVolumeController = null;

        [SerializeField]
        private float targetVolume;
        [SerializeField]
        private float fadeTime;
        [SerializeField]
        private float changeDuration;
        [SerializeField]
        private float fadeTimeAfterDuration;

        public void ChangeVolumeOfMusic()
        {
            LastActivatedMusicVolumeController = this;

            MusicManager.Instance.ChangeVolumeOfCurrentMusic(targetVolume, fadeTime, changeDuration, fadeTimeAfterDuration);
        }

        public IEnumerator ChangeVolumeOfMusicInstantly()
        {
            LastActivatedMusicVolumeController = this;

            // Passes zero fade, duration and after-duration times and returns the manager's
            // IEnumerator to the caller, whereas ChangeVolumeOfMusic discards that return value.
            return MusicManager.Instance.ChangeVolumeOfCurrentMusic(targetVolume, 0, 0, 0);
        }
    }
}
