/*
 * One lane's stretch of road within a track segment: its kind (straight, gap, tunnel, turn), the lane
 * it sits in, its height level and the baked spline a runner follows along it.
 */
using UnityEngine;
using SonicDash.Splines;

namespace SonicDash.Track
{
    public class TrackPiece : MonoBehaviour
    {
        public enum Lane
        {
            Left,
            Middle,
            Right,
            Any,
        }

        public enum Type
        {
            Straight,
            Gap,
            Tunnel,
            TurnLeft,
            TurnRight,
        }

        // Sideways distance between two neighbouring lanes.
        public const float LaneWidth = 2.5f;

        [SerializeField]
        private Type m_type;
        [SerializeField]
        private LightWeightSpline m_spline;

        public Type PieceType { get { return m_type; } }
        public Lane PieceLane { get; set; }
        public int Level { get; set; }
        public LightWeightSpline Spline { get { return m_spline; } }

        public static float LaneOffset(Lane lane)
        {
            return lane == Lane.Left ? -LaneWidth : (lane == Lane.Right ? LaneWidth : 0.0f);
        }
    }
}
