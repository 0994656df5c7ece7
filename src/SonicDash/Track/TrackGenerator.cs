/*
 * Generates a track's segments one at a time from template sections: at random among its group's
 * templates (or an override list) for the current difficulty, in a fixed order, or from a specific
 * section asked for by the tracks manager (start, tunnel, fork, tutorial...). Each segment is put
 * together from pooled track pieces, one per lane, placed at the end of the previous segment, and
 * its obstacles and objects are spawned from the pools onto it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SonicDash.Objects;
using SonicDash.Templates;
using SonicDash.Utils;

namespace SonicDash.Track
{
    /// <summary>
    /// Builds a track by asking for one segment at a time: each GenerateNextSegment call takes the
    /// next template segment of m_currentSection, and when that section is used up or was dropped
    /// it calls PickNextSection. PickNextSection works through a fixed priority: a pending specific
    /// section first, then another pass of the current specific section, then the ordered list,
    /// then a random template allowed by the shared static difficulty. BeginSection restarts the
    /// segment index and drops the current TrackSection, so the next segment spawns a fresh one.
    /// SpawnSegment and SpawnPlaceable then build the segment from the pools. Start must run before
    /// random generation, because it loads the group's templates.
    /// </summary>
    public class TrackGenerator : MonoBehaviour
    {
        /// <summary>
        /// Random picks by difficulty, Ordered cycles through m_orderedSections, and
        /// SpecificSection repeats one chosen section.
        /// </summary>
        public enum GenerationType
        {
            Random,
            Ordered,
            SpecificSection,
        }

        /// <summary>
        /// Lane indices 0..2 are cast to TrackPiece.Lane, so the template arrays are read in left,
        /// middle, right order.
        /// </summary>
        private const int LaneCount = 3;

        /// <summary>
        /// Static, so every generator shares it; PickNextSection compares it with each section's
        /// m_minDifficulty. At 2.5, sections with a minimum of 1 or 2 qualify and a minimum of 3
        /// does not.
        /// </summary>
        private static float s_difficulty = 1.0f;

        [SerializeField]
        private Track m_track = null;
        [SerializeField]
        private TemplateGroups.Group m_group = TemplateGroups.Group.NONE;

        /// <summary>
        /// Stays null when m_group is NONE or no list exists at the path; random generation then
        /// yields no section unless an override list is in use.
        /// </summary>
        private TemplateSectionList m_standardTemplates;
        private TemplateSectionList m_overrideTemplates;
        private bool m_useOverrideTemplates;
        private TemplateSection[] m_orderedSections;
        /// <summary>
        /// Never wrapped back to zero here; PickNextSection takes it modulo the list length.
        /// </summary>
        private int m_orderedIndex;
        private GenerationType m_baseGenerationType = GenerationType.Random;

        /// <summary>
        /// Null means the next GenerateNextSegment picks a new section; m_segmentIndex is the
        /// template segment that gets generated next.
        /// </summary>
        private TemplateSection m_currentSection;
        private int m_segmentIndex;
        /// <summary>
        /// The spawned TrackSection that new segments join. It is null after BeginSection, or
        /// missing from the track once the track despawned it.
        /// </summary>
        private TrackSection m_trackSection;
        private TemplateSection m_specificSection;
        /// <summary>
        /// 0 repeats the section without end; m_specificDone counts finished passes, and a false
        /// m_returnToPrevious also keeps the section repeating.
        /// </summary>
        private int m_specificRepeats;
        private int m_specificDone;
        private bool m_returnToPrevious = true;

        public bool IsLoaded { get; private set; }
        /// <summary>
        /// CurrentGenerationType is the kind of section being generated now. For
        /// NextGenerationType, only the SpecificSection value changes what PickNextSection does;
        /// any other value makes it follow m_baseGenerationType.
        /// </summary>
        public GenerationType CurrentGenerationType { get; private set; }
        public GenerationType NextGenerationType { get; private set; }

        /// <summary>
        /// Takes effect at the next random pick; a section already begun runs on unchanged.
        /// </summary>
        public static void ChangeDifficulty(float difficulty)
        {
            s_difficulty = difficulty;
        }

        void Start()
        {
            // A start begins at the lowest difficulty, whatever run the last one was in.
            s_difficulty = 1.0f;
            if (m_group != TemplateGroups.Group.NONE)
            {
                // For example, Group.Rails loads "Track/Rails".
                m_standardTemplates = Resources.Load<TemplateSectionList>("Track/" + TemplateGroups.GetNameForGroup(m_group));
            }
            IsLoaded = true;
        }

        /// <summary>
        /// Clears the whole track, which also sets TrackLength back to 0, and drops any pending
        /// specific section. The ordered and override lists are kept.
        /// </summary>
        public void Reset(bool ordered)
        {
            m_track.Clear();
            m_currentSection = null;
            m_trackSection = null;
            m_orderedIndex = 0;
            m_specificSection = null;
            m_baseGenerationType = ordered ? GenerationType.Ordered : GenerationType.Random;
            CurrentGenerationType = m_baseGenerationType;
            NextGenerationType = m_baseGenerationType;
        }

        public void UseStandardTemplates(bool useStandard)
        {
            m_useOverrideTemplates = !useStandard;
        }

        /// <summary>
        /// The override list is only used when it is non-null, even if useNow is true.
        /// </summary>
        public void OverrideTemplates(TemplateSectionList templates, bool useNow)
        {
            m_overrideTemplates = templates;
            m_useOverrideTemplates = useNow;
        }

        /// <summary>
        /// Without forceNow, the section in progress finishes before the ordered list takes over.
        /// resetToBeginning starts again from its first entry.
        /// </summary>
        public void SetGenerationToOrdered(TemplateSection[] sections, bool forceNow, bool resetToBeginning)
        {
            m_orderedSections = sections;
            m_baseGenerationType = GenerationType.Ordered;
            if (resetToBeginning)
            {
                m_orderedIndex = 0;
            }
            NextGenerationType = GenerationType.Ordered;
            if (forceNow)
            {
                m_currentSection = null;
            }
        }

        // Generates the section repeats times (0: until told otherwise), now or once the current section ends.
        public void SetGenerationToSpecific(TemplateSection section, int repeats, bool forceNow, bool resetToBeginning, bool returnToPrevious)
        {
            m_specificSection = section;
            m_specificRepeats = repeats;
            m_specificDone = 0;
            m_returnToPrevious = returnToPrevious;
            NextGenerationType = GenerationType.SpecificSection;
            if (forceNow)
            {
                // Begun right away, so the request is consumed here. NextGenerationType goes back
                // to the base type, or PickNextSection would begin the section anew instead of
                // counting it as a finished pass.
                BeginSection(GenerationType.SpecificSection, section);
                NextGenerationType = m_baseGenerationType;
            }
            else if (resetToBeginning && CurrentGenerationType == GenerationType.SpecificSection && m_currentSection == section)
            {
                // Not forced: if this same section is already being repeated, it restarts from its
                // first segment and keeps the current TrackSection.
                m_segmentIndex = 0;
            }
        }

        // Ends a repeating tunnel section: the next segment starts the next section.
        public void GenerateTunnelExit()
        {
            // Only a specific section is cut short. Setting the base type keeps PickNextSection's
            // repeat branch from beginning the same section again.
            if (CurrentGenerationType == GenerationType.SpecificSection)
            {
                m_currentSection = null;
                CurrentGenerationType = m_baseGenerationType;
            }
        }

        public void GenerateGroundRails()
        {
            // Loaded on each call. One rails section, chosen at random, is queued for a single
            // pass after the current section, and generation then returns to the base type.
            TemplateSectionList rails = Resources.Load<TemplateSectionList>("Track/" + TemplateGroups.GetNameForGroup(TemplateGroups.Group.Rails));
            if (rails != null && rails.Templates.Length > 0)
            {
                SetGenerationToSpecific(rails.Templates[Random.Range(0, rails.Templates.Length)], 1, false, true, true);
            }
        }

        // The next segment starts a new section (a side track starting again somewhere else).
        public void StartNextSection()
        {
            m_currentSection = null;
        }

        public void DespawnFirstSegment()
        {
            // Does nothing on an empty track.
            if (m_track.m_segments.Count > 0)
            {
                m_track.DespawnSegmentAtIndex(0);
            }
        }

        /// <summary>
        /// The result comes back through the generated pair (First is the section, Second the
        /// template segment), since an iterator can't have out parameters. All the work runs before
        /// the yield; blocking skips the one-frame wait. If no section can be picked, the coroutine
        /// ends and the pair is left as it was.
        /// </summary>
        public IEnumerator GenerateNextSegment(TrackPiece.Lane lane, Pair<TemplateSection, TemplateSegment> generated, bool restrictGaps, bool blocking)
        {
            // For example, a section of 4 segments is used up once m_segmentIndex reaches 4.
            if (m_currentSection == null || m_segmentIndex >= m_currentSection.m_templateSegments.Length)
            {
                PickNextSection();
            }
            if (m_currentSection == null)
            {
                yield break;
            }
            // The track despawns a TrackSection when its last segment goes, so a section still
            // being generated may need a new pooled one.
            if (m_trackSection == null || !m_track.m_sections.Contains(m_trackSection))
            {
                SpawnTrackSection();
            }
            // Uses the current index, then moves past it.
            TemplateSegment template = m_currentSection.m_templateSegments[m_segmentIndex++];
            TrackSegment segment = SpawnSegment(template, lane, restrictGaps);
            for (int i = 0; template.m_objects != null && i < template.m_objects.Length; ++i)
            {
                SpawnPlaceable(template.m_objects[i], segment);
            }
            m_trackSection.OnSegmentsMoved();
            generated.First = m_currentSection;
            generated.Second = template;
            if (!blocking)
            {
                yield return null;
            }
        }

        private void PickNextSection()
        {
            // A pending specific request beats everything else and is consumed here.
            if (NextGenerationType == GenerationType.SpecificSection && m_specificSection != null)
            {
                NextGenerationType = m_baseGenerationType;
                BeginSection(GenerationType.SpecificSection, m_specificSection);
                return;
            }
            // The section that just ended was specific, so a pass is counted. With 3 repeats and
            // return set, passes 1 and 2 repeat it; after the third, m_specificDone is 3, which is
            // not below 3, so generation falls through to the base type.
            if (CurrentGenerationType == GenerationType.SpecificSection && m_currentSection != null)
            {
                m_specificDone++;
                if (m_specificRepeats <= 0 || m_specificDone < m_specificRepeats || !m_returnToPrevious)
                {
                    BeginSection(GenerationType.SpecificSection, m_currentSection);
                    return;
                }
            }
            NextGenerationType = m_baseGenerationType;
            if (m_baseGenerationType == GenerationType.Ordered && m_orderedSections != null && m_orderedSections.Length > 0)
            {
                // Cycles through the list: with 3 sections the picks run 0, 1, 2, 0, 1...
                BeginSection(GenerationType.Ordered, m_orderedSections[m_orderedIndex++ % m_orderedSections.Length]);
                return;
            }
            TemplateSectionList list = (m_useOverrideTemplates && m_overrideTemplates != null) ? m_overrideTemplates : m_standardTemplates;
            // With no templates, m_currentSection is null and GenerateNextSegment ends without a
            // segment.
            if (list == null || list.Templates.Length == 0)
            {
                m_currentSection = null;
                return;
            }
            List<TemplateSection> allowed = new List<TemplateSection>();
            foreach (TemplateSection section in list.Templates)
            {
                if (section.m_minDifficulty <= s_difficulty)
                {
                    allowed.Add(section);
                }
            }
            // If no template meets the difficulty, any template may be used, so generation never
            // stalls. Random.Range excludes its int maximum.
            if (allowed.Count == 0)
            {
                allowed.AddRange(list.Templates);
            }
            BeginSection(GenerationType.Random, allowed[Random.Range(0, allowed.Count)]);
        }

        private void BeginSection(GenerationType type, TemplateSection section)
        {
            CurrentGenerationType = type;
            m_currentSection = section;
            m_segmentIndex = 0;
            // Forces a new TrackSection for every section begun, even when the same section
            // repeats.
            m_trackSection = null;
        }

        private void SpawnTrackSection()
        {
            nwPrefabPool pools = TrackResourcesManager.TrackPools;
            // Taken from the pool named "TrackSection" and named after the template section.
            m_trackSection = pools.Spawn(pools.GetPool("TrackSection")).GetComponent<TrackSection>();
            m_trackSection.name = m_currentSection.name;
            m_trackSection.transform.SetParent(m_track.transform, false);
            m_trackSection.OnSpawn();
            m_track.m_sections.Add(m_trackSection);
        }

        // Puts the segment after the last one (its middle lane in line with the given lane of the last one), or at the track's start.
        private TrackSegment SpawnSegment(TemplateSegment template, TrackPiece.Lane lane, bool restrictGaps)
        {
            nwPrefabPool pools = TrackResourcesManager.TrackPools;
            TrackSegment last = m_track.GetLastSegment();
            TrackSegment segment = pools.Spawn(pools.GetPool("TrackSegment")).GetComponent<TrackSegment>();
            segment.transform.SetParent(m_track.transform, false);
            if (last != null)
            {
                // Joins the last segment at its outgoing control point. The new origin is moved by
                // the lane's offset along that point's local x, so the new segment lines up with
                // the chosen lane.
                LightweightTransform end = last.EndPoints[(int)TrackSegment.Point.ControlPointOut];
                segment.transform.position = end.Location + end.Orientation * new Vector3(TrackPiece.LaneOffset(lane), 0.0f, 0.0f);
                segment.transform.rotation = end.Orientation;
            }
            else
            {
                segment.transform.position = m_track.transform.position;
                segment.transform.rotation = m_track.transform.rotation;
            }

            TrackPiece[] pieces = new TrackPiece[LaneCount];
            bool[] goingToTunnel = new bool[LaneCount];
            for (int laneIndex = 0; laneIndex < LaneCount; ++laneIndex)
            {
                TrackPiece.Type type = template.GetPieceType(laneIndex);
                // restrictGaps turns gap pieces into straight ones.
                if (restrictGaps && type == TrackPiece.Type.Gap)
                {
                    type = TrackPiece.Type.Straight;
                }
                // Taken from the pool named after the piece type, such as "Straight".
                TrackPiece piece = pools.Spawn(pools.GetPool(type.ToString())).GetComponent<TrackPiece>();
                piece.PieceLane = (TrackPiece.Lane)laneIndex;
                piece.Level = template.GetLevel(laneIndex);
                piece.transform.SetParent(segment.transform, false);
                // Height is the level times TrackLevelHeight, so level 2 sits two steps up.
                piece.transform.localPosition = new Vector3(TrackPiece.LaneOffset(piece.PieceLane), piece.Level * TracksManager.TrackLevelHeight, 0.0f);
                piece.transform.localRotation = Quaternion.identity;
                pieces[laneIndex] = piece;
                goingToTunnel[laneIndex] = template.IsGoingToTunnel(laneIndex);
            }
            // The post-increment gives the segment the current length as its number and then
            // counts it; Track.DespawnSegmentAtIndex hands the number back when the last of
            // several segments is removed.
            segment.Setup(m_track.TrackLength++, template.m_type, pieces, goingToTunnel);
            segment.Section = m_trackSection;
            m_trackSection.Segments.Add(segment);
            m_track.m_segments.Add(segment);
            return segment;
        }

        // Spawns a template's obstacle or object onto the segment, in its lane and at its distance along.
        private void SpawnPlaceable(TemplatePlaceable template, TrackSegment segment)
        {
            // A placeable in Lane.Any sits on the middle piece but keeps Any as its lane.
            // GetObstaclesNear then matches it only on an Any query.
            TrackPiece piece = segment.GetPiece(template.m_lane == TrackPiece.Lane.Any ? TrackPiece.Lane.Middle : template.m_lane);
            // x and y come from the piece, so the placeable follows its lane and level. z is the
            // fraction times the segment length: 0.5 on a 40-long segment gives 20.
            Vector3 localPosition = new Vector3(piece.transform.localPosition.x, piece.transform.localPosition.y, template.m_position * segment.Length);

            // The track pools are checked first; only a prefab there with a TrackObstacle is
            // placed as an obstacle.
            GameObject obstaclePrefab = TrackResourcesManager.TrackPools.GetPrefab(template.m_name);
            if (obstaclePrefab != null && obstaclePrefab.GetComponent<TrackObstacle>() != null)
            {
                TrackObstacle obstacle = TrackObstacle.SpawnAndPlaceObstacleLike(obstaclePrefab.GetComponent<TrackObstacle>(), segment.gameObject, localPosition, Quaternion.identity);
                obstacle.m_lane = template.m_lane;
                obstacle.IsBanished = false;
                segment.AddPlaceable(obstacle);
                return;
            }

            GameObject source = TrackResourcesManager.ObjectPools.GetPrefab(template.m_name);
            if (source == null)
            {
                // A name found in neither pool is logged and skipped.
                Debug.LogError("TrackGenerator: nothing to place named " + template.m_name);
                return;
            }
            GameObject spawned = SpawnObject(source, segment.transform);
            // SpawnObject returns null when PowerUp.Spawn gives nothing back.
            if (spawned == null)
            {
                return;
            }
            spawned.transform.localPosition = localPosition;
            spawned.transform.localRotation = Quaternion.identity;
            TrackObject trackObject = spawned.GetComponent<TrackObject>();
            trackObject.m_lane = template.m_lane;
            trackObject.IsBanished = false;
            // A Reference already receives the track section when it is spawned, so OnSpawned is
            // skipped for it.
            if (source.GetComponent<Reference>() == null)
            {
                trackObject.OnSpawned(source, m_trackSection);
            }
            segment.AddPlaceable(trackObject);

            LightWeightRingStreak streak = spawned.GetComponent<LightWeightRingStreak>();
            if (streak != null)
            {
                streak.Place(segment, template.m_lane, template.m_position, template.m_count);
            }
            TrackMovable movable = spawned.GetComponent<TrackMovable>();
            if (movable != null)
            {
                movable.Initialize(template.m_lane);
            }
            // Each placed object, references included, is added to the current track section.
            m_trackSection.AddObject(trackObject, true);
        }

        /// <summary>
        /// The first matching component in this fixed order decides how the object spawns. A prefab
        /// with none of them comes from the object pool named after it. PowerUp is also told
        /// whether this is the main track.
        /// </summary>
        private GameObject SpawnObject(GameObject source, Transform parent)
        {
            nwPrefabPool pools = TrackResourcesManager.ObjectPools;
            if (source.GetComponent<PowerUp>() != null)
            {
                PowerUp powerUp = PowerUp.Spawn(source.GetComponent<PowerUp>(), pools, parent, m_track.TrackType == Track.Type.Main);
                return powerUp != null ? powerUp.gameObject : null;
            }
            if (source.GetComponent<Enemy>() != null)
            {
                return Enemy.Spawn(source.GetComponent<Enemy>(), pools, parent).gameObject;
            }
            if (source.GetComponent<Hoop>() != null)
            {
                return Hoop.Spawn(source.GetComponent<Hoop>(), pools, parent).gameObject;
            }
            if (source.GetComponent<Dashpad>() != null)
            {
                return Dashpad.Spawn(source.GetComponent<Dashpad>(), pools, parent).gameObject;
            }
            if (source.GetComponent<Reference>() != null)
            {
                return Reference.Spawn(source.GetComponent<Reference>(), pools, parent, m_trackSection).gameObject;
            }
            if (source.GetComponent<RewindCheckpoint>() != null)
            {
                return RewindCheckpoint.Spawn(source.GetComponent<RewindCheckpoint>(), pools, parent).gameObject;
            }
            if (source.GetComponent<OverlayTrigger>() != null)
            {
                return OverlayTrigger.Spawn(source.GetComponent<OverlayTrigger>(), pools, parent).gameObject;
            }
            if (source.GetComponent<BossMine>() != null)
            {
                return BossMine.Spawn(source.GetComponent<BossMine>(), pools, parent).gameObject;
            }
            GameObject spawned = pools.Spawn(pools.GetPool(source.name));
            spawned.transform.SetParent(parent, false);
            return spawned;
        }
    }
}
