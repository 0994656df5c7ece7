/*
 * Plays ring and orb pickup sounds through pooled AudioSource objects. Start stores this component
 * in a static field and resolves the "AudioSource" pool, so RingCollected and OrbCollected work
 * only after it has run. Each spawns a source, sets its clip and SFX volume, plays it and tracks
 * it. Update returns finished sources to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SonicDash.Rings
{
	public class Audio : MonoBehaviour
	{
		static Audio s_audio = null;
		nwPrefabPool m_sourcePool;
		nwPrefabPool.PoolIdentifier m_sourcePoolId;
		/// <summary>
		/// The capacity of 10 is only an initial size; the list grows as more sources play at once.
		/// </summary>
		List<AudioSource> m_activeSources;
		
		[SerializeField]
		AudioClip m_ringClip;
	
		[SerializeField]
		AudioClip m_orbClip;

		public static void RingCollected()
		{
			AudioSource source = s_audio.m_sourcePool.Spawn(s_audio.m_sourcePoolId).GetComponent<AudioSource>();
			s_audio.m_activeSources.Add(source);
			
			source.clip = s_audio.m_ringClip;
			// Volume is read when the sound starts, so a settings change affects later sounds but
			// not ones already playing.
			source.volume = MonoSingleton<GlobalSettings>.Instance.SfxVolume;						
			source.Play();
		}

		public static void OrbCollected()
		{
			AudioSource source = s_audio.m_sourcePool.Spawn(s_audio.m_sourcePoolId).GetComponent<AudioSource>();
			s_audio.m_activeSources.Add(source);
			
			source.clip = s_audio.m_orbClip;			
			source.volume = MonoSingleton<GlobalSettings>.Instance.SfxVolume;			
			source.Play();
		}
		
		void Start()
		{
			s_audio = this;
			m_sourcePool = GetComponent<nwPrefabPool>();
			m_sourcePoolId = m_sourcePool.GetPool ("AudioSource");
			m_activeSources = new List<AudioSource>(10);
		}

		void Update()
		{
			// Loop over all the active audio sources, and despawn any that
			// have finished playing.
			for(int i = m_activeSources.Count - 1; i >= 0; --i)
			{
				AudioSource current = m_activeSources[i];
				if(current.isPlaying == false)
				{
					// RemoveAt shifts only higher, already-visited entries, which is why the loop
					// runs from the end.
					m_activeSources.RemoveAt(i);
					m_sourcePool.Despawn(current.gameObject);
				}
			}
		}
	}
}
