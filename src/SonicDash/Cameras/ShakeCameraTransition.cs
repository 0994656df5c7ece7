/*
 * Adds a sine shake to the camera position on top of the blending inherited from
 * SimpleCameraTransition. The shake runs only while the inherited position progress is below 1,
 * and it fades with a curve evaluated at that progress.
 */
using UnityEngine;

namespace SonicDash.Cameras
{	
	public class ShakeCameraTransition : SimpleCameraTransition
	{
		[System.Serializable]
		public struct CameraShakeTransitionData
		{
			public AnimationCurve	m_shakeCurve;

			public Vector2	m_amplitude;
			public Vector2	m_frequency;
		}
		
		[SerializeField] protected CameraShakeTransitionData	m_shakeData;

		#region Public interface

		public override void Prepare(Camera camera, CameraProxy newProxy)
		{
			base.Prepare(camera, newProxy);
		}		

		public override LightweightTransform ProcessTransformTransition(LightweightTransform from, LightweightTransform to)
		{
			LightweightTransform output = base.ProcessTransformTransition(from, to);

			if(m_positionLerpProgress < 1 && m_shakeData.m_shakeCurve != null)
			{	
				//Evaluate the shake magnitude
				float shakeMagnitude = m_shakeData.m_shakeCurve.Evaluate(m_positionLerpProgress);
				
				//Apply SIN to get the correct shake value
				Vector2 location = m_shakeData.m_frequency * Mathf.PI * 2 * m_transitionData.m_movementTime;
				location *= m_positionLerpProgress;

				Vector2 shakeVector = new Vector2(Mathf.Sin(location.x) * m_shakeData.m_amplitude.x, Mathf.Sin(location.y) * m_shakeData.m_amplitude.y);
				shakeVector *= shakeMagnitude;

				//Apply x and y shake in local X/Y plane
				Vector3 newLocation = output.Location;
				newLocation.x += shakeVector.x;
				newLocation.y += shakeVector.y;
				
				output.Location = newLocation;
			}

			return output;
		}
		#endregion
	}
}
