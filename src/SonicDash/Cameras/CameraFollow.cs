using UnityEngine;
using SonicDash;
using SonicDash.Player;
using SonicDash.Utils;
using SonicDash.Track;

namespace SonicDash.Cameras {
	public class CameraFollow : MonoBehaviour {
		
		[SerializeField]
		private GameObject m_followTarget = null;

		[SerializeField]
		private float m_latitudinalRotationAngle;

		[SerializeField]
		private float m_longditudinalRotationAngle;

		[SerializeField]
		[UnityEngine.Tooltip("How much of the camera roll is applied to the camera. The roll is taken from the follow target.")]
		[UnityEngine.Range(0.0f, 1.0f)]
		private float m_rollMultiplier;

		[SerializeField]
		private float m_distanceFromTarget = 10f;

		[SerializeField]
		[UnityEngine.Tooltip("x value for smoothing to the side of the follow target, y value for smoothing when the player changes height and z value for smoothing in forward direction")]
		private Vector3 m_movementSmoothing = Vector3.zero;

		[SerializeField]
		private Vector3 m_lookAheadOffset = Vector3.zero;

		[SerializeField]
		[UnityEngine.Tooltip("x value for pitch smoothing, y value for yaw smoothing, z value for roll smoothing")]
		private Vector3 m_rotationSmoothing = Vector3.zero;

		[SerializeField]
		private bool m_followEnerbeam = true;

		[SerializeField]
		private Vector3 m_enerbeamOffset = new Vector3( 0.0f, -3.0f, 0.0f );

		[SerializeField]
		private Vector3 m_enerbeamLookAhead = new Vector3( 0.0f, 0.0f, 4.0f );

		[SerializeField]
		private Vector3 m_enerbeamMovementSmoothing = Vector3.zero;

		private Vector3 m_positionSmoothingVec = Vector3.zero;
		private Vector3 m_rotationSmoothingVec = Vector3.zero;
		private Vector3 m_globalSmoothingVec = Vector3.zero;


		public void Start() {
		}


		public void Update() {
			//If we don't have a follow target, ie. we're not on the track
			//use the Team's Character as the involuntary follow target

			Vector3 lookAheadOffset = m_lookAheadOffset;
			Vector3 movementSmoothing = m_movementSmoothing;

			bool onEnerbeam = false;

			LightweightTransform followTransform;

			if(m_followTarget == null) {
				Character character = Team.Instance.CurrentCharacter;
				if(character == null) {
					// Happens in Boss
					return;
				}

				followTransform = new LightweightTransform(character.transform);

				//Modify behavior if we're on the Enerbeam
				if(character.isOnEnerbeam() && m_followEnerbeam) {
					Vector3 enerbeamCharacterPos;
					Quaternion enerbeamCharacterRotation;

					character.GetEnerbeamTransform(out enerbeamCharacterPos, out enerbeamCharacterRotation);
					followTransform = new LightweightTransform(enerbeamCharacterPos + m_enerbeamOffset,
						enerbeamCharacterRotation);

					//Handle a special look ahead while on the Enerbeam
					lookAheadOffset += m_enerbeamLookAhead;
					onEnerbeam = true;
				}
			} else {
				followTransform = new LightweightTransform(m_followTarget.transform);
			}

			//Setup the neccessary starting values
			Vector3 prevPosition = transform.position;
			Quaternion prevRotation = transform.rotation;

			Quaternion lookDirection = Quaternion.AngleAxis(m_latitudinalRotationAngle, Vector3.up) * Quaternion.AngleAxis(m_longditudinalRotationAngle, Vector3.right);
			Vector3 forwardDirection = lookDirection * Vector3.forward;

			//Calculate where our target position is in global space
			forwardDirection = (followTransform.Orientation) * forwardDirection;
			Vector3 localTarget = followTransform.Location + forwardDirection * m_distanceFromTarget;

			//Transform the target position and current camera pos to camera local space
			Vector3 relativeTarget = Quaternion.Inverse(prevRotation) * (localTarget - prevPosition);
			Vector3 relativeCurrentPos = Vector3.zero;

			//Smooth changes independnetly in camera relative axes
			Vector3 l_relativePos = Vector3Extensions.SmoothDampIndependentAxis(
				relativeCurrentPos,
				relativeTarget,
				ref m_positionSmoothingVec,
				movementSmoothing);

			Vector3 newPos = prevRotation * l_relativePos + prevPosition;
			if(onEnerbeam) {
				Quaternion rot = SonicDash.Track.TracksManager.Instance.GetTrackRotation(Track.Track.Type.Enerbeam);

				Vector3 relativePos = Quaternion.Inverse(rot) * (newPos - prevPosition);
				Vector3 currentPos = Vector3.zero;

				Vector3 l_globalTarget = Vector3Extensions.SmoothDampIndependentAxis(
					currentPos,
					relativePos,
					ref m_globalSmoothingVec,
					m_enerbeamMovementSmoothing);

				newPos = rot * l_globalTarget + prevPosition;
			}

			//Update the position and rotation of the camera
			transform.position = newPos;

			//Calculate the look target based on the follow target's position
			//as a base plus an offset
			Vector3 lookTarget = followTransform.Location + followTransform.Orientation * lookAheadOffset;
			Vector3 direction = lookTarget - transform.position;
			direction.Normalize();

			//Calculate the direction the camera should look at with constant roll
			//and the roll from the target interpolated with the roll multiplier
			Vector3 up = Vector3.Lerp(Vector3.up, followTransform.Up, m_rollMultiplier);

			Quaternion target = Quaternion.LookRotation(direction, up);

			//Compute the change in rotation and smooth it independently for each axis
			Vector3 newRotation = target.eulerAngles;
			Vector3 prevRotationAngleAxis = prevRotation.eulerAngles;
			Vector3 smoothedRotationChange = Vector3Extensions.SmoothDampAngleIndependentAxis(
				prevRotationAngleAxis,
				newRotation,
				ref m_rotationSmoothingVec,
				m_rotationSmoothing);

			//Finally, update the rotation
			transform.rotation = Quaternion.Euler(smoothedRotationChange);
		}
	}
}
