using UnityEngine;
using SonicDash.Track;
using SonicDash.Utils;
using SonicDash.Player;

namespace SonicDash.Cameras {
	public class CameraEnerbeam : MonoBehaviour {

		[SerializeField]
		private float m_longditudinalRotationAngle;

		[SerializeField]
		private bool m_rotateWithCharacter;

		[SerializeField]
		[UnityEngine.Tooltip("How much of the camera roll is applied to the camera. The roll is taken from the follow target.")]
		[UnityEngine.Range(0.0f, 1.0f)]
		private float m_rollMultiplier;

		[SerializeField]
		private float m_latitudinalRotationAngle = 180f;

		[SerializeField]
		private float m_distanceFromTarget = 10f;

		[SerializeField]
		private Vector3 m_lookAheadOffset = Vector3.zero;

		[SerializeField]
		[UnityEngine.Tooltip("x value for smoothing to the side of the follow target, y value for smoothing when the player changes height and z value for smoothing in forward direction")]
		private Vector3 m_movementSmoothing = Vector3.zero;

		private Vector3 m_positionSmoothingVec = Vector3.zero;

		void Start() {
		}

		void Update() {
			Character character = Team.Instance.CurrentCharacter;
			if(character == null) {
				// Happens in Boss
				return;
			}

			Transform characterTransform = character.transform;

			//Choose between rotation of the character or no rotation at all
			Quaternion rot = m_rotateWithCharacter ? characterTransform.rotation : Quaternion.identity;

			//Compute where the camera should be in the enerbeam local space
			Quaternion lookDirection = Quaternion.AngleAxis(m_latitudinalRotationAngle, Vector3.up) * Quaternion.AngleAxis(m_longditudinalRotationAngle, Vector3.right);
			Vector3 forwardDirection = lookDirection * Vector3.forward;

			//Calculate where that position is in global space
			forwardDirection = rot * forwardDirection;
			Vector3 localTarget = characterTransform.position + forwardDirection * m_distanceFromTarget;

			//Now convert the target position and the camera's current position to be in the local 
			//space of the player character
			Vector3 relativeTarget = characterTransform.InverseTransformPoint(localTarget);
			Vector3 relativeCurrentPos = characterTransform.InverseTransformPoint(transform.position);

			//Smooth changes in each of the axes
			Vector3 l_relativePos = Vector3Extensions.SmoothDampIndependentAxis(
				relativeCurrentPos,
				relativeTarget,
				ref m_positionSmoothingVec,
				m_movementSmoothing);

			//Transform the position back to world space
			Vector3 newPos = characterTransform.TransformPoint(l_relativePos);

			//Calculate the look ahead target
			Vector3 lookAheadTarget = characterTransform.position + rot * m_lookAheadOffset;

			//Grab the look at direction
			Vector3 direction = lookAheadTarget - localTarget;
			direction.Normalize();

			//Update the position and look rotation
			transform.position = newPos;
			
			Vector3 up = Vector3.Lerp(Vector3.up, characterTransform.up, m_rollMultiplier);
			transform.rotation = Quaternion.LookRotation(direction, up);
		}
	}
}
