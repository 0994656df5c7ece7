/*
 * Tuning data for AnimationController: a lane-change lean curve, a pitch-based speed multiplier
 * curve, and revive animation lengths.
 */
using UnityEngine;

namespace SonicDash.Player.Components
{
	[System.Serializable]
	public class AnimationControllerParameters
	{
		[SerializeField] public AnimationCurve m_leanCurve;
	
		[SerializeField] public AnimationCurve m_gradientAnimationMultiplier;

		[SerializeField] public float m_reviveFromGapAnimationLength = 3.8f;
		[SerializeField] public float m_reviveFromGroundAnimationLength = 2.43f;
	}	
}
