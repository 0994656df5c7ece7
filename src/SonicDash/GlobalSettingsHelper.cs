/*
 * Forwards settings actions from scene objects to the GlobalSettings singleton and does nothing
 * when the singleton is absent. On enable, it takes a snapshot of the m_kamcordEnabled flag as an
 * on/off pair.
 */
using UnityEngine;

namespace SonicDash
{
	public class GlobalSettingsHelper : MonoBehaviour
	{
		bool m_KamcordOn;
		public bool KamcordOn{ get { return m_KamcordOn; } private set { } }
		
		bool m_KamcordOff;
		public bool KamcordOff{ get { return m_KamcordOff; } private set { } }
		
		void OnEnable()
		{
			if(MonoSingleton<GlobalSettings>.Instance != null)
			{
				m_KamcordOn = MonoSingleton<GlobalSettings>.Instance.GetKamcordEnabled();
				// The pair is read only in OnEnable, so it can go stale until the object is
				// enabled again.
				m_KamcordOff = !m_KamcordOn;
			}
		}
		
		public void ApplySettings()
		{
			if(MonoSingleton<GlobalSettings>.Instance != null)
			{
				MonoSingleton<GlobalSettings>.Instance.StartCoroutine(MonoSingleton<GlobalSettings>.Instance.ApplySettings());
			}
		}

		public void ChangeMusicVolume(float volume)
		{
			if(MonoSingleton<GlobalSettings>.Instance != null)
			{
				MonoSingleton<GlobalSettings>.Instance.ChangeMusicVolume(volume);
			}
		}

		public void ChangeSfxVolume(float volume)
		{
			if(MonoSingleton<GlobalSettings>.Instance != null)
			{
				MonoSingleton<GlobalSettings>.Instance.ChangeSfxVolume(volume);
				// Calls Rings.Audio.RingCollected after every effects volume change.
				SonicDash.Rings.Audio.RingCollected();
			}
		}
		
		public void CancelChanges()
		{
			if(MonoSingleton<GlobalSettings>.Instance != null)
			{
				MonoSingleton<GlobalSettings>.Instance.CancelChanges();
			}
		}
	}
}
