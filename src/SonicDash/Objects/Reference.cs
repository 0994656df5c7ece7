/*
 * Spawns a pooled object under a parent and passes the template's GameObject and the track section
 * to its TrackObject component through OnSpawned. The pool identifier is fetched once and shared
 * by all Reference spawns. After Spawn, the cached TrackObject is exposed to visitors and other
 * callers.
 */
using SonicDash;
using UnityEngine;
using SonicDash.Track;
using SonicDash.Utils;

namespace SonicDash.Objects
{
    public class Reference : MonoBehaviour, Visitable
    {
        private static nwPrefabPool.PoolIdentifier s_referencePool = null;

        public void Accept(Visitor vistior)
        {
            vistior.Visit(this);
        }

        /// <summary>
        /// Spawns this Reference object.
        /// </summary>
        /// <param name="source">The Reference template as it appears in the inspector.</param>
        /// <returns>Instance of Reference that is spawned out of the pool.</returns>
        public static Reference Spawn(Reference source, nwPrefabPool prefabPool, Transform parent, TrackSection trackSection)
        {
            if (s_referencePool == null)
            {
                s_referencePool = prefabPool.GetPool("Reference");
            }

            Reference instance = prefabPool.Spawn(s_referencePool).GetComponent<Reference>();
            instance.transform.parent = parent.transform;
            // Resets the local pose so the instance sits exactly at the parent's origin and
            // orientation.
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localRotation = Quaternion.identity;
            // Cached here so the TrackObject property needs no GetComponent call; Spawn sets it on
            // each reuse of a pooled instance.
            instance.m_trackObject = instance.GetComponent<TrackObject>();
            instance.m_trackObject.OnSpawned(source.gameObject, trackSection);

            return instance;
        }

        private TrackObject m_trackObject;
        public TrackObject TrackObject { get { return m_trackObject; } }
    }
}
