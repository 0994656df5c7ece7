/*
 * Lets a character supply its own animation parameters instead of the shared defaults.
 */
using UnityEngine;

namespace SonicDash.Player.Components
{
	public class AnimationControllerParametersOverride : MonoBehaviour
	{
		[SerializeField] public AnimationControllerParameters m_animationParameters;
	}	
}
