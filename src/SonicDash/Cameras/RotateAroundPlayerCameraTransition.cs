/*
 * Moves the camera to a new proxy by orbiting around the current character instead of sliding
 * straight there. Prepare measures the signed yaw and pitch gaps between the two view directions
 * and between the two character-relative positions, plus the starting distance and FOV gap.
 * ProcessTransformTransition advances one shared progress value and shrinks those gaps through the
 * curves, while ProcessFOVTransition only reads that progress. Prepare must therefore run first,
 * and the transform step drives the FOV blend.
 */
using UnityEngine;
using SonicDash.Player;

namespace SonicDash.Cameras
{	
	public class RotateAroundPlayerCameraTransition : CameraTransition 
	{
		[SerializeField] private AnimationCurve m_smoothingRotation;
		[SerializeField] private AnimationCurve m_smoothingDistance;
		[SerializeField] private AnimationCurve m_smoothingFOV;

		[SerializeField] private float m_duration;

		private float m_lerpProgress;
		private float m_fovOffset;

		private Vector2 m_rotationOffset;	//Value that gets approached during transition
		private Vector2 m_positionOffset;	//Value that gets approached during transition
		private float m_initialPivotDistance;

		public override void Prepare(Camera camera, CameraProxy newProxy)
		{
			Vector3 forward = camera.transform.forward;
			Vector3 otherForward = newProxy.transform.forward;

			Vector2 forwardXZ = new Vector2(forward.x, forward.z);
			Vector2 otherForwardXZ = new Vector2(otherForward.x, otherForward.z);
			
			forwardXZ.Normalize();
			otherForwardXZ.Normalize();

			// Vector2.Angle is unsigned (0..180), so the z of the cross product of the flattened
			// vectors, taken as (x, y, 0), supplies the turn direction, giving a range of
			// -180..180.
			float rotationDelta = Vector2.Angle(otherForwardXZ, forwardXZ);
			Vector3 cross = Vector3.Cross(otherForwardXZ, forwardXZ);
			if(cross.z > 0) 
			{
				rotationDelta = -rotationDelta;
			}			

			//Calculate data to rotate around player
			float fY = Mathf.Asin(Vector3.Normalize(camera.transform.forward).y);
			float tY = Mathf.Asin(Vector3.Normalize(newProxy.transform.forward).y);

			float yRotDelta = Mathf.Rad2Deg * (fY - tY);

			m_rotationOffset.Set(rotationDelta, yRotDelta);

			//Calculate position "rotation" assets
			Vector3 fromVector = camera.transform.position - Team.Instance.CurrentCharacter.transform.position;
			Vector3 toVector = newProxy.transform.position - Team.Instance.CurrentCharacter.transform.position;
			m_initialPivotDistance = fromVector.magnitude;

			Vector2 forwardXZvector = new Vector2(fromVector.x, fromVector.z);
			Vector2 otherForwardXZvector = new Vector2(toVector.x, toVector.z);
			
			forwardXZvector.Normalize();
			otherForwardXZvector.Normalize();

			float rotationDeltaVector = Vector2.Angle(otherForwardXZvector, forwardXZvector);
			Vector3 crossVector = Vector3.Cross(otherForwardXZvector, forwardXZvector);
			if(crossVector.z > 0)
			{
				rotationDeltaVector = -rotationDeltaVector;
			}		

			//Calculate data to rotate around player
			float fYVector = Mathf.Asin(Vector3.Normalize(fromVector).y);
			float tYVector = Mathf.Asin(Vector3.Normalize(toVector).y);

			float yRotDeltaVector = Mathf.Rad2Deg * (fYVector - tYVector);

			m_positionOffset.Set(rotationDeltaVector, yRotDeltaVector);

			//if one is negative and the other positive (eg cross the 180 degree mark) we 
			//only want to rotate to the closest direction not all the way around in the 
			//dfferent direction
			bool posNegantive = m_positionOffset.x < 0;
			bool rotNegative = m_rotationOffset.x < 0;
			if(posNegantive != rotNegative)
			{
				if (rotNegative)
				{
					m_rotationOffset.x += 360;
				}
				else
				{
					m_rotationOffset.x -= 360;
				}
			}
			
			m_lerpProgress = 0;
			TransitionInProgress = true;

			
			//Calculate data for FOV transition
			if (CameraController.Instance.MainCamera != null)
			{
				m_fovOffset = CameraController.Instance.MainCamera.fieldOfView - newProxy.getFieldOfView();
			}
		}

		public override LightweightTransform ProcessTransformTransition(LightweightTransform from, LightweightTransform to)
		{
			LightweightTransform output = to;

			// A null distance or rotation curve leaves the output at the target and the progress
			// unchanged.
			if(m_lerpProgress < 1 && m_smoothingDistance != null && m_smoothingRotation != null)
			{
				if(m_duration == 0)
				{
					//Set the lerp progress to end if we have a duration of 0
					m_lerpProgress = 1;
				}
				else
				{
					//Progress the lerp value
					m_lerpProgress += Time.deltaTime/m_duration;
					// A 0.5 s duration at 0.02 s per frame adds 0.04 a call and ends after 25
					// calls; the clamp stops any overshoot past 1.
					m_lerpProgress = Mathf.Clamp01(m_lerpProgress);
				}
				
				//Evaluate the given smoothing curves
				float lerpDistance = m_smoothingDistance.Evaluate(m_lerpProgress);
				float lerpRotation = m_smoothingRotation.Evaluate(m_lerpProgress);
				
				Vector3 towardsTargetDirection = to.Location - Team.Instance.CurrentCharacter.transform.position;

                Quaternion towardsTargetDirectionRotation = Quaternion.LookRotation(towardsTargetDirection);

				float distanceToTarget = towardsTargetDirection.magnitude;

				//Perform rotation transition
				Vector2 rot = Vector2.Lerp(m_positionOffset, Vector2.zero, lerpRotation);

				towardsTargetDirection.Normalize();
				towardsTargetDirection = Quaternion.AngleAxis(rot.y, Vector3.left) * towardsTargetDirection;
				towardsTargetDirection = Quaternion.AngleAxis(rot.x, Vector3.up) * towardsTargetDirection;

                // Starts from the look rotation towards the target, then adds the remaining pitch
                // about that rotation's left axis and the remaining yaw about world up. When both
                // curves give 1 the offsets are zero and the location lands exactly on
                // to.Location.
                Quaternion tempDir = towardsTargetDirectionRotation;
                tempDir = Quaternion.AngleAxis(rot.y, towardsTargetDirectionRotation * Vector3.left) * tempDir;
                tempDir = Quaternion.AngleAxis(rot.x, Vector3.up) * tempDir;

				//Perform distance lerp
				float newDistance = Mathf.Lerp(m_initialPivotDistance, distanceToTarget, lerpDistance);

				//Perform transition
                output.Location = Team.Instance.CurrentCharacter.transform.position + tempDir * Vector3.forward * newDistance;

                // The orientation gap shrinks by the same rotation-curve value and is applied to
                // the target orientation as pitch about its own left axis, then yaw about world
                // up, reaching to.Orientation at the end.
                Vector2 totalRemainingRot = Vector2.Lerp(m_rotationOffset, Vector2.zero, lerpRotation);
	
                output.Orientation = output.Orientation;
                output.Orientation = Quaternion.AngleAxis(totalRemainingRot.y, output.Orientation * Vector3.left) * output.Orientation;
                output.Orientation = Quaternion.AngleAxis(totalRemainingRot.x, Vector3.up) * output.Orientation;
			}

			TransitionInProgress = m_lerpProgress < 1;

			return output;
		}

		/// <summary>
		/// Adds the FOV gap, shrunk by the FOV curve at the shared progress, to the target FOV.
		/// With a main camera at 60 and a proxy at 50 the gap is 10, so a curve value of 0.5
		/// returns the target plus 5.
		/// </summary>
		public override float ProcessFOVTransition(float from, float to)
		{
			//Only process if we didnt finish yet
			if(m_lerpProgress < 1 && m_smoothingFOV != null)
			{
				//Apply FOV offset
				to += Mathf.Lerp(m_fovOffset, 0, m_smoothingFOV.Evaluate(m_lerpProgress));
			}

			return to;
		}
	}
}
