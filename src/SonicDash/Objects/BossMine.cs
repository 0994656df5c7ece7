/*
 * Spawns boss mines from a shared prefab pool and keeps the current boss's set of mine positions
 * in step with which mines are live. Spawn copies the source's local pose and type onto a pooled
 * instance and registers it with the boss. OnDisable, which also runs when the instance is
 * deactivated, unregisters it.
 */
using System;
using SonicDash.Boss;
using SonicDash.Player;
using SonicDash.Utils;
using UnityEngine;

namespace SonicDash.Objects
{
    public class BossMine : MonoBehaviour, Visitable
    {
        public enum MineType
        {
            Permanent,
            Interactable
        }

        [SerializeField]
        private MineType m_type;
     
        public MineType Type { get { return m_type; } }

        /// <summary>
        /// Pool identifier resolved from the first prefabPool passed to Spawn and reused by every
        /// later call.
        /// </summary>
        private static nwPrefabPool.PoolIdentifier s_bossMinePool = null;

        public void Accept(Visitor vistior)
        {
            vistior.Visit(this);
        }

        void OnDisable()
        {
            if(BossLoader.Instance!=null && BossLoader.Instance.CurrentBoss!=null)
            {
                BossLoader.Instance.CurrentBoss.RemoveMinePosition(this);
            }
        }

        public static BossMine Spawn(BossMine source, nwPrefabPool prefabPool, Transform parent)
        {
            s_bossMinePool = s_bossMinePool ?? prefabPool.GetPool("BossMine");

            BossMine mine = prefabPool.Spawn(s_bossMinePool).GetComponent<BossMine>();
            
            Transform trans = mine.transform;
            // The parent is set before the local pose, so the copied position and rotation are
            // interpreted relative to the new parent.
            mine.transform.parent = parent.transform;
            trans.localPosition = source.transform.localPosition;
            trans.localRotation = source.transform.localRotation;

            mine.m_type = source.Type;

            if (BossLoader.Instance.CurrentBoss != null)
            {
                BossLoader.Instance.CurrentBoss.AddMinePosition(mine);
            }

            return mine;
        }
    }
}
