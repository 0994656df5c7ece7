/*
 * On a ground slam by Knuckles, finds every enemy within the affect distance in any lane. Each one
 * is scheduled to die after a delay proportional to its distance, so kills spread outward like a
 * wave reaching the edge after m_affectWaveTime. Each kill spawns a pooled effect at the enemy's
 * explosion point and returns it to the pool after 3 seconds. The pool and its identifier are
 * static, so the first instance to start fills them and later instances reuse them.
 */
using SonicDash.Objects;
using SonicDash.Player;
using SonicDash.Track;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SonicDash.Gameplay
{
	public class KnucklesSmashController : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_effectToSpawn = null;
		[SerializeField] private float m_affectDistance = 15f;
		[SerializeField] private float m_affectWaveTime = 1f;
		private static nwPrefabPool.PoolIdentifier m_effectPoolId;

		public void Start()
		{
			if (m_effectPool == null)
			{
				m_effectPool = GetComponent<nwPrefabPool>();
				m_effectPoolId = m_effectPool.GetPool("smash_enemy");
			}
			HLEventDispatch.RegisterInterest("OnGroundSlam", this);
		}

		void Event_OnGroundSlam()
		{
			if(Team.Instance.CurrentCharacterType != Constants.CharacterDefines.Type.Knuckles)
			{
				return;
			}

			List<Enemy> enemies = null;
			Enemy.GetEnemyWithinDistance(Team.Instance.CurrentCharacter.CurrentPosition, m_affectDistance, TrackPiece.Lane.Any, out enemies);
			// For example, 15 over 1 second gives 1/15 second per unit of distance, so an enemy 6
			// away dies after 0.4 seconds.
			float timePerMeter = m_affectWaveTime / m_affectDistance;
			for(int i = 0; i < enemies.Count; ++i)
			{
				float distance = ((enemies[i].transform.position - Team.Instance.CurrentCharacter.CurrentPosition).magnitude);
				float time = distance * timePerMeter;
				// Each enemy gets its own coroutine, so kills land independently in order of
				// distance.
				StartCoroutine(KillEnemy(enemies[i], time, m_effectToSpawn, m_effectPool, m_effectPoolId));
			}
		}

		IEnumerator KillEnemy(Enemy enemy, float time, GameObject prefab, nwPrefabPool pool, nwPrefabPool.PoolIdentifier poolId)
		{
			yield return new WaitForSeconds(time);
			// It might have disappeared on the way because of dashing magnet or collisions
			if(enemy.isActiveAndEnabled)
			{
				GameObject effect = pool.Spawn(poolId);
				effect.transform.position = enemy.GetExplosionPoint().transform.position;
				// The effect returns to the same shared pool after 3 seconds.
				m_effectPool.Despawn(effect, 3.0f);
				enemy.Kill();
			}
		}

		void OnDestroy()
		{
			HLEventDispatch.UnregisterInterest("OnGroundSlam", this);
		}

		private static nwPrefabPool m_effectPool = null;

	}
}
