/*
 * Something a template segment places: the name of the obstacle or object prefab, its lane, how far
 * along the segment it sits (0..1) and, for a ring streak, how many rings it holds.
 */
using System;
using SonicDash.Track;

namespace SonicDash.Templates
{
    [Serializable]
    public class TemplatePlaceable
    {
        public string m_name = "";
        public TrackPiece.Lane m_lane = TrackPiece.Lane.Middle;
        public float m_position = 0.0f;
        public int m_count = 0;
    }
}
