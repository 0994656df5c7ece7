/*
 * Runs an area-clearing attack: SpawnAttack places a pooled attack effect, while BlastMine and
 * BlastEnemy start chain reactions through coroutines. Each exploded mine finds nearby mines and
 * enemies on the current track and schedules their destruction after a delay proportional to
 * distance, so blasts ripple outward. The effect pool and its pool IDs are static and are set up
 * by the first Start to run; every spawn depends on that.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SonicDash.Objects;
using SonicDash.Player;
using SonicDash.Track;
using UnityEngine;

namespace SonicDash.Gameplay
{
	public class ShadowMineSweepController : MonoSingleton<ShadowMineSweepController>
	{
		public void Start()
		{
			// Because the fields are static, the lookup happens once, and later instances use the
			// first instance's pool component.
			if (ShadowMineSweepController.m_effectPool == null)
			{
				ShadowMineSweepController.m_effectPool = base.GetComponent<nwPrefabPool>();
				ShadowMineSweepController.m_attackEffectPoolId = ShadowMineSweepController.m_effectPool.GetPool("ShadowMineSweepAttack");
				ShadowMineSweepController.m_mineEffectPoolId = ShadowMineSweepController.m_effectPool.GetPool("WaveMineExplosion_PFX");
				ShadowMineSweepController.m_enemyEffectPoolId = ShadowMineSweepController.m_effectPool.GetPool("smash_enemy");
			}
		}

		public void SpawnAttack()
		{
			ShadowAttack component = ShadowMineSweepController.m_effectPool.Spawn(ShadowMineSweepController.m_attackEffectPoolId).GetComponent<ShadowAttack>();
			// Hands the attack its reach; DestroyAttack is the matching despawn.
			component.Initialize(this.m_mainEffectDistance);
		}

		public void DestroyAttack(ShadowAttack attack)
		{
			ShadowMineSweepController.m_effectPool.Despawn(attack.gameObject);
		}

		public void BlastMine(TrackObstacle mine)
		{
			// A zero delay starts the chain at the struck mine itself.
			base.StartCoroutine(this.ExplodeMine(mine, 0f, ShadowMineSweepController.m_mineEffectPoolId));
		}

		public void BlastEnemy(Enemy enemy)
		{
			base.StartCoroutine(this.KillEnemy(enemy, 0f, ShadowMineSweepController.m_enemyEffectPoolId));
		}

		private IEnumerator ExplodeMine(TrackObstacle mine, float time, nwPrefabPool.PoolIdentifier poolId)
		{
			yield return new WaitForSeconds(time);
			List<TrackObstacle> mines = new List<TrackObstacle>();
			List<Enemy> enemies = null;
			// The check runs after the delay, so a mine disabled in the meantime is skipped.
			if (mine.isActiveAndEnabled)
			{
				GameObject effect = ShadowMineSweepController.m_effectPool.Spawn(poolId);
				effect.transform.position = mine.transform.position;
				// The effect goes back to the pool three seconds later.
				ShadowMineSweepController.m_effectPool.Despawn(effect, 3f);
				mine.Kill(true);
				// Seconds per unit of distance: with the defaults of 1 second over 15 units, a
				// mine 7.5 units away goes off 0.5 seconds later.
				float timeMultiplier = this.m_mineExplosionTime / this.m_mineExplosionDistance;
				// The search covers any lane within the explosion radius, starting from the mine's
				// parent track segment, and can return obstacles that are not mines.
				Team.Instance.CurrentCharacter.CurrentTrack.GetObstaclesNear(mine.transform.parent.GetComponent<TrackSegment>(), mine.transform.position, this.m_mineExplosionDistance, TrackPiece.Lane.Any, true, true, ref mines);
				int mineIndex = mines.Count - 1;
				// Walks backwards so that RemoveAt does not shift entries that have not been
				// visited yet.
				while (mineIndex >= 0)
				{
					if (mines[mineIndex].m_type != TrackObstacle.Type.Mine)
					{
						mines.RemoveAt(mineIndex);
					}
					else
					{
						float distance = (mines[mineIndex].transform.position - mine.transform.position).magnitude;
						float time2Mine = distance * timeMultiplier;
						base.StartCoroutine(this.ExplodeMine(mines[mineIndex], time2Mine, ShadowMineSweepController.m_mineEffectPoolId));
					}
					mineIndex--;
				}
				// Enemies within the same radius get the same distance-based delay.
				Enemy.GetEnemyWithinDistance(mine.transform.position, this.m_mineExplosionDistance, TrackPiece.Lane.Any, out enemies);
				int i = 0;
				while (i < enemies.Count)
				{
					float distance2 = (enemies[i].transform.position - mine.transform.position).magnitude;
					float time2Enemy = distance2 * timeMultiplier;
					base.StartCoroutine(this.KillEnemy(enemies[i], time2Enemy, ShadowMineSweepController.m_enemyEffectPoolId));
					i++;
				}
			}
		}

		private IEnumerator KillEnemy(Enemy enemy, float time, nwPrefabPool.PoolIdentifier poolId)
		{
			yield return new WaitForSeconds(time);
			// An enemy that is already inactive when its delay ends is left alone.
			if (enemy.isActiveAndEnabled)
			{
				GameObject effect = ShadowMineSweepController.m_effectPool.Spawn(poolId);
				// The effect is placed at the enemy's explosion point rather than its transform
				// origin.
				effect.transform.position = enemy.GetExplosionPoint().transform.position;
				ShadowMineSweepController.m_effectPool.Despawn(effect, 3f);
				enemy.Kill();
			}
		}

		private static nwPrefabPool.PoolIdentifier m_attackEffectPoolId;

		private static nwPrefabPool.PoolIdentifier m_mineEffectPoolId;

		private static nwPrefabPool.PoolIdentifier m_enemyEffectPoolId;

		[SerializeField]
		private float m_mainEffectDistance = 15f;

		[SerializeField]
		private float m_mineExplosionDistance = 15f;

		[SerializeField]
		private float m_mineExplosionTime = 1f;

		private static nwPrefabPool m_effectPool = null;
	}
}
