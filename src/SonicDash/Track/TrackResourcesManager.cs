/*
 * Holds the track's resources: the speed descriptor runs use (or a boss's override of it), the pools
 * that track segments, pieces, obstacles and track objects are spawned from, and the zone being run
 * in. Loading a zone fills the pools from its track and zone data and puts up its skybox and
 * lighting; a run goes through a list of zones in turn.
 */
using System.Collections;
using UnityEngine;
using SonicDash.Utils;

namespace SonicDash.Track
{
    /// <summary>
    /// Runs start in zone 0 of the normal zone list, loaded from Start as a coroutine, and callers
    /// can poll the static IsLoaded flag until the load finishes. LoadZone matches the zone's data
    /// by name and adds each track piece and that zone's obstacles to the track pools, skipping any
    /// prefab whose name is already there. It then waits one frame before creating the skybox and
    /// handing over the lighting. UnLoadZone removes only the skybox and the zone data; pooled
    /// prefabs stay registered for the next zone. A speed descriptor override, once set, wins over
    /// the serialized one until it is cleared.
    /// </summary>
    public class TrackResourcesManager : MonoBehaviour
    {
        public static string[] s_normalZones = { "Zone1", "Zone2", "Zone3" };
        public static string[] s_specialZones = null;

        [SerializeField]
        private SpeedDescriptor m_speedDescriptor = null;
        [SerializeField]
        private nwPrefabPool m_trackPools = null;
        [SerializeField]
        private nwPrefabPool m_objectPools = null;
        [SerializeField]
        private TrackResourcesTrackData m_trackData = null;
        [SerializeField]
        private TrackResourcesScenicData m_scenicData = null;
        [SerializeField]
        private TrackResourcesZoneData[] m_zoneData = null;

        private SpeedDescriptor m_overrideSpeedDescriptor;
        private string[] m_currentZones;
        private int m_currentZoneIndex;
        private TrackResourcesZoneData m_currentZoneData;
        private Skybox.SkyboxController m_skybox;

        public static TrackResourcesManager Instance { get; private set; }
        public static bool IsLoaded { get; private set; }
        /// <summary>
        /// These static accessors go through Instance, so they only work after this component's
        /// Awake has run.
        /// </summary>
        public static nwPrefabPool TrackPools { get { return Instance.m_trackPools; } }
        public static nwPrefabPool ObjectPools { get { return Instance.m_objectPools; } }

        public string[] CurrentZones { get { return m_currentZones; } }
        /// <summary>
        /// Indexes the current list, so it needs LoadZone or RebaseZone to have set the zones
        /// first.
        /// </summary>
        public string CurrentZoneID { get { return m_currentZones[m_currentZoneIndex]; } }
        public TrackResourcesScenicData ScenicData { get { return m_scenicData; } }
        public TrackResourcesZoneData CurrentZoneData { get { return m_currentZoneData; } }

        void Awake()
        {
            Instance = this;
            IsLoaded = false;
        }

        void Start()
        {
            StartCoroutine(LoadZone(0, s_normalZones));
        }

        public SpeedDescriptor GetSpeedDescriptor()
        {
            // A null override means no boss override is active and the serialized descriptor is
            // used.
            return m_overrideSpeedDescriptor != null ? m_overrideSpeedDescriptor : m_speedDescriptor;
        }

        public void OverrideSpeedDescriptor(SpeedDescriptor speedDescriptor)
        {
            m_overrideSpeedDescriptor = speedDescriptor;
        }

        public void ClearOverrideSpeedDescriptor()
        {
            m_overrideSpeedDescriptor = null;
        }

        public int GetNextZone()
        {
            // Wraps around the list: with three zones, index 2 gives 0 and index 0 gives 1.
            return (m_currentZoneIndex + 1) % m_currentZones.Length;
        }

        // Makes the zone list and index current without reloading (the zone loaded is already that one).
        public void RebaseZone(int zoneIndex, string[] zones)
        {
            m_currentZones = zones;
            m_currentZoneIndex = zoneIndex;
        }

        public IEnumerator LoadZone(int zoneIndex, string[] zones)
        {
            m_currentZones = zones;
            m_currentZoneIndex = zoneIndex;
            // Matches the zone data asset's name against the zone ID; with no match, the first
            // entry of m_zoneData is used so the load can still go on.
            m_currentZoneData = System.Array.Find(m_zoneData, zone => zone.name == CurrentZoneID);
            if (m_currentZoneData == null)
            {
                Debug.LogError("TrackResourcesManager: no data for zone " + CurrentZoneID);
                m_currentZoneData = m_zoneData[0];
            }

            // Track pieces are the same for every zone. The name check in AddTrackPrefab keeps
            // repeated loads from adding them twice.
            foreach (TrackPiece piece in m_trackData.TrackPieces)
            {
                AddTrackPrefab(piece.gameObject);
            }
            // Obstacles come from the zone's own data and go into the track pools, not the object
            // pools.
            foreach (TrackObstacle obstacle in m_currentZoneData.Obstacles)
            {
                AddTrackPrefab(obstacle.gameObject);
            }
            // One frame passes between filling the pools and setting up the skybox and lighting.
            yield return null;

            if (m_currentZoneData.SkyBox != null)
            {
                m_skybox = Instantiate(m_currentZoneData.SkyBox);
                m_skybox.gameObject.SetActive(true);
            }
            // Lighting is skipped when the zone has none or no LightingManager exists in the
            // scene.
            if (m_currentZoneData.Lighting != null && LightingManager.Instance != null)
            {
                LightingManager.Instance.LoadZoneLighting(m_currentZoneData.Lighting);
            }
            Debug.Log("TrackResourcesManager: zone " + CurrentZoneID + " loaded");
            // Set last, so anyone waiting on IsLoaded sees it only after the skybox and lighting
            // are in place.
            IsLoaded = true;
        }

        public IEnumerator UnLoadZone()
        {
            // Cleared first, so pollers stop treating the zone as ready before anything is torn
            // down.
            IsLoaded = false;
            if (m_skybox != null)
            {
                Destroy(m_skybox.gameObject);
                m_skybox = null;
            }
            // The pools are left as they are; only the zone's skybox and data reference are
            // dropped.
            m_currentZoneData = null;
            yield return null;
        }

        private void AddTrackPrefab(GameObject prefab)
        {
            // Prefabs are keyed by name, so a different prefab with an already-pooled name is
            // never added.
            if (m_trackPools.GetPrefab(prefab.name) == null)
            {
                m_trackPools.AddPrefab(prefab);
            }
        }
    }
}
