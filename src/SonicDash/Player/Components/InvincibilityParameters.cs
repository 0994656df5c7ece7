/*
 * Holds the invincibility duration, four seconds by default, and a component that lets a character
 * supply its own value.
 */
using System;
using UnityEngine;

namespace SonicDash.Player.Components
{
    [Serializable]
    public class InvincibilityParameters
    {
        [SerializeField]
        public float m_invincibleTimer = 4;
    }

    public class InvincibilityParametersOverride : MonoBehaviour
    {
        [SerializeField]
        public InvincibilityParameters m_invincibilityParameters;
    }
}
