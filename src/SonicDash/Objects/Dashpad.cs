/*
 * Spawns dashpads from a prefab pool at the origin of a parent transform, and lets gameplay switch
 * the dashpad's own collider off after use. Spawn switches the collider back on so a reused pool
 * instance can be hit again.
 */
using UnityEngine;
using SonicDash.Utils;

namespace SonicDash.Objects
{
    public class Dashpad : MonoBehaviour, Visitable
    {
        /// <summary>
        /// Cached in Awake from this GameObject; stays null if there is no Collider, which both
        /// collider methods tolerate.
        /// </summary>
        private Collider m_collider;

        private static nwPrefabPool.PoolIdentifier s_dashpadPool = null;

        public void Accept(Visitor vistior)
        {
            vistior.Visit(this);
        }

        /// <summary>
        /// Spawns a new Dashpad, activate it, and parents it
        /// </summary>
        /// <param name="source"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static Dashpad Spawn(Dashpad source, nwPrefabPool prefabPool, Transform parent)
        {
            // The pool identifier is looked up once, on the first spawn, and kept for all later
            // spawns.
            if (s_dashpadPool == null)
            {
                s_dashpadPool = prefabPool.GetPool("Dashpad");
            }

            Dashpad dashpad = prefabPool.Spawn(s_dashpadPool).GetComponent<Dashpad>();

            dashpad.transform.parent = parent.transform;
            dashpad.transform.localPosition = Vector3.zero;
            dashpad.transform.localRotation = Quaternion.identity;

            if (dashpad.m_collider != null)
            {
                dashpad.m_collider.enabled = true;
            }
            
            return dashpad;
        }

        public void DeactivateCollider()
        {
            if( m_collider != null )
            {
                m_collider.enabled = false;
            }
        }

        private void Awake()
        {
            m_collider = transform.GetComponent<Collider>();
        }
    }
}
