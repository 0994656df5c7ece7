/*
 * Shadow's mine sweep: a wave sent out from the runner that grows to its full reach over
 * m_travelTime. Every mine and enemy it reaches is handed to the ShadowMineSweepController to blow
 * up, and when the wave is spent it goes back to the pool.
 */
using System.Collections.Generic;
using SonicDash.Objects;
using SonicDash.Player;
using SonicDash.Track;
using UnityEngine;

namespace SonicDash.Gameplay
{
    public class ShadowAttack : MonoBehaviour
    {
        [SerializeField] private float m_travelTime = 1.0f;

        private float m_distance;
        private float m_time;
        private List<TrackObstacle> m_obstacles = new List<TrackObstacle>();

        public void Initialize(float distance)
        {
            m_distance = distance;
            m_time = 0.0f;
            transform.position = Team.Instance.CurrentCharacter.CurrentPosition;
        }

        private void Update()
        {
            m_time += Time.deltaTime;
            float reach = m_distance * Mathf.Clamp01(m_time / m_travelTime);
            Character character = Team.Instance.CurrentCharacter;

            List<Enemy> enemies;
            Enemy.GetEnemyWithinDistance(transform.position, reach, TrackPiece.Lane.Any, out enemies);
            for (int i = 0; i < enemies.Count; ++i)
            {
                ShadowMineSweepController.Instance.BlastEnemy(enemies[i]);
            }

            if (character != null && character.CurrentTrack != null)
            {
                m_obstacles.Clear();
                character.CurrentTrack.GetObstaclesNear(character.CurrentSegment, transform.position, reach, TrackPiece.Lane.Any, true, false, ref m_obstacles);
                for (int i = 0; i < m_obstacles.Count; ++i)
                {
                    if (m_obstacles[i].m_type == TrackObstacle.Type.Mine)
                    {
                        ShadowMineSweepController.Instance.BlastMine(m_obstacles[i]);
                    }
                }
            }

            if (m_time >= m_travelTime)
            {
                ShadowMineSweepController.Instance.DestroyAttack(this);
            }
        }
    }
}
