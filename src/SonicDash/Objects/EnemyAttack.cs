/*
 * Runs a timed attack attached to an enemy. Spawn shows the attack's representation and starts a
 * countdown, and Update hides both the representation and this object once the countdown drops
 * below zero.
 */
using SonicDash.Utils;
using UnityEngine;

namespace SonicDash.Objects
{
    public class EnemyAttack : MonoBehaviour, Visitable
    {
        /// <summary>
        /// Seconds of lead time; Enemy multiplies it by the character's base speed to get the
        /// distance at which this attack is activated.
        /// </summary>
        public float PreLoadTime
        {
            get { return m_attackPreLoadTime; }
        }

        [SerializeField] private float m_attackPreLoadTime;
        [SerializeField] private GameObject m_attackRepresentation;
        [SerializeField] private float m_attackDuration = float.MaxValue; // Default is infinite attack
        private float m_timer;
        
        public void Accept(Visitor vistior)
        {
            vistior.Visit(this);
        }

        public void Spawn()
        {
            m_attackRepresentation.SetActive(true);

            m_timer = m_attackDuration;
        }

        public void Kill()
        {
            m_attackRepresentation.SetActive(false);
        }

        public void Clear()
        {
        }

        private void Update()
        {
            m_timer -= Time.deltaTime;
            if (m_timer < 0)
            {
                this.gameObject.SetActive(false);
                m_attackRepresentation.SetActive(false);
            }
        }
    }
}
