/*
 * One segment of a track: a piece per lane laid side by side, the segment's kind (normal, energy,
 * tunnel, fork), its end points, which lanes of a fork lead into a tunnel, and the placeables
 * (obstacles and objects) put on it.
 */
using System.Collections.Generic;
using UnityEngine;
using SonicDash.Objects;

namespace SonicDash.Track
{
    /// <summary>
    /// Setup binds the per-lane pieces and the segment type, clears the placeable list and bakes
    /// the splines. The middle lane's baked spline length then serves as the segment's Length and
    /// places its out point. Placeables are added, moved between segments and searched through the
    /// list. Banishing deactivates a placeable but keeps it in the list, so searches filter
    /// banished or inactive entries themselves. Pieces must be set by Setup before Length,
    /// GetPiece, the level comparison or the end points are used.
    /// </summary>
    public class TrackSegment : MonoBehaviour
    {
        public enum Type
        {
            Normal,
            Energy,
            Tunnel,
            /// <summary>
            /// The four fork kinds are exactly the ones IsFork accepts.
            /// </summary>
            ForkLeft,
            ForkRight,
            ForkSplit,
            Fork3,
        }

        public enum Point
        {
            ControlPointIn,
            ControlPointOut,
        }

        /// <summary>
        /// Cleared on each Setup, so a reused segment starts with no placeables.
        /// </summary>
        private readonly List<TrackPlaceable> m_placeables = new List<TrackPlaceable>();

        public TrackPiece[] Pieces { get; private set; }
        /// <summary>
        /// Entry 0 is the in point and entry 1 the out point, in the same order as Point.
        /// </summary>
        public LightweightTransform[] EndPoints { get; private set; }
        public int SegmentNumber { get; set; }
        public Type SegmentType { get; set; }
        public bool[] GoingToTunnel { get; private set; }
        public TrackSection Section { get; set; }
        // Set on segments where running scores no distance (Scoring.Update reads it).
        public bool SuppressScoring { get; set; }
        public List<TrackPlaceable> Placeables { get { return m_placeables; } }

        public float Length
        {
            // Only the middle lane's spline is measured, and it must be baked first, which
            // GenerateEndPoints does.
            get { return Pieces[(int)TrackPiece.Lane.Middle].Spline.TotalLength; }
        }

        public void Setup(int segmentNumber, Type type, TrackPiece[] pieces, bool[] goingToTunnel)
        {
            SegmentNumber = segmentNumber;
            SegmentType = type;
            Pieces = pieces;
            GoingToTunnel = goingToTunnel;
            m_placeables.Clear();
            GenerateEndPoints();
        }

        public bool IsFork()
        {
            return SegmentType == Type.ForkLeft || SegmentType == Type.ForkRight || SegmentType == Type.ForkSplit || SegmentType == Type.Fork3;
        }

        public TrackPiece GetPiece(TrackPiece.Lane lane)
        {
            // Returns null before Setup and for Lane.Any, which has no piece of its own.
            if (Pieces == null || lane == TrackPiece.Lane.Any)
            {
                return null;
            }
            return Pieces[(int)lane];
        }

        // Height levels this segment's lane climbs (positive) or drops (negative) from the previous segment.
        public int DiffLevelWithPrevious(TrackSegment previous, int lane)
        {
            // Example: a lane at level 2 after one at level 1 gives 1; both must have a piece in
            // that lane.
            return Pieces[lane].Level - previous.Pieces[lane].Level;
        }

        // Bakes the pieces' splines into world space and works out the segment's in and out points.
        public void GenerateEndPoints()
        {
            for (int lane = 0; lane < Pieces.Length; ++lane)
            {
                // Splines are baked before Length is read below, because Length depends on the
                // baked total.
                Pieces[lane].Spline.RecalulatePositions();
            }
            Quaternion rotation = transform.rotation;
            // The out point lies Length ahead of the origin along the segment's forward axis, with
            // the same rotation as the in point.
            EndPoints = new LightweightTransform[]
            {
                new LightweightTransform(transform.position, rotation),
                new LightweightTransform(transform.position + rotation * new Vector3(0.0f, 0.0f, Length), rotation),
            };
        }

        public void AddPlaceable(TrackPlaceable placeable)
        {
            m_placeables.Add(placeable);
        }

        public void RemovePlaceable(TrackPlaceable placeable)
        {
            m_placeables.Remove(placeable);
        }

        public static void TransferPlaceable(TrackSegment from, TrackSegment to, TrackPlaceable placeable)
        {
            from.RemovePlaceable(placeable);
            to.AddPlaceable(placeable);
            // The placeable is reparented only if it was a direct child of the old segment, so
            // placeables parented elsewhere keep their parent.
            if (placeable.transform.parent == from.transform)
            {
                placeable.transform.parent = to.transform;
            }
        }

        public Spring GetSpringGoingOtherTrackInSegment(Track.Type trackType)
        {
            for (int i = 0; i < m_placeables.Count; ++i)
            {
                Spring spring = m_placeables[i].GetComponent<Spring>();
                // Banished springs are skipped, since they stay in the list after Banish.
                if (spring != null && !m_placeables[i].IsBanished && spring.TargetTrack == trackType)
                {
                    return spring;
                }
            }
            return null;
        }

        public PowerUp FindPowerupInSegment(PowerUp.Type type)
        {
            for (int i = 0; i < m_placeables.Count; ++i)
            {
                PowerUp powerUp = m_placeables[i].GetComponent<PowerUp>();
                // activeSelf is used as the filter here; Banish also deactivates the object, so
                // banished power-ups are skipped too.
                if (powerUp != null && powerUp.gameObject.activeSelf && powerUp.PowerUpType == type)
                {
                    return powerUp;
                }
            }
            return null;
        }

        public void DeactivatePlaceables()
        {
            for (int i = 0; i < m_placeables.Count; ++i)
            {
                // Every placeable is banished but none is removed from the list.
                m_placeables[i].Banish();
            }
        }

        // Banishes the placeables lying between the two world z values.
        public void RemovePlaceables(float startZ, float endZ)
        {
            for (int i = 0; i < m_placeables.Count; ++i)
            {
                float z = m_placeables[i].transform.position.z;
                // The range includes both ends, so a placeable at exactly endZ is banished; if
                // startZ is greater than endZ, nothing matches.
                if (z >= startZ && z <= endZ)
                {
                    m_placeables[i].Banish();
                }
            }
        }
    }
}
