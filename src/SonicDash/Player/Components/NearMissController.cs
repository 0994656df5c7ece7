/*
 * Awards a near miss when a player-side trigger box stops touching an enemy, obstacle, enemy
 * attack or boss mine. Start fills a visitor with one callback for those five types. OnTriggerExit
 * drops exits that happen while the player is protected or inactive, or while a cooldown runs. It
 * then hands the visitor to the other object's Visitable through Accept. The callback adds score
 * and a stat and sets the cooldown, which Update counts down to zero.
 */
namespace SonicDash.Player.Components 
{
    using Gameplay;
    using Utils;
    using UnityEngine;

	/// <summary>
	/// NearMissController.
	/// Attached to the player that drives the scoring and completion of the near miss score bonus and near miss missions
	/// </summary>
	public class NearMissController : MonoBehaviour
	{
        /// <summary>
        /// The trigger box whose size and centre ShapeColliderAs rewrites.
        /// </summary>
        [SerializeField] private BoxCollider m_collider;
        /// <summary>
        /// Both sizes start at zero, so the box has no volume unless values are set in the
        /// Inspector.
        /// </summary>
        [SerializeField] private Vector3 m_sizeRunning   = new Vector3(0.0f, 0.0f, 0.0f);
        [SerializeField] private Vector3 m_sizeRolling   = new Vector3(0.0f, 0.0f, 0.0f);

        private Character      m_character;
        private NearMissVisitor m_nearVisitor;
        /// <summary>
        /// Shared centre vector. Its x is never set and stays 0, so the box stays centred sideways
        /// on the object.
        /// </summary>
        private Vector3        m_center = new Vector3();

        /// <summary>
        /// Seconds left before another near miss can count; 0 means ready.
        /// </summary>
        private float m_timer;

        public void SetShapeRunning()
        {
            ShapeColliderAs (m_sizeRunning);
        }

        public void SetShapeRolling()
        {
            ShapeColliderAs (m_sizeRolling);
        }

        /// <summary>
        /// Start this instance.
        /// </summary>
	    void Start () 
		{
            m_character = GetComponentInParent<Character> ();
            // The box starts in its running size.
            SetShapeRunning ();
            m_nearVisitor = new NearMissVisitor ();
            // All five types share the same callback, so any of them counts as a near miss.
            m_nearVisitor.AddVisitor(typeof(SonicDash.Objects.Enemy), OnTriggerEnter_IsMiss);
            m_nearVisitor.AddVisitor(typeof(ObstacleCollision), OnTriggerEnter_IsMiss);
            m_nearVisitor.AddVisitor(typeof(SonicDash.Objects.EnemyAttack), OnTriggerEnter_IsMiss);
            m_nearVisitor.AddVisitor(typeof(SonicDash.Boss.BossInteractableMineController), OnTriggerEnter_IsMiss);
            m_nearVisitor.AddVisitor(typeof(SonicDash.Boss.BossPermanentMineController), OnTriggerEnter_IsMiss);
        }

        void Update()
        {
            if (m_timer > 0.0f)
            {
                m_timer -= Time.deltaTime;
            }

            // Clamps any overshoot. For example, 0.01 minus a 0.016 frame gives -0.006, which
            // becomes 0.
            if (m_timer < 0.0f)
            {
                m_timer = 0.0f;
            }
        }

        /// <summary>
        /// Raises the trigger exit event.
        /// </summary>
        /// <param name="collider">Collider.</param>
        void OnTriggerExit(Collider collider)
        {
            // Only the character that is currently active on the team scores, found by comparing
            // against the parent Character.
            if (MonoSingleton<Team>.Instance.CurrentCharacter == null || m_character != MonoSingleton<Team>.Instance.CurrentCharacter) 
            {
                return;
            }

            // No near miss counts while input is off, or while the player is jumping, invincible
            // or dead.
            if (!m_character.EnableInput || m_character.IsDebugInvincible() || m_character.MainTrackMovementController.IsJumping || m_character.Invincibility.Invincible || m_character.MainTrackMovementController.IsDeadState)
            {
                return;
            }

            if (!collider.gameObject.activeSelf)
            {
                return;
            }

            if (m_timer > 0.0f)
            {
                return;
            }

            // Objects without a Visitable component are ignored.
            Visitable visitable_element = collider.gameObject.GetComponent(typeof(Visitable)) as Visitable;
            if (visitable_element != null)
            {
                // The exiting collider is stored on the visitor before Accept, so callbacks can
                // read it.
                m_nearVisitor.Collider = collider;
                visitable_element.Accept(m_nearVisitor);
            }
        }

        void ShapeColliderAs(Vector3 size)
        {
            m_collider.size = size;
            // The centre is half the size on y and z. For example, a size of (1,2,4) gives a
            // centre of (0,1,2), so the box rises from the object's origin and extends forward
            // from it.
            m_center.y = size.y * 0.5f;
            m_center.z = size.z * 0.5f;
            m_collider.center = m_center;
        }

        void OnTriggerEnter_IsMiss(Visitable element, Visitor visitor)
        {
            MonoSingleton<Scoring>.Instance.AddScore (Scoring.ScoreCriteria.NearMiss, 1.0f);
            MonoSingleton<PlayerStats>.Instance.IncreaseStatBy(PlayerStats.GenericStat.NearMiss, 1L);

            // This reads CurrentCharacter, which OnTriggerExit has already checked is not null.
            m_timer = MonoSingleton<Team>.Instance.CurrentCharacter.CooldownTimeBetweenNearMisses;
        }

        /// <summary>
        /// Adds only a Collider slot to the base Visitor.
        /// </summary>
        private class NearMissVisitor : Visitor
        {
            public Collider Collider
            {
                get;
                set;
            }
        }
	}

}
