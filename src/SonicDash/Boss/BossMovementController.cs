/*
 * Keeps the boss flying at a set offset ahead of and above the runner while it follows; when it stops
 * following it flies off upwards.
 */
using UnityEngine;
using SonicDash.Player;

namespace SonicDash.Boss
{
    public class BossMovementController : MonoBehaviour
    {
        [SerializeField]
        private Vector3 m_offset = new Vector3(0.0f, 6.0f, 25.0f);
        [SerializeField]
        private float m_leaveSpeed = 20.0f;

        public bool Following { get; set; }

        void Update()
        {
            if (!Following)
            {
                transform.position += Vector3.up * m_leaveSpeed * Time.deltaTime;
                return;
            }
            if (Team.Instance == null || Team.Instance.CurrentCharacter == null)
            {
                return;
            }
            Transform character = Team.Instance.CurrentCharacter.transform;
            transform.position = character.position + character.rotation * m_offset;
            transform.rotation = character.rotation;
        }
    }
}
