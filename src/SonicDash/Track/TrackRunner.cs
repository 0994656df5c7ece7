/*
 * Runs along a track's segments: keeps the segment the runner is on, how far along it is (0..1) and
 * the lane it is in, moves on at the speed its SpeedDescriptor gives (times SpeedMultiplier), follows
 * each lane's spline and blends between two lanes while changing lane. The character and the track
 * movers (enemies) each own one; Update moves it on, Position and Orientation read the result.
 */
using UnityEngine;
using SonicDash.Splines;
using SonicDash.Utils;

namespace SonicDash.Track
{
    public class TrackRunner
    {
        public enum Direction
        {
            Left,
            Right,
        }

        private const int LaneCount = 3;

        private Track m_track;
        private TrackSegment m_segment;
        private TrackSegment m_nextSegment;
        private float m_ratio;
        private TrackPiece.Lane m_lane;
        private TrackPiece.Lane m_fromLane;
        private float m_laneChangeTime;
        private readonly float m_laneChangeDuration;
        private readonly SpeedDescriptor m_speedDescriptor;
        private readonly AnimationCurve m_laneChangeRatio;
        private readonly AnimationCurve m_laneChangeRatioRails;
        private readonly SplineTracker[] m_trackers = new SplineTracker[LaneCount];
        private readonly LightweightTransform[] m_laneTransforms = new LightweightTransform[LaneCount];

        public Vector3 Position { get; private set; }
        public Quaternion Orientation { get; private set; }
        public float CurrentSpeed { get; private set; }
        public float SpeedMultiplier { get; set; }
        public float CurrentModifiedSpeed { get { return CurrentSpeed * SpeedMultiplier; } }
        // While false the speed is held and does not rise with the speed descriptor (during a team swap).
        public bool IncreaseSpeed { get; set; }
        // Set when the runner must come out in the middle lane of the next segment (a fork into a tunnel).
        public bool SetToMiddleLaneOnNextSegment { get; set; }
        public bool ChangingLanes { get; private set; }
        public float ChangingLaneProgress { get; private set; }
        public Common.MoveDirection ChangingLanesDirection { get; private set; }
        // How far along the current segment the runner is, 0 at its start and 1 at its end.
        public float SegmentProgression { get { return m_ratio; } }
        public Track.Type TrackType { get { return m_track.TrackType; } }

        public TrackRunner(Track track, TrackPiece.Lane lane, Vector3 position, SpeedDescriptor speedDescriptor, AnimationCurve laneChangeRatio, AnimationCurve laneChangeRatioRails, float laneChangeDuration)
        {
            m_speedDescriptor = speedDescriptor;
            m_laneChangeRatio = laneChangeRatio;
            m_laneChangeRatioRails = laneChangeRatioRails;
            m_laneChangeDuration = laneChangeDuration;
            SpeedMultiplier = 1.0f;
            IncreaseSpeed = true;
            for (int i = 0; i < LaneCount; ++i)
            {
                m_trackers[i] = new SplineTracker();
            }
            RecalculatePosition(track, position, lane);
        }

        public Track GetCurrentTrack()
        {
            return m_track;
        }

        public TrackSegment GetCurrentSegment()
        {
            return m_segment;
        }

        public TrackPiece.Lane GetCurrentLane()
        {
            return (ChangingLanes && ChangingLaneProgress < 0.5f) ? m_fromLane : m_lane;
        }

        public TrackPiece GetCurrentPiece()
        {
            return m_segment != null ? m_segment.GetPiece(GetCurrentLane()) : null;
        }

        public LightweightTransform getLaneTransform(TrackPiece.Lane lane)
        {
            return m_laneTransforms[(int)lane];
        }

        public Vector3 getLowestTrackerPosition()
        {
            Vector3 lowest = m_laneTransforms[0].Location;
            for (int i = 1; i < LaneCount; ++i)
            {
                if (m_laneTransforms[i].Location.y < lowest.y)
                {
                    lowest = m_laneTransforms[i].Location;
                }
            }
            return lowest;
        }

        // Moves the runner on by this frame's distance; position is where its owner now is, used to find the track again if the segment went away.
        public void Update(Vector3 position)
        {
            if (m_segment == null || !m_track.m_segments.Contains(m_segment))
            {
                RecalculatePosition(m_track, position, m_lane);
                if (m_segment == null)
                {
                    return;
                }
            }

            float targetSpeed = m_speedDescriptor.GetSpeed();
            if (IncreaseSpeed || targetSpeed < CurrentSpeed)
            {
                CurrentSpeed = targetSpeed;
            }

            m_ratio += CurrentModifiedSpeed * Time.deltaTime / m_segment.Length;
            while (m_ratio >= 1.0f)
            {
                FindNextSpline(m_track);
                if (m_nextSegment == null)
                {
                    m_ratio = 1.0f;
                    break;
                }
                m_ratio = (m_ratio - 1.0f) * m_segment.Length / m_nextSegment.Length;
                m_segment = m_nextSegment;
                if (SetToMiddleLaneOnNextSegment)
                {
                    SetToMiddleLaneOnNextSegment = false;
                    ForceMoveToLane(TrackPiece.Lane.Middle);
                }
            }

            if (ChangingLanes)
            {
                m_laneChangeTime += Time.deltaTime;
                ChangingLaneProgress = m_laneChangeDuration > 0.0f ? Mathf.Clamp01(m_laneChangeTime / m_laneChangeDuration) : 1.0f;
                if (ChangingLaneProgress >= 1.0f)
                {
                    ChangingLanes = false;
                    m_fromLane = m_lane;
                }
            }
            UpdateTransforms();
        }

        // Finds the nearest point of the track to position, in the given lane (or in any lane), and carries on from there.
        public void RecalculatePosition(Track track, Vector3 position, TrackPiece.Lane lane)
        {
            m_track = track;
            m_segment = null;
            float best = float.MaxValue;
            BaseSpline.SplinePosition bestPoint = new BaseSpline.SplinePosition();
            for (int index = 0; track != null && index < track.m_segments.Count; ++index)
            {
                for (int laneIndex = 0; laneIndex < LaneCount; ++laneIndex)
                {
                    if (lane != TrackPiece.Lane.Any && laneIndex != (int)lane)
                    {
                        continue;
                    }
                    BaseSpline.SplinePosition point = track.m_segments[index].Pieces[laneIndex].Spline.FindNearestPointOnSpline(position);
                    float distance = (point.m_position - position).sqrMagnitude;
                    if (distance < best)
                    {
                        best = distance;
                        bestPoint = point;
                        m_segment = track.m_segments[index];
                        m_lane = (TrackPiece.Lane)laneIndex;
                    }
                }
            }
            m_fromLane = m_lane;
            ChangingLanes = false;
            if (m_segment == null)
            {
                return;
            }
            m_trackers[(int)m_lane].SetPosition(bestPoint);
            m_ratio = m_trackers[(int)m_lane].SplineRatio;
            UpdateTransforms();
        }

        public void RecalculatePosition(Vector3 position)
        {
            RecalculatePosition(m_track, position, m_lane);
        }

        // Starts a lane change (finished at once when immediate); false when there is no lane that way.
        public bool SwitchLanes(Direction direction, bool immediate)
        {
            int target = (int)m_lane + (direction == Direction.Left ? -1 : 1);
            if (target < (int)TrackPiece.Lane.Left || target > (int)TrackPiece.Lane.Right)
            {
                return false;
            }
            m_fromLane = m_lane;
            m_lane = (TrackPiece.Lane)target;
            ChangingLanesDirection = direction == Direction.Left ? Common.MoveDirection.Left : Common.MoveDirection.Right;
            m_laneChangeTime = 0.0f;
            ChangingLaneProgress = 0.0f;
            ChangingLanes = !immediate && m_laneChangeDuration > 0.0f;
            if (!ChangingLanes)
            {
                ChangingLaneProgress = 1.0f;
                m_fromLane = m_lane;
            }
            UpdateTransforms();
            return true;
        }

        public void ForceMoveToLane(TrackPiece.Lane lane)
        {
            m_lane = lane;
            m_fromLane = lane;
            ChangingLanes = false;
            ChangingLaneProgress = 1.0f;
            UpdateTransforms();
        }

        // Looks up the segment that follows the current one on the track (after the segments ahead changed).
        public void FindNextSpline(Track track)
        {
            m_track = track;
            m_nextSegment = track.GetNextSegment(m_segment);
        }

        private void UpdateTransforms()
        {
            if (m_segment == null)
            {
                return;
            }
            Vector3 position = Vector3.zero;
            Quaternion rotation = Quaternion.identity;
            for (int lane = 0; lane < LaneCount; ++lane)
            {
                m_trackers[lane].SetSplineRatio(m_segment.Pieces[lane].Spline, m_ratio);
                m_trackers[lane].GetTransform(ref position, ref rotation);
                m_laneTransforms[lane] = new LightweightTransform(position, rotation);
            }
            LightweightTransform from = m_laneTransforms[(int)m_fromLane];
            LightweightTransform to = m_laneTransforms[(int)m_lane];
            float blend = 1.0f;
            if (ChangingLanes)
            {
                AnimationCurve curve = TrackType == Track.Type.Rails ? m_laneChangeRatioRails : m_laneChangeRatio;
                blend = (curve != null && curve.length > 0) ? curve.Evaluate(ChangingLaneProgress) : ChangingLaneProgress;
            }
            LightweightTransform current = LightweightTransform.Lerp(from, to, blend);
            Position = current.Location;
            Orientation = current.Orientation;
        }
    }
}
