/*
 * Every updateInterval seconds, writes HLTime's current time to the Text on this object, green
 * when the time is flagged trusted and red otherwise. Without a Text the component disables itself
 * in Start.
 */
namespace SonicDash.UI
{
	using UnityEngine;
	using UnityEngine.UI;
	
	public class HLTimeText : MonoBehaviour {
		private	float	m_timeleft; // Left time for current interval
		private	Text	m_text;
	
		public	float	updateInterval	= 1.0F;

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
			// Unscaled time keeps the refresh running even when Time.timeScale is zero.
			m_timeleft -= Time.unscaledDeltaTime;

			// Interval ended - update GUI text and start new interval
			if( m_timeleft <= 0.0 )
			{
				HLTime.HLDateTime time = HLTime.GetCurrentTime();
				
				string format = string.Format("HLTime: {0:MM/dd/yy H:mm:ss}", time.CurrentTime);
				m_text.text = format;
	
				if(time.IsTrustedTime)
					m_text.color = Color.green;
				else 
					m_text.color = Color.red;

				m_timeleft = updateInterval;
			}
		}
	}
}
