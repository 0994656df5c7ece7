/*
 * Hands out pooled scenery pieces of the kind asked for, from the current zone's scenic data, and
 * takes them back.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SonicDash.Track
{
    public class ScenicGenerator : MonoBehaviour
    {
        [SerializeField]
        private nwPrefabPool m_pool = null;

        private readonly List<ScenicSegment> m_spawned = new List<ScenicSegment>();

        // A piece of the kind, or of the normal kind when the zone has none of it.
        public ScenicSegment GetNextScenicSegment(ScenicSegment.Type type)
        {
            ScenicSegment[] scenics = TrackResourcesManager.Instance.ScenicData.Scenics;
            ScenicSegment prefab = System.Array.Find(scenics, s => s.m_type == type) ?? System.Array.Find(scenics, s => s.m_type == ScenicSegment.Type.Normal);
            if (m_pool.GetPrefab(prefab.name) == null)
            {
                m_pool.AddPrefab(prefab.gameObject);
            }
            ScenicSegment scenic = m_pool.Spawn(m_pool.GetPool(prefab.name)).GetComponent<ScenicSegment>();
            scenic.transform.SetParent(transform, false);
            m_spawned.Add(scenic);
            return scenic;
        }

        public void DespawnScenic(ScenicSegment scenic)
        {
            m_spawned.Remove(scenic);
            m_pool.Despawn(scenic.gameObject);
        }

        // Takes back every piece out on the track (the zone is changing).
        public void Unload()
        {
            while (m_spawned.Count > 0)
            {
                DespawnScenic(m_spawned[0]);
            }
        }
    }
}
