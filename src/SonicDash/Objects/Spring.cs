/*
 * A spring on the track that bounces the runner over to another track (the rails): which track, how
 * many segments of it to spawn, the section to spawn them from (none: the track's own templates), and
 * where the bounce lands.
 */
using UnityEngine;
using SonicDash.Templates;
using SonicDash.Track;

namespace SonicDash.Objects
{
    public class Spring : MonoBehaviour
    {
        [SerializeField]
        private Track.Track.Type m_targetTrack = Track.Track.Type.Rails;
        [SerializeField]
        private int m_numSegmentsToSpawn = 4;
        [SerializeField]
        private TemplateSection m_sectionToSpawn = null;

        public Track.Track.Type TargetTrack { get { return m_targetTrack; } }
        public int NumSegmentsToSpawn { get { return m_numSegmentsToSpawn; } }
        public TemplateSection SectionToSpawn { get { return m_sectionToSpawn; } }

        // The landing point: the tracks manager's spring-to-rails offset, taken from the spring.
        public LightweightTransform GetEndOfSpringBounce()
        {
            Vector3 offset = TracksManager.Instance.GetRelativePointToSpawnRails();
            return new LightweightTransform(transform.position + transform.rotation * offset, transform.rotation);
        }
    }
}
