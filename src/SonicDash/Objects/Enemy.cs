/*
 * Manages pooled track enemies and a static list of the live ones, which gameplay queries by
 * distance, lane, kind and direction. Spawn picks the pool by kind, resets the pose, caches
 * components and adds the instance to the list. Kill, Clear and OnDestroy take it out again, and
 * Kill also awards score and stats. Each frame, Update watches a mover to trigger the character's
 * hop past a MotoBug. For an enemy carrying an attack, it also turns the attack on once the
 * character is close enough.
 */
using System.Collections.Generic;
using UnityEngine;
using SonicDash.Utils;
using SonicDash.Track;
using SonicDash.Gameplay;
using SonicDash.Player;




namespace SonicDash.Objects
{
    public class Enemy : MonoBehaviour, Visitable
    {
        public enum Kind
        {
            Bee, Crab, MotoBug, BeeWithAttack
        }

        public Kind m_kind = Kind.Bee;
        private static nwPrefabPool.PoolIdentifier s_beePool = null;
        private static nwPrefabPool.PoolIdentifier s_motoBugPool;
        private static nwPrefabPool.PoolIdentifier s_crabPool;
        private static nwPrefabPool.PoolIdentifier s_beeWithAttackPool;
        /// <summary>
        /// Live enemies shared by all instances; the static queries read only this list, so an
        /// enemy missing from it cannot be found or killed by them.
        /// </summary>
        private static List<Enemy> s_enemyList = new List<Enemy>(32);

        private TrackMovable m_movable;
        /// <summary>
        /// Previous frame's value of IsMovingAwayFromCharacter, kept so Update reacts only to the
        /// change from false to true.
        /// </summary>
        private bool m_previousMovableWasMovingAwayFromCharater = false;

        private TrackObject m_trackObject;

        private Animator m_animator;
        private bool m_animatorStarted;
        private EnemyAttack m_eAttack;

        [SerializeField] private GameObject m_smashExplosionPoint;

        public void Accept(Visitor vistior)
        {
            vistior.Visit(this);
        }

        /// <summary>
        /// m_animator is only set by Spawn, so before that the fallback yields null when no
        /// explosion point is assigned.
        /// </summary>
        public GameObject GetExplosionPoint()
        {
            if (m_smashExplosionPoint != null)
            {
                return m_smashExplosionPoint;
            }
            else if (m_animator != null)
            {
                return m_animator.gameObject;
            }

            return null;
        }

        private void Awake()
        {
            if (s_enemyList == null)
            {
                s_enemyList = new List<Enemy>(32);
            }

            // The lane filters in the static queries read this TrackObject on every listed enemy.
            m_trackObject = GetComponent<TrackObject>();
        }

        // A destroyed enemy (the scene unloaded) leaves the list of live enemies.
        private void OnDestroy()
        {
            s_enemyList.Remove(this);
        }

        /// <summary>
        /// Spawns a new Enemy, activate it, and parents it
        /// </summary>
        /// <param name="source"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static Enemy Spawn(Enemy source, nwPrefabPool prefabPool, Transform parent)
        {
            // Each pool identifier is looked up once, on the first spawn of any kind, and reused
            // afterwards.
            if (s_beePool == null)
            {
                s_beePool = prefabPool.GetPool("EnemyBee");
            }

            if (s_crabPool == null)
            {
                s_crabPool = prefabPool.GetPool("EnemyCrab");
            }

            if (s_motoBugPool == null)
            {
                s_motoBugPool = prefabPool.GetPool("EnemyMotoBug");
            }

            if (s_beeWithAttackPool == null)
            {
                s_beeWithAttackPool = prefabPool.GetPool("EnemyBeeWithAttack");
            }

            nwPrefabPool.PoolIdentifier poolID = null;
            switch (source.m_kind)
            {
                case Kind.Bee:
                    poolID = s_beePool;
                    break;
                case Kind.Crab:
                    poolID = s_crabPool;
                    break;
                case Kind.MotoBug:
                    poolID = s_motoBugPool;
                    break;
                case Kind.BeeWithAttack:
                    poolID = s_beeWithAttackPool;
                    break;
            }

            Enemy enemy = prefabPool.Spawn(poolID).GetComponent<Enemy>();

            enemy.transform.parent = parent.transform;
            enemy.transform.localPosition = Vector3.zero;
            enemy.transform.localRotation = Quaternion.identity;

            if (source.m_kind == Kind.BeeWithAttack)
            {
                // Searches inactive children too, because the attack may start hidden; the first
                // EnemyAttack found is kept and deactivated until Update sees the character in
                // range.
                EnemyAttack[] att = enemy.GetComponentsInChildren<EnemyAttack>(true);
                if (att.Length > 0)
                {
                    enemy.m_eAttack = att[0];
                    enemy.m_eAttack.gameObject.SetActive(false);
                }
            }

            // Registering here is what makes the enemy visible to KillOverDistance and the other
            // static queries.
            s_enemyList.Add(enemy);

            enemy.m_movable = enemy.GetComponent<TrackMovable>();
            enemy.m_animator = enemy.GetComponentInChildren<Animator>();
            // Reset so that DistanceActivated fires the animator trigger once for this use of the
            // pooled instance.
            enemy.m_animatorStarted = false;

            return enemy;
        }

        public void Kill()
        {
            s_enemyList.Remove(this);

            //Award score
            Scoring.Instance.AddScore(Scoring.ScoreCriteria.EnemiesDestroyed, 1);
            this.gameObject.SetActive(false);

            MonoSingleton<PlayerStats>.Instance.IncreaseStatBy(PlayerStats.GenericStat.EnemiesDestroyed, 1);
            // BeeWithAttack falls through to the bee case, so both bee kinds raise the
            // BeeDestroyed stat.
            switch (m_kind)
            {
                case Kind.Bee:
                case Kind.BeeWithAttack:
                    MonoSingleton<PlayerStats>.Instance.IncreaseStatBy(PlayerStats.GenericStat.BeeDestroyed, 1);
                    break;
                case Kind.Crab:
                    MonoSingleton<PlayerStats>.Instance.IncreaseStatBy(PlayerStats.GenericStat.CrabDestroyed, 1);
                    break;
                case Kind.MotoBug:
                    MonoSingleton<PlayerStats>.Instance.IncreaseStatBy(PlayerStats.GenericStat.MotoBugDestroyed, 1);
                    break;
            }
        }

        /// <summary>
        /// Kills every listed enemy strictly closer than distance and returns how many were killed.
        /// Squared magnitudes avoid a square root: distance 5 gives 25, so an enemy offset by
        /// (3,4,0), also 25, is not killed.
        /// </summary>
        public static int KillOverDistance(Vector3 charPosition, float distance)
        {
            Vector3 vec;
            float dist = distance * distance;
            // Matches are gathered first because Kill removes from s_enemyList, and removing while
            // indexing through it would skip the following enemy.
            var list = new List<Enemy>(32);

            for (int i = 0; i < s_enemyList.Count; i++)
            {
                vec = charPosition - s_enemyList[i].transform.position;
                if (vec.sqrMagnitude < dist)
                {
                    list.Add(s_enemyList[i]);
                }
            }

            for (int i = 0; i < list.Count; i++)
            {
                list[i].Kill();
            }

            return list.Count;
        }

        /// <summary>
        /// Uses the same strict squared-distance test as KillOverDistance, then keeps enemies in
        /// the requested lane, or in any lane when lane is Any. The out list is always new, and
        /// empty if nothing matches.
        /// </summary>
        public static void GetEnemyWithinDistance(Vector3 charPosition, float distance, TrackPiece.Lane lane, out List<Enemy> enemies)
        {
            Vector3 vec;
            float dist = distance * distance;
            enemies = new List<Enemy>(32);

            for (int i = 0; i < s_enemyList.Count; i++)
            {
                vec = charPosition - s_enemyList[i].transform.position;
                if (vec.sqrMagnitude < dist)
                {
                    if (lane == TrackPiece.Lane.Any || s_enemyList[i].m_trackObject.m_lane == lane)
                    {
                        enemies.Add(s_enemyList[i]);
                    }
                }
            }
        }

        public static Enemy GetClosestEnemyOfType(Vector3 charPosition, float distance, Kind enemyKind, TrackPiece.Lane lane, out float closestDistance)
        {
            return GetClosestEnemyOfTypeInArc(charPosition, Vector3.zero, 0.0f, distance, enemyKind, lane, out closestDistance);
        }

        /// <summary>
        /// Returns the nearest listed enemy of the given kind whose lane is valid and matches, with
        /// distance inclusive here. It can also require the enemy to lie within arcAngle degrees of
        /// arcDir; a zero arcDir turns that test off, which is how GetClosestEnemyOfType calls it.
        /// </summary>
        public static Enemy GetClosestEnemyOfTypeInArc(Vector3 charPosition, Vector3 arcDir, float arcAngle, float distance, Kind enemyKind, TrackPiece.Lane lane,
            out float closestDistance)
        {
            Vector3 vec;
            float dist = distance * distance;
            // Holds the best squared distance during the search; with no match it stays
            // float.MaxValue and the returned enemy is null.
            closestDistance = float.MaxValue;
            Enemy closestEnemy = null;

            for (int i = 0; i < s_enemyList.Count; i++)
            {
                //Skip if this isn't the kind we care about
                if (s_enemyList[i].m_kind != enemyKind)
                {
                    continue;
                }

                //Skip if this is not in the lane we are searching
                if (!s_enemyList[i].m_trackObject.m_laneValid)
                {
                    continue;
                }

                if (s_enemyList[i].m_trackObject.m_lane != lane && lane != TrackPiece.Lane.Any)
                {
                    continue;
                }

                vec = charPosition - s_enemyList[i].transform.position;
                if (vec.sqrMagnitude <= dist)
                {
                    if (vec.sqrMagnitude < closestDistance)
                    {
                        //Check if we should select this
                        if (arcDir != Vector3.zero)
                        {
                            Vector3 enemyDir = s_enemyList[i].transform.position - charPosition;

                            // Vector3.Angle returns 0 to 180 degrees, so arcAngle 30 keeps enemies
                            // up to 30 degrees either side of arcDir. An enemy outside the arc is
                            // skipped and the search moves on to the next one.
                            float angle = Vector3.Angle(enemyDir, arcDir);

                            //Break if the enemy is not inside the arc
                            if (angle > arcAngle)
                            {
                                continue;
                            }
                        }

                        closestDistance = vec.sqrMagnitude;
                        closestEnemy = s_enemyList[i];
                    }
                }
            }

            // Converts back to a real distance, for example a best squared value of 25 gives 5;
            // with no match it becomes the square root of float.MaxValue, about 1.8e19.
            closestDistance = Mathf.Sqrt(closestDistance);

            return closestEnemy;
        }

        /// <summary>
        /// Unlike Kill, this takes the enemy out of the list without score, stats or deactivation,
        /// and hides a carried attack's representation through EnemyAttack.Kill.
        /// </summary>
        public void Clear()
        {
            s_enemyList.Remove(this);

            if (m_kind == Kind.BeeWithAttack)
            {
                if (m_eAttack != null)
                {
                    m_eAttack.Kill();
                }
            }
        }

        /// <summary>
        /// Fires the activation trigger at most once per spawn, since the flag is reset in Spawn;
        /// it relies on the animator that Spawn cached from the children.
        /// </summary>
        public void DistanceActivated()
        {
            if (!m_animatorStarted)
            {
                m_animator.SetTrigger("On_Activate_Distance");
                m_animatorStarted = true;
            }
        }

        private void Update()
        {
            // Only enemies with a TrackMovable track this change, and only a MotoBug triggers the
            // character's hop, once per false-to-true transition.
            if (m_movable != null)
            {
                // Trigger Animation if MotoBug starts to move away from character
                if (!m_previousMovableWasMovingAwayFromCharater && m_movable.IsMovingAwayFromCharacter)
                {
                    if (m_kind == Kind.MotoBug)
                    {
                        // Trigger Hop Animation
                        MonoSingleton<Team>.Instance.CurrentCharacter.AnimationController.PassedMotoBug();
                    }
                }

                m_previousMovableWasMovingAwayFromCharater = m_movable.IsMovingAwayFromCharacter;
            }

            if (m_eAttack != null)
            {
                // The distance check runs only while the attack is inactive, so it stops once the
                // attack is on and resumes after EnemyAttack hides itself.
                if (!m_eAttack.gameObject.activeInHierarchy)
                {
                    //check if this m_eAttack should activate because of the character distance
                    if (MonoSingleton<Team>.Instance == null || MonoSingleton<Team>.Instance.CurrentCharacter == null)
                    {
                        return;
                    }

                    var character = MonoSingleton<Team>.Instance.CurrentCharacter;
                    if (character == null)
                    {
                        return;
                    }

                    Vector3 charLinearDistance = transform.position - character.CurrentPosition;
                    // The activation radius is lead time times speed, squared to compare with
                    // sqrMagnitude: PreLoadTime 0.5 and CurrentBaseSpeed 20 give 10 units, so 100.
                    float distance = Mathf.Pow(m_eAttack.PreLoadTime * character.CurrentBaseSpeed, 2);

                    if (charLinearDistance.sqrMagnitude <= distance)
                    {
                        // The attack object is enabled before Spawn so that its Update runs the
                        // countdown Spawn sets.
                        m_eAttack.gameObject.SetActive(true);
                        m_eAttack.Spawn();
                    }
                }
            }
        }
    }
}
