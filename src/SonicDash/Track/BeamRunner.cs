/*
 * The point a character hangs from while riding an enerbeam: a spline tracker on the middle piece
 * of the beam segment it is in, with its world position and orientation.
 */
using SonicDash.Splines;
using UnityEngine;

namespace SonicDash.Track
{
    public class BeamRunner
    {
        public Vector3 m_position;
        public Quaternion m_orientation = Quaternion.identity;

        private readonly SplineTracker m_tracker = new SplineTracker();

        public BeamRunner(Vector3 position, Track track, TrackSegment segment)
        {
            SetSegment(track, segment);
            SetPosition(Piece.Spline.FindNearestPointOnSpline(position));
        }

        public SplineTracker Tracker { get { return m_tracker; } }
        public TrackSegment Segment { get; private set; }
        public TrackPiece Piece { get; private set; }
        public BaseSpline NextSpline { get; private set; }

        public bool Valid
        {
            get { return Piece != null && m_tracker.Spline != null; }
        }

        // Moves onto the segment; a tracker that has already run onto its spline keeps its place.
        public void SetSegment(Track track, TrackSegment segment)
        {
            Segment = segment;
            Piece = segment.GetPiece(TrackPiece.Lane.Middle);
            NextSpline = null;

            if (m_tracker.Spline != Piece.Spline)
            {
                m_tracker.SetSpline(Piece.Spline, 0.0f);
            }

            m_tracker.GetTransform(ref m_position, ref m_orientation);
        }

        public void SetPosition(BaseSpline.SplinePosition position)
        {
            m_tracker.SetPosition(position);
            m_tracker.GetTransform(ref m_position, ref m_orientation);
        }

        public void FindNextSpline(Track track)
        {
            TrackSegment next = track.GetNextSegment(Segment);
            NextSpline = next == null ? null : next.GetPiece(TrackPiece.Lane.Middle).Spline;
        }
    }
}
