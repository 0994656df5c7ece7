using UnityEngine;

namespace SonicDash.Track
{
	/// <summary>
	/// Adition data that describes each zone
	/// </summary>
	public class TrackResourcesZoneData : ScriptableObject
	{
		[SerializeField] private TrackObstacle[] m_zoneObstacles = null;
		[SerializeField] private Skybox.SkyboxController m_skyboxController = null;
		[SerializeField] private ZoneLighting m_zoneLighting = null;
		[SerializeField] private AudioClip m_normalClip = null;
		[SerializeField] private Animation m_bendAnimation = null;


		/// <summary>
		/// Gets the obstacles in this zone
		/// </summary>
		public TrackObstacle[] Obstacles
		{
			get { return m_zoneObstacles; }
		}
	
		/// <summary>
		/// Gets the skybox in this zone
		/// </summary>
		public SonicDash.Skybox.SkyboxController SkyBox
		{
			get { return m_skyboxController; }
		}


		/// <summary>
		/// Gets the lighting for the zone
		/// </summary>
		public ZoneLighting Lighting
		{
			get { return m_zoneLighting; }
		}


		/// <summary>
		/// Gets the music for the zone
		/// </summary>
		public AudioClip NormalMusic
		{
			get { return m_normalClip; }
		}

		/// <summary>
		/// Gets the spiral animation for the zone
		/// </summary>
		public Animation BendAnimation
		{
			get { return m_bendAnimation; }
		}
	}
}
