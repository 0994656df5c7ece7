/*
 * The tuning every character uses unless it carries its own ...ParametersOverride component.
 */
using System;
using SonicDash.Player.Components;
using UnityEngine;

namespace SonicDash.Player
{
    /// <summary>
    /// A single instance serves the scene. Character reads m_characterParameters in Initialise and
    /// the movement parameters on soft hits, and the other blocks belong to the character's parts.
    /// </summary>
    public class CharacterDefaultParameters : MonoSingleton<CharacterDefaultParameters>
    {
        /// <summary>
        /// Marked Serializable so Unity saves it and shows it as a nested block in the inspector.
        /// </summary>
        [Serializable]
        public class CharacterParameters
        {
            /// <summary>
            /// Durations are in seconds, the ring bundles are ring counts, and the dash charges are
            /// added per enemy kill or per dash pad.
            /// </summary>
            [SerializeField] public float m_dashDuration = 5.0f;
            [SerializeField] public float m_laneChangeDuration = 0.25f;
            [SerializeField] public float m_cooldownTimeBetweenNearMisses = 1.0f;
            [SerializeField] public float m_magnetDuration = 10.0f;
            [SerializeField] public float m_shieldDuration = 10.0f;
            [SerializeField] public float m_smashDuration = 10.0f;
            [SerializeField] public float m_scoreDoublerDuration = 10.0f;
            [SerializeField] public int m_smallRingBundle = 10;
            [SerializeField] public int m_largeRingBundle = 25;
            [SerializeField] public float m_dashSpeedMultiplier = 1.5f;
            [SerializeField] public float m_dashChargePerKill = 5.0f;
            [SerializeField] public float m_dashChargePerDashpad = 10.0f;
            /// <summary>
            /// Character.IsDebugInvincible reads this through the singleton on every check, so
            /// changing it takes effect during a run.
            /// </summary>
            [SerializeField] public bool m_debugInvincible = false;
        }

        [SerializeField] public CharacterParameters m_characterParameters;
        [SerializeField] public MainTrackMovementControllerParameters m_mainTrackMovementControllerParameters;
        [SerializeField] public AnimationControllerParameters m_animationControllerParameters;
        [SerializeField] public CharacterSwapControllerParameters m_characterSwapControllerParameters;
        [SerializeField] public EnerbeamControllerParameters m_enerbeamControllerParameters;
        [SerializeField] public InvincibilityParameters m_invincibilityParameters;
    }
}
