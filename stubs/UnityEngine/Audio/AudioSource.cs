/*
 * Engine stand-in: a sound player as a plain state holder. Nothing is heard. A looping sound plays
 * until stopped; any other plays for its clip's length (a blank clip ends after the frame it
 * started in). Switching the source or its object off stops it.
 */
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private bool m_playing;
        private float m_startTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1.0f;
        public bool loop { get; set; }

        public bool isPlaying
        {
            get
            {
                if (!m_playing)
                {
                    return false;
                }
                float length = clip != null ? clip.length : 0.0f;
                return loop || Time.time - m_startTime <= length;
            }
        }

        public void Play()
        {
            m_playing = true;
            m_startTime = Time.time;
        }

        public void Pause()
        {
            m_playing = false;
        }

        public void Stop()
        {
            m_playing = false;
        }

        private void OnDisable()
        {
            m_playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
