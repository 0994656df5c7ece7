using UnityEngine;

namespace SonicDash.Track
{
	/// <summary>
	/// Track data container
	/// </summary>
	public class TrackResourcesTrackData : ScriptableObject
	{
		[SerializeField] private TrackPiece[] m_zonePieces = null;
		/// <summary>
		/// Gets the track pieces
		/// </summary>
		public TrackPiece[] TrackPieces
		{
			get { return m_zonePieces; }
		}
	}
}
