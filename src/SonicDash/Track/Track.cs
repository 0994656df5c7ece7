/*
 * A track (the main road, a rails or enerbeam side track...): the segments currently spawned on it in
 * running order, the template sections they belong to, and the queries and clean-ups that work over
 * them. Despawned segments, their pieces and their obstacles go back to the track pools.
 */
using System.Collections.Generic;
using UnityEngine;
using SonicDash.Objects;
using SonicDash.Utils;

namespace SonicDash.Track
{
    public class Track : MonoBehaviour
    {
        public enum Type
        {
            Main,
            Rails,
            Enerbeam,
            Floor,
            Spline,
        }

        [SerializeField]
        private Type m_trackType;

        public List<TrackSegment> m_segments = new List<TrackSegment>();
        public List<TrackSection> m_sections = new List<TrackSection>();

        public Type TrackType { get { return m_trackType; } }

        // Segments generated since the track was last cleared; the next segment gets this number.
        public int TrackLength { get; set; }

        public TrackSegment GetLastSegment()
        {
            return m_segments.Count > 0 ? m_segments[m_segments.Count - 1] : null;
        }

        public TrackSegment GetNextSegment(TrackSegment segment)
        {
            int index = m_segments.IndexOf(segment);
            return (index >= 0 && index + 1 < m_segments.Count) ? m_segments[index + 1] : null;
        }

        public TrackSegment FindNearestSegment(Vector3 position)
        {
            TrackSegment nearest = null;
            float best = float.MaxValue;
            for (int i = 0; i < m_segments.Count; ++i)
            {
                Vector3 point = m_segments[i].Pieces[(int)TrackPiece.Lane.Middle].Spline.FindNearestPointOnSpline(position).m_position;
                if ((point - position).sqrMagnitude < best)
                {
                    best = (point - position).sqrMagnitude;
                    nearest = m_segments[i];
                }
            }
            return nearest;
        }

        public void Clear()
        {
            while (m_segments.Count > 0)
            {
                DespawnSegmentAtIndex(m_segments.Count - 1);
            }
            TrackLength = 0;
        }

        // Removing the last of several segments takes back its generation, so numbering carries on from it.
        public void DespawnSegmentAtIndex(int index)
        {
            TrackSegment segment = m_segments[index];
            if (index > 0 && index == m_segments.Count - 1)
            {
                TrackLength--;
            }
            m_segments.RemoveAt(index);

            for (int i = 0; i < segment.Placeables.Count; ++i)
            {
                TrackPlaceable placeable = segment.Placeables[i];
                if (placeable is TrackObstacle && placeable.transform.parent == segment.transform)
                {
                    TrackResourcesManager.TrackPools.Despawn(placeable.gameObject);
                }
            }
            segment.Placeables.Clear();

            TrackSection section = segment.Section;
            if (section != null)
            {
                section.Segments.Remove(segment);
                if (section.Segments.Count == 0)
                {
                    ClearMovers(section);
                    section.OnDespawn();
                    m_sections.Remove(section);
                    TrackResourcesManager.TrackPools.Despawn(section.gameObject);
                }
                segment.Section = null;
            }

            for (int lane = 0; lane < segment.Pieces.Length; ++lane)
            {
                TrackResourcesManager.TrackPools.Despawn(segment.Pieces[lane].gameObject);
            }
            TrackResourcesManager.TrackPools.Despawn(segment.gameObject);
        }

        // Takes the section's enemies off the enemy list and stops its track movers before they go back to the pool.
        private static void ClearMovers(TrackSection section)
        {
            for (int i = 0; section.Objects != null && i < section.Objects.Count; ++i)
            {
                Enemy enemy = section.Objects[i].GetComponent<Enemy>();
                if (enemy != null)
                {
                    enemy.Clear();
                }
                TrackMovable movable = section.Objects[i].GetComponent<TrackMovable>();
                if (movable != null)
                {
                    movable.Clear();
                }
            }
        }

        // Keeps the given number of segments past the player's and despawns the tunnel segments beyond them.
        public void RemoveTunnelSegmentsUntil(int numSegmentsToKeep, TrackSegment playerSegment)
        {
            int keepUntil = m_segments.IndexOf(playerSegment) + numSegmentsToKeep;
            for (int index = m_segments.Count - 1; index > keepUntil && index > 0; --index)
            {
                if (m_segments[index].SegmentType == TrackSegment.Type.Tunnel)
                {
                    DespawnSegmentAtIndex(index);
                }
            }
        }

        // Despawns every segment ahead of the first tunnel segment (the old zone's road).
        public void DespawnEverythingBeforeTunnel()
        {
            while (m_segments.Count > 0 && m_segments[0].SegmentType != TrackSegment.Type.Tunnel && m_segments.Exists(s => s.SegmentType == TrackSegment.Type.Tunnel))
            {
                DespawnSegmentAtIndex(0);
            }
        }

        // Banishes the placeables whose z lies within the distance after and/or before the position.
        public void BanishPlaceablesAround(TrackSegment segment, Vector3 position, float distance, bool after, bool before)
        {
            for (int index = 0; index < m_segments.Count; ++index)
            {
                List<TrackPlaceable> placeables = m_segments[index].Placeables;
                for (int i = 0; i < placeables.Count; ++i)
                {
                    float dz = placeables[i].transform.position.z - position.z;
                    if ((after && dz >= 0.0f && dz <= distance) || (before && dz <= 0.0f && dz >= -distance))
                    {
                        placeables[i].Banish();
                    }
                }
            }
        }

        // Shows (true) or hides (false) the obstacles still on the track, around a dash.
        public void HideObjectsWhenDashing(bool visible)
        {
            for (int index = 0; index < m_segments.Count; ++index)
            {
                List<TrackPlaceable> placeables = m_segments[index].Placeables;
                for (int i = 0; i < placeables.Count; ++i)
                {
                    if (placeables[i] is TrackObstacle && !placeables[i].IsBanished)
                    {
                        placeables[i].gameObject.SetActive(visible);
                    }
                }
            }
        }

        // Nearest active obstacle of the flagged categories in the lane, within the distance and the arc around forward.
        public TrackObstacle GetNearestObstacleInArc(TrackSegment segment, Vector3 position, Vector3 forward, float arcAngle, float maxDistance, TrackPiece.Lane lane, BitFlags32 flags, out float distance)
        {
            List<TrackObstacle> obstacles = new List<TrackObstacle>();
            GetObstaclesNear(segment, position, maxDistance, lane, true, false, ref obstacles);
            TrackObstacle nearest = null;
            distance = float.MaxValue;
            for (int i = 0; i < obstacles.Count; ++i)
            {
                Vector3 toObstacle = obstacles[i].transform.position - position;
                if (!flags.isIndexSet((int)obstacles[i].Category) || Vector3.Angle(toObstacle, forward) > arcAngle)
                {
                    continue;
                }
                if (toObstacle.magnitude < distance)
                {
                    distance = toObstacle.magnitude;
                    nearest = obstacles[i];
                }
            }
            return nearest;
        }

        // Adds the active obstacles in the lane within the distance, on the segment and on the ones after and/or before it.
        public void GetObstaclesNear(TrackSegment segment, Vector3 position, float distance, TrackPiece.Lane lane, bool after, bool before, ref List<TrackObstacle> obstacles)
        {
            int start = m_segments.IndexOf(segment);
            if (start < 0)
            {
                return;
            }
            float squared = distance * distance;
            for (int index = before ? 0 : start; index < (after ? m_segments.Count : start + 1); ++index)
            {
                List<TrackPlaceable> placeables = m_segments[index].Placeables;
                for (int i = 0; i < placeables.Count; ++i)
                {
                    TrackObstacle obstacle = placeables[i] as TrackObstacle;
                    if (obstacle != null && obstacle.gameObject.activeInHierarchy && (lane == TrackPiece.Lane.Any || obstacle.m_lane == lane)
                        && (obstacle.transform.position - position).sqrMagnitude <= squared)
                    {
                        obstacles.Add(obstacle);
                    }
                }
            }
        }
    }
}
