/*
 * Blends the camera from its pose at Prepare to a new proxy's pose through three independent
 * channels: position, orientation and FOV. Each channel has its own duration, smoothing curve and
 * 0..1 progress. Prepare records the starting offsets and resets position and orientation
 * progress, and FOV progress too when a main camera exists. Each ProcessTransformTransition call
 * advances position and orientation, while ProcessFOVTransition advances FOV, so
 * TransitionInProgress clears only after all three reach 1.
 */
using UnityEngine;

namespace SonicDash.Cameras
{	
	public class SimpleCameraTransition : CameraTransition 
	{	
		[System.Serializable]
		public struct CameraTransitionData
		{
			public AnimationCurve	m_movementSmoothing;
			public float			m_movementTime;
			
			public AnimationCurve	m_rotationSmoothing;
			public float			m_rotationTime;

			public AnimationCurve	m_fovSmoothing;
			public float			m_fovTime;

			public AnimationCurve	m_objectToKeepInViewWeight;
			public GameObject		m_rotationPivot;
		}

		protected float m_initialPivotDistance;
		protected Quaternion m_initialPivotRotation = Quaternion.identity;

		protected Vector3	m_positionLerpOffset;
		protected float		m_positionLerpProgress;

		protected Quaternion m_rotationalLerpOffset;
		protected float		 m_rotationalLerpProgress;

		protected float			m_fovOffset;
		protected float			m_fovLerpProgress;
		
		[SerializeField] protected CameraTransitionData	m_transitionData = new CameraTransitionData();
	
		public override void Prepare(Camera camera, CameraProxy newProxy)
		{
			m_positionLerpOffset = camera.transform.position - newProxy.transform.position;
			m_positionLerpProgress = 0;

			// Chosen so that the proxy rotation multiplied by this offset gives the camera's
			// current rotation.
			m_rotationalLerpOffset = Quaternion.Inverse(newProxy.transform.rotation) * camera.transform.rotation;
			m_rotationalLerpProgress = 0;

			// With a pivot, the camera's starting direction and distance from it are kept so the
			// position can arc around the pivot.
			if (m_transitionData.m_rotationPivot != null)
			{
				Vector3 fromPivotDirection = camera.transform.position - m_transitionData.m_rotationPivot.transform.position;
				m_initialPivotDistance = fromPivotDirection.magnitude;
				m_initialPivotRotation = Quaternion.LookRotation(fromPivotDirection);
			}


			//Calculate data for FOV transition
			if (CameraController.Instance.MainCamera != null)
			{
				// Without a main camera neither the FOV gap nor the FOV progress is reset, and
				// both keep their earlier values.
				m_fovOffset = CameraController.Instance.MainCamera.fieldOfView - newProxy.getFieldOfView();
				m_fovLerpProgress = 0;
			}

		}

		public override LightweightTransform ProcessTransformTransition(LightweightTransform from, LightweightTransform to)
		{
			LightweightTransform output = to;

			// A null curve leaves this channel at the target value and its progress unchanged, and
			// the same holds for the other channels.
			if(m_positionLerpProgress < 1 && m_transitionData.m_movementSmoothing != null)
			{
				if(m_transitionData.m_movementTime == 0)
				{
					//Set the lerp progress to end if we have a duration of 0
					m_positionLerpProgress = 1;
				}
				else
				{
					//Progress the lerp value
					m_positionLerpProgress += Time.deltaTime / m_transitionData.m_movementTime;
					m_positionLerpProgress = Mathf.Clamp01(m_positionLerpProgress);
				}
				
				//Evaluate the given smoothing values based on the given curves
				float lerp = m_transitionData.m_movementSmoothing.Evaluate(m_positionLerpProgress);

				// Unity's Lerp and Slerp clamp t to 0..1, so a curve overshooting that range is
				// cut off. Without a pivot the start offset simply shrinks: an offset of (0, 2,
				// -4) at curve value 0.25 adds (0, 1.5, -3) to the target.
				if (m_transitionData.m_rotationPivot != null)
				{	
					// Slerping the direction and lerping the distance separately makes the path an
					// arc around the pivot; at curve value 1 it lands exactly on to.Location.
					Vector3 towardsTargetDirection = to.Location - m_transitionData.m_rotationPivot.transform.position;
					Quaternion towardsTargetDirectionRotation = Quaternion.LookRotation(towardsTargetDirection);
					
					float distanceToTarget = towardsTargetDirection.magnitude;
					
					//Perform rotation lerp
					Quaternion lerpRotation =  Quaternion.Slerp(m_initialPivotRotation, towardsTargetDirectionRotation, lerp);
					
					//Perform distance lerp
					float lerpDistance = Mathf.Lerp(m_initialPivotDistance, distanceToTarget, lerp);
					
					//Perform transition
					output.Location = m_transitionData.m_rotationPivot.transform.position + lerpRotation * Vector3.forward * lerpDistance;
				}
				else
				{
					//Default behaviour, no rotations
					output.Location = to.Location + Vector3.Lerp(m_positionLerpOffset, Vector3.zero, lerp);
				}

			}

			if (m_rotationalLerpProgress < 1 && m_transitionData.m_rotationSmoothing != null)
			{
				
				if(m_transitionData.m_rotationTime == 0)
				{
					//Set the lerp progress to end if we have a duration of 0
					m_rotationalLerpProgress = 1;
				}
				else
				{
					//Progress the lerp value
					m_rotationalLerpProgress += Time.deltaTime / m_transitionData.m_rotationTime;
					m_rotationalLerpProgress = Mathf.Clamp01(m_rotationalLerpProgress);
				}

				float lerp = m_transitionData.m_rotationSmoothing.Evaluate(m_rotationalLerpProgress);

				// At curve value 0 this reproduces the starting rotation when to.Orientation
				// equals the proxy rotation, and at 1 it gives to.Orientation.
				output.Orientation = to.Orientation * Quaternion.Lerp(m_rotationalLerpOffset, Quaternion.identity, lerp);
			}

			// FOV progress advances only in ProcessFOVTransition, so if that is never called this
			// stays true.
			TransitionInProgress = m_fovLerpProgress < 1 || m_positionLerpProgress < 1 || m_rotationalLerpProgress < 1;

			return output;
		}

		public override float ProcessFOVTransition(float from, float to)
		{
			//Only process if we didnt finish yet
			if(m_fovLerpProgress < 1 && m_transitionData.m_fovSmoothing != null)
			{
				if(m_transitionData.m_fovTime == 0)
				{
					//Set the lerp progress to end if we have a duration of 0
					m_fovLerpProgress = 1;
				}
				else
				{
					//Progress the lerp value
					m_fovLerpProgress += Time.deltaTime / m_transitionData.m_fovTime;
					m_fovLerpProgress = Mathf.Clamp01(m_fovLerpProgress);
				}

				// The FOV gap shrinks to zero: a main camera at 60 and a proxy at 50 give a gap of
				// 10, so curve value 0.5 returns the target plus 5.
				float lerp = m_transitionData.m_fovSmoothing.Evaluate(m_fovLerpProgress);
				//Apply FOV offset
				to += Mathf.Lerp(m_fovOffset, 0, lerp);
			}

			return to;
		}

		#region Private interface
	
		private void calculatePreviousCameraFOVTransition(ref float fov)
		{
		}
		
		public void calculatePreviousCameraTransition(ref Vector3 targetPosition, ref Quaternion targetRotation)
		{				
		}
		#endregion
	}
}
