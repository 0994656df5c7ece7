/*
 * One segment of a template section: its kind, the piece and height level of each lane (left,
 * middle, right; missing entries are straight pieces at level 0), which lanes of a fork lead into a
 * tunnel, and what is placed on it.
 */
using System;
using SonicDash.Track;

namespace SonicDash.Templates
{
    [Serializable]
    public class TemplateSegment
    {
        public TrackSegment.Type m_type = TrackSegment.Type.Normal;
        public TrackPiece.Type[] m_pieces = null;
        public int[] m_levels = null;
        public bool[] m_goingToTunnel = null;
        public TemplatePlaceable[] m_objects = null;

        public TrackPiece.Type GetPieceType(int lane)
        {
            return (m_pieces != null && lane < m_pieces.Length) ? m_pieces[lane] : TrackPiece.Type.Straight;
        }

        public int GetLevel(int lane)
        {
            return (m_levels != null && lane < m_levels.Length) ? m_levels[lane] : 0;
        }

        public bool IsGoingToTunnel(int lane)
        {
            return m_goingToTunnel != null && lane < m_goingToTunnel.Length && m_goingToTunnel[lane];
        }
    }
}
