/*
 * A streak of rings laid along one lane of the track, kept as plain positions rather than one object
 * per ring. The rings follow the lane's splines from where the streak starts, across the segments
 * after it; the runner collects a ring by passing through it, and a magnet pulls rings in to the
 * runner over a set time.
 */
using System.Collections.Generic;
using UnityEngine;
using SonicDash.Gameplay;
using SonicDash.Player;
using SonicDash.Rings;
using SonicDash.Splines;
using SonicDash.Track;

namespace SonicDash.Objects
{
    public class LightWeightRingStreak : MonoBehaviour
    {
        /// <summary>
        /// m_localPosition is in this object's local space, so rings follow the streak's transform.
        /// m_magnetTime is the seconds left before a pulled ring reaches the runner; below zero
        /// means not pulled, and nothing here sets it back.
        /// </summary>
        private class RingState
        {
            public Vector3 m_localPosition;
            public bool m_placed;
            public bool m_collected;
            public float m_magnetTime = -1.0f;
        }

        private const float CollectRadius = 1.0f;
        /// <summary>
        /// Filled by OnEnable and emptied by OnDisable, so the magnet only visits enabled streaks.
        /// </summary>
        private static readonly List<LightWeightRingStreak> s_activeStreaks = new List<LightWeightRingStreak>();

        private readonly List<RingState> m_rings = new List<RingState>();
        private TrackSegment m_segment;
        private TrackPiece.Lane m_lane;
        private float m_start;
        private Ring.Type m_type = Ring.Type.Gold;

        private Vector3 GetRingPosition(int index)
        {
            return transform.TransformPoint(m_rings[index].m_localPosition);
        }

        /// <summary>
        /// A ring not yet placed, because its segment has not spawned, is neither counted nor
        /// collectable.
        /// </summary>
        private bool IsRingActive(int index)
        {
            return m_rings[index].m_placed && !m_rings[index].m_collected;
        }

        // Starts the streak at a point of a lane (0..1 along the segment) with the given number of rings.
        public void Place(TrackSegment segment, TrackPiece.Lane lane, float start, int count)
        {
            m_segment = segment;
            m_lane = lane;
            m_start = start;
            Sequence sequence = GetComponent<Sequence>();
            m_type = sequence != null ? sequence.Type : Ring.Type.Gold;
            // Every ring starts unplaced; PlaceRings then places as many as the spawned segments
            // reach.
            m_rings.Clear();
            for (int i = 0; i < count; ++i)
            {
                m_rings.Add(new RingState());
            }
            PlaceRings();
        }

        public int GetNumOfActiveRings()
        {
            int count = 0;
            for (int i = 0; i < m_rings.Count; ++i)
            {
                if (IsRingActive(i))
                {
                    count++;
                }
            }
            return count;
        }

        public static void Despawn(LightWeightRingStreak streak, nwPrefabPool pool)
        {
            // With no segment and no rings, PlaceRings returns at once and Update finds nothing
            // until Place runs again.
            streak.m_rings.Clear();
            streak.m_segment = null;
        }

        public static void UpdateRingPositions(TrackSection section)
        {
            for (int i = 0; section.Objects != null && i < section.Objects.Count; ++i)
            {
                LightWeightRingStreak streak = section.Objects[i].GetComponent<LightWeightRingStreak>();
                if (streak != null)
                {
                    // Places rings that an earlier pass could not reach; rings already placed keep
                    // their positions.
                    streak.PlaceRings();
                }
            }
        }

        public static void MagnetizeRingsAtDistanceFromCharacter(Vector3 position, float distance, float timeToReach, Magnetizer.MagneticObject magneticObjects)
        {
            float squared = distance * distance;
            for (int s = 0; s < s_activeStreaks.Count; ++s)
            {
                LightWeightRingStreak streak = s_activeStreaks[s];
                for (int i = 0; i < streak.m_rings.Count; ++i)
                {
                    // A ring already being pulled keeps its first time, so a repeated magnet call
                    // does not restart it.
                    if (streak.IsRingActive(i) && streak.m_rings[i].m_magnetTime < 0.0f && (streak.GetRingPosition(i) - position).sqrMagnitude <= squared)
                    {
                        // The 0.01 floor keeps the ring marked as pulled and the division in
                        // Update above zero; a timeToReach of 0 gives 0.01, so one 0.016 s frame
                        // gives step 1 and the ring lands on the runner.
                        streak.m_rings[i].m_magnetTime = Mathf.Max(timeToReach, 0.01f);
                    }
                }
            }
        }

        // Lays the rings not yet placed along the lane, Settings.Spacing apart, on the segments spawned so far.
        private void PlaceRings()
        {
            if (m_segment == null || m_segment.Pieces == null)
            {
                return;
            }
            // Without the parent Track there is no next segment, so rings past the first segment
            // stay unplaced.
            Track.Track track = m_segment.transform.parent != null ? m_segment.transform.parent.GetComponent<Track.Track>() : null;
            TrackSegment segment = m_segment;
            // For example, m_start 0.5 on a segment 40 long starts the streak at 20.
            float distance = m_start * segment.Length;
            SplineTracker tracker = new SplineTracker();
            Vector3 position = Vector3.zero;
            Quaternion rotation = Quaternion.identity;
            // Distance grows for every ring, placed or not, so each ring keeps the same slot on
            // every pass.
            for (int i = 0; i < m_rings.Count; ++i, distance += Settings.Spacing)
            {
                // Overflow carries into the following segments: at distance 45 on a 40-long
                // segment, the ring sits 5 into the next one.
                while (segment != null && distance > segment.Length)
                {
                    distance -= segment.Length;
                    segment = track != null ? track.GetNextSegment(segment) : null;
                }
                if (segment == null)
                {
                    // Rings are laid in order, so once a segment is missing every later ring is
                    // missing one too; they wait for the next call.
                    return;
                }
                if (m_rings[i].m_placed)
                {
                    continue;
                }
                tracker.SetSpline(segment.GetPiece(m_lane).Spline, distance);
                tracker.GetTransform(ref position, ref rotation);
                m_rings[i].m_localPosition = transform.InverseTransformPoint(position + rotation * Vector3.up * Settings.Offset);
                m_rings[i].m_placed = true;
            }
        }

        private void OnEnable()
        {
            s_activeStreaks.Add(this);
        }

        private void OnDisable()
        {
            s_activeStreaks.Remove(this);
        }

        private void Update()
        {
            if (TracksManager.Instance == null || !TracksManager.Instance.IsRunning || Team.Instance == null || Team.Instance.CurrentCharacter == null)
            {
                return;
            }
            Character character = Team.Instance.CurrentCharacter;
            Vector3 characterPosition = character.CurrentPosition;
            for (int i = 0; i < m_rings.Count; ++i)
            {
                if (!IsRingActive(i))
                {
                    continue;
                }
                RingState ring = m_rings[i];
                Vector3 position = GetRingPosition(i);
                if (ring.m_magnetTime >= 0.0f)
                {
                    // step is the fraction of the remaining gap to cover this frame: with 0.5 s
                    // left and a 0.1 s frame it is 0.2, and in the last frame it becomes 1. The
                    // target is the runner's current position, so the ring follows the runner as
                    // it moves.
                    float step = ring.m_magnetTime > Time.deltaTime ? Time.deltaTime / ring.m_magnetTime : 1.0f;
                    ring.m_magnetTime = Mathf.Max(ring.m_magnetTime - Time.deltaTime, 0.0f);
                    position = Vector3.Lerp(position, characterPosition, step);
                    // Written back in local space so that GetRingPosition returns the pulled
                    // position next frame.
                    ring.m_localPosition = transform.InverseTransformPoint(position);
                }
                // Checked for every active ring, pulled or not, using the position after this
                // frame's pull.
                if ((position - characterPosition).sqrMagnitude <= CollectRadius * CollectRadius)
                {
                    // A collected ring is skipped from then on, so each ring adds exactly 1 to the
                    // score.
                    ring.m_collected = true;
                    Scoring.Instance.AddScore(Scoring.ScoreCriteria.RingsCollected, 1);
                    Rings.Audio.RingCollected();
                    character.AnimationController.RingCollected();
                }
            }
        }
    }
}
