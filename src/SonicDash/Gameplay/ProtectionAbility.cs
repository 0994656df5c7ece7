/*
 * A bonus ability holding one threat type, set in the inspector or through ProtectsAgainst.
 */
using SonicDash.Gameplay;
using UnityEngine;

namespace SonicDash.Gameplay
{
    public class ProtectionAbility : BonusAbilityObject
    {
        [SerializeField]
        private ThreatType m_protectsAgainst;

        public ThreatType ProtectsAgainst
        {
            get { return m_protectsAgainst; }
            set { m_protectsAgainst = value; }
        }

        public enum ThreatType
        {
            /// <summary>
            /// Zero, so an unset field reads as None.
            /// </summary>
            None = 0,
            Crabmeat,
            MotoBug,
            Spike,
            Mine,
            BuzzBomber
        }
    }
}
