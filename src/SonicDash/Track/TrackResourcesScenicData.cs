using UnityEngine;

namespace SonicDash.Track
{
	/// <summary>
	/// Container for zones' scenic data
	/// </summary>
	public class TrackResourcesScenicData : ScriptableObject
	{
		[SerializeField] private ScenicSegment[] m_zoneScenics = null;
		/// <summary>
		/// Gets the scenics
		/// </summary>
		public ScenicSegment[] Scenics
		{
			get
			{ 
				return m_zoneScenics;
			}
		}
	}
}
