/*
 * Counts enemies and obstacles the current character jumps past, using a trigger sphere around the
 * character. Each frame the sphere is placed so that its lowest point sits at the track runner's
 * height. When a collider leaves the sphere, a visitor sends it by type to a handler that adds one
 * to the matching player stat. Nothing is counted for a character that is not the current one,
 * that has input disabled or that is debug invincible.
 */
using UnityEngine;

using SonicDash.Track;
using SonicDash.Objects;
using SonicDash.Utils;

namespace SonicDash.Player.Components
{
    public class JumpDetectionController : MonoBehaviour
    {        
        public SphereCollider m_collider;

        private Character m_character;
        private JumpDetectionVisitor m_nearVisitor;

        private float m_radius;

        void Start()
        {
            m_character = GetComponentInParent<Character>();
            m_nearVisitor = new JumpDetectionVisitor();
            m_nearVisitor.AddVisitor(typeof(Enemy), OnTriggerEnter_JumpEnemy);
            m_nearVisitor.AddVisitor(typeof(ObstacleCollision), OnTriggerEnter_JumpObstacle);

            var jumpDetectionCollider = GetComponent<SphereCollider>();
            // Read once, so later changes to the collider's radius do not move the sphere.
            m_radius = jumpDetectionCollider.radius;
        }

        private void Update()
        {
            // Only the height is forced; x and z follow the parent.
            transform.position = new Vector3(transform.position.x, (m_character.MainTrackMovementController.TrackRunner.Position.y + m_radius), transform.position.z);
        }

        void OnTriggerExit(Collider collider)
        {
            if (MonoSingleton<Team>.Instance.CurrentCharacter == null || m_character != MonoSingleton<Team>.Instance.CurrentCharacter)
            {
                return;
            }

            if(m_character.EnableInput == false || m_character.IsDebugInvincible() == true)
            {
                return;
            }

            Visitable visitable = collider.gameObject.GetComponent(typeof(Visitable)) as Visitable;

            if (visitable != null)
            {
                // The visitor is shared between calls, so the collider is set just before Accept
                // for that visit.
                m_nearVisitor.Collider = collider;
                visitable.Accept(m_nearVisitor);
            }
        }

        private void OnTriggerEnter_JumpEnemy(Visitable element, Visitor visitor)
        {
            MonoSingleton<PlayerStats>.Instance.IncreaseStatBy(PlayerStats.GenericStat.JumpedEnemy, 1);
        }

        private void OnTriggerEnter_JumpObstacle(Visitable element, Visitor visitor)
        {
            MonoSingleton<PlayerStats>.Instance.IncreaseStatBy(PlayerStats.GenericStat.JumpedObstacle, 1);
        }

        private class JumpDetectionVisitor : Visitor
        {
            public Collider Collider
            {
                get;
                set;
            }
        }
    }
}
