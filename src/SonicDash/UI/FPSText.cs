namespace SonicDash.UI
{
	using UnityEngine;
	using UnityEngine.UI;
	
	public class FPSText : MonoBehaviour {
		private	float	m_accum			= 0.0f; // FPS accumulated over the interval
		private	int		m_frames		= 0; // Frames drawn over the interval
		private	float	m_timeleft; // Left time for current interval
		private	Text	m_text;
	
		public	float	updateInterval	= 0.5F;

		protected void Start()
		{
			m_text = GetComponent<Text>();

			if (!m_text)
			{   
				enabled = false;
				return;
			}
			
			m_timeleft = updateInterval;
		}
		
		protected void Update()
		{
			m_timeleft -= Time.deltaTime;
			m_accum += 1.0f/Time.unscaledDeltaTime;
			++m_frames;

			// Interval ended - update GUI text and start new interval
			if( m_timeleft <= 0.0 )
			{
				// display two fractional digits (f2 format)
				float fps = m_accum / m_frames;
				string format = string.Format("{0:F2} FPS",fps);
				m_text.text = format;
	
				if(fps < 10)
					m_text.color = Color.red;
				else 
				{
					if(fps < 30)
						m_text.color = Color.yellow;
					else
						m_text.color = Color.white;
				}
				m_timeleft = updateInterval;
				m_accum = 0.0F;
				m_frames = 0;
			}
		}
	}
}
