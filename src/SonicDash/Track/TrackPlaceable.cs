/*
 * Anything placed on a track segment (obstacles and track objects): the lane it was placed in, and
 * whether that lane is meaningful. Banish takes it off the track for the rest of its life there.
 */
using UnityEngine;

namespace SonicDash.Track
{
    public class TrackPlaceable : MonoBehaviour
    {
        public TrackPiece.Lane m_lane = TrackPiece.Lane.Middle;
        public bool m_laneValid = true;

        public bool IsBanished { get; set; }

        public void Banish()
        {
            IsBanished = true;
            gameObject.SetActive(false);
        }
    }
}
