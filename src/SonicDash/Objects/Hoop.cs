/*
 * Spawns hoops from a prefab pool and places each at the origin of the given parent with no
 * rotation; the source argument is not read.
 */
using UnityEngine;
using SonicDash.Utils;

namespace SonicDash.Objects
{
    public class Hoop : MonoBehaviour, Visitable
    {
        private static nwPrefabPool.PoolIdentifier s_hoopPool = null;

        public void Accept(Visitor vistior)
        {
            vistior.Visit(this);
        }

        /// <summary>
        /// Spawns a new Hoop, activate it, and parents it
        /// </summary>
        /// <param name="source"></param>
        /// <param name="parent"></param>
        /// <returns>Hoop object</returns>
        public static Hoop Spawn(Hoop source, nwPrefabPool prefabPool, Transform parent)
        {
            // The pool lookup happens only on the first spawn; later calls reuse the stored
            // identifier whichever prefabPool they receive.
            if (s_hoopPool == null)
            {
                s_hoopPool = prefabPool.GetPool("ObjectHoop");
            }

            Hoop hoop = prefabPool.Spawn(s_hoopPool).GetComponent<Hoop>();

            hoop.transform.parent = parent.transform;
            hoop.transform.localPosition = Vector3.zero;
            hoop.transform.localRotation = Quaternion.identity;

            return hoop;
        }
    }
}
