/*
 * Plays short UI sounds through pooled AudioSources. PlayClip spawns a source, tracks it and
 * starts it. Update returns each finished source to the pool. Start must run before PlayClip,
 * because Start fetches the pool and creates the tracking list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SonicDash.Audio
{
    //! Class to easily play audio without a script reference to an audio source and without managing whether the clip is still playing.
    public class CommonAudio : MonoSingleton<CommonAudio>
    {
        public enum AudioType
        {
            ButtonPositive,
            ButtonNegative
        };
        [SerializeField]
        private AudioClip[] m_audio;

        private nwPrefabPool m_sourcePool;
        private nwPrefabPool.PoolIdentifier m_sourcePoolId;
        private List<AudioSource> m_activeSources;

        public AudioClip GetClip(AudioType audioType)
        {
            // The enum value indexes the array directly, so m_audio must hold ButtonPositive at 0
            // and ButtonNegative at 1.
            return m_audio[(int)audioType];
        }
        public void PlayClip(AudioType audioType)
        {
            AudioSource source = m_sourcePool.Spawn(m_sourcePoolId).GetComponent<AudioSource>();
            m_activeSources.Add(source);
            source.clip = GetClip(audioType);
            // The volume is read at play time, so a later settings change affects only clips
            // started afterwards.
            source.volume = MonoSingleton<GlobalSettings>.Instance.SfxVolume;
            source.Play();
        }

        protected void Start()
        {
            m_sourcePool = GetComponent<nwPrefabPool>();
            m_sourcePoolId = m_sourcePool.GetPool("AudioSource");
            m_activeSources = new List<AudioSource>(10);
        }
        protected void Update()
        {
            // Walks the list backwards so that RemoveAt does not shift entries that have not been
            // checked yet.
            for (int i = m_activeSources.Count - 1; i >= 0; --i)
            {
                var source = m_activeSources[i];
                if (!source.isPlaying)
                {
                    m_activeSources.RemoveAt(i);
                    m_sourcePool.Despawn(source.gameObject);
                }
            }
        }
    }
}
