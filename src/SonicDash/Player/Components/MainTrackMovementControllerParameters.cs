/*
 * Holds the tunable speeds, timings and curves for main-track movement as one plain serializable
 * class. Unity stores its values inside whatever component declares a field of this type and shows
 * them in the Inspector. The class has no behaviour of its own. The numbers written here are only
 * the starting values of a new instance, and values saved in a scene or prefab replace them. None
 * of the curve fields gets a value in this code, so their keys must come from serialized data.
 */
namespace SonicDash.Player.Components
{
    using UnityEngine;

    [System.Serializable]
    public class MainTrackMovementControllerParameters
    {
        /// <summary>
        /// Downward acceleration while falling, starting at 50.
        /// </summary>
        [SerializeField] public float         m_fallingAcceleration                 = 50.0f;
        [SerializeField] public float         m_rollUnderAssistTime                 =  1.0f;
        [SerializeField] public float         m_rollEnemyInvulnerabilityGraceTime   =  1.0f;

        // reason for using an animation curve is that the use of speed driven by ratios and the lane changing can be easily
        //  adjusted to match the level gimmicks like corners speeding up and landing onto of an obstacle feels different to landing
        //  on a flat track (lane change reduction at the end caused the lane change to stop and wait for track)
        [SerializeField] public AnimationCurve m_laneChangeRatio;
        /// <summary>
        /// Starts at 0.2; kept alongside the lane change curves above.
        /// </summary>
        [SerializeField] public float         m_laneChangeAcceptableHightLimit        =  0.2f;
        [SerializeField] public AnimationCurve m_jumpingHeight;
        [SerializeField] public float         m_jumpHeight                            =  2.0f;
        [SerializeField] public AnimationCurve m_slamSpeed;
        [SerializeField] public AnimationCurve m_rollingSpeedMultiplier;
        [SerializeField] public AnimationCurve m_dashpaddingSpeedMultiplier;
        [SerializeField] public AnimationCurve m_postEventAcceleration;
        [SerializeField] public AnimationCurve m_jumpGradientMultiplier;

        /// <summary>
        /// Unlike the other death settings, this has no initial value in code, so a new instance
        /// starts at 0.
        /// </summary>
        [SerializeField] public float          m_deathReboundZVelocity;
        [SerializeField] public AnimationCurve m_deathReboundVelocityY;
        /// <summary>
        /// A ratio that starts at 0.5, so a value of 1 would keep the full forward speed.
        /// </summary>
        [SerializeField] public float          m_deathTripZVelocitySpeedMultiplier    =    0.5f;
        [SerializeField] public AnimationCurve m_deathTripVelocityY;
        [SerializeField] public float          m_deathFallTime                        =    2.0f;
        /// <summary>
        /// Starts true for new instances.
        /// </summary>
        [SerializeField] public bool           m_replaceTripWithSofthit               = true;

        [SerializeField] public float          m_groundIntersectionTolerance          =    1.0f;

        [SerializeField] public float          m_railsSpeedMultiplier                 =    1.0f;
        /// <summary>
        /// The Range attributes on this and the next four fields bound only the Inspector slider.
        /// Code that assigns the public field directly can still set values outside 0 to 199 or 1
        /// to 20.
        /// </summary>
        [Range (  0.0f, 199.0f)][SerializeField] public float          m_jumpToRailsArcHeightAboveRails       =    4.0f;
        [Range (  1.0f,  20.0f)][SerializeField] public float          m_jumpToRailsGravityMultiplier         =   10.0f;
        [Range (  0.0f, 199.0f)][SerializeField] public float          m_springJumpArcHeight                    =   15.0f;
        [Range (  1.0f,  20.0f)][SerializeField] public float          m_springJumpGravityMultiplier          =    5.0f;
        [Range (  1.0f,  20.0f)][SerializeField] public float          m_dashFixedJumpGravityMultiplier       =    5.0f;
        [SerializeField] public AnimationCurve m_laneChangeRatioRails;  
        [SerializeField] public AnimationCurve m_railsLaneChangeJumpHeight;

        [SerializeField] public float          m_minTimeBetweenRollStreaks            =    1.0f;
        /// <summary>
        /// Starts at 3, paired with the one second minimum gap above.
        /// </summary>
        [SerializeField] public int            m_numRollsPerRollStreak                =    3;

        [SerializeField] public float          m_introSpeedMultiplier                 =    0.5f;

        [SerializeField] public AnimationCurve m_animatedReviveHorizontalMovement;
        /// <summary>
        /// The only reference field that starts explicitly null. Its type comes from the Utils
        /// speed descriptor.
        /// </summary>
        [SerializeField] public Utils.SpeedDescriptor.SpeedHolder m_speedMultiplierOnRevive = null;

        /// <summary>
        /// Starts at one second.
        /// </summary>
        [SerializeField] public float m_deathLyingOnTrackDelay = 1.0f;
    }
}
