/*
 * Spawns a rewind checkpoint from a pool that is looked up once by name and shared by all spawns.
 * Each spawn is attached under a parent, and visitors reach it through Accept.
 */
using UnityEngine;
using SonicDash;
using SonicDash.Utils;

namespace SonicDash.Objects
{
    public class RewindCheckpoint : MonoBehaviour, Visitable
    {
        private static nwPrefabPool.PoolIdentifier s_checkpointPool = null;

        public void Accept(Visitor vistior)
        {
            vistior.Visit(this);
        }

        public static RewindCheckpoint Spawn(RewindCheckpoint source, nwPrefabPool prefabPool, Transform parent)
        {
            if (s_checkpointPool == null)
            {
                s_checkpointPool = prefabPool.GetPool("RewindCheckpoint");
            }

            RewindCheckpoint instance = prefabPool.Spawn(s_checkpointPool).GetComponent<RewindCheckpoint>();
            // SetParent keeps the instance's world position and rotation instead of resetting them
            // to the parent's origin.
            instance.transform.SetParent(parent);
            return instance;
        }

        public void OnPlayerEnter()
        {
        }
    }
}
