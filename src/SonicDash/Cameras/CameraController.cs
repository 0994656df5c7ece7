/*
 * Moves the camera rig each LateUpdate by copying the pose of a main CameraProxy, optionally
 * blended toward a secondary proxy, then passed through an optional CameraTransition for position,
 * rotation and field of view. setProxy replaces the main proxy and clears any secondary blend, so
 * setSecondaryProxy must be called after it. The Camera component starts disabled and follows
 * CameraEnabled, which LateUpdate copies onto it every frame. A ResetToOrigin event applies the
 * given matrix to the rig's own transform.
 */
using UnityEngine;
using SonicDash;
using SonicDash.Track;
using SonicDash.Player;
using SonicDash.Utils;
using SonicDash.Cameras;


namespace SonicDash.Cameras {
	public class CameraController : MonoBehaviour {
		
		[SerializeField]
		private Camera m_mainCamera;

		private CameraProxy m_proxy = null;
		private CameraProxy m_secondaryProxy = null;
		private float m_secondaryProxyWeight = 0.0f;

		private CameraTransition m_cameraTransition = null;

		public static CameraController Instance {
			get;
			private set;
		}

		public bool CameraEnabled { get; set; }

		public CameraProxy MainProxy  { get { return m_proxy; } }

		public Camera MainCamera { get { return m_mainCamera; } }

		public void Awake() {
			Instance = this;
			m_mainCamera.enabled = false;
			HLEventDispatch.RegisterInterest ("ResetToOrigin", this);
		}

		public void setProxy(CameraProxy proxy, CameraTransition transition = null) {
			m_proxy = proxy;
			m_secondaryProxy = null;
			m_secondaryProxyWeight = 0.0f;
			m_cameraTransition = transition;

			if(m_cameraTransition != null) {
				m_cameraTransition.Prepare(m_mainCamera, proxy);
			}
		}

		public void setSecondaryProxy(CameraProxy proxy, float initialWeight = 0.0f) {
			m_secondaryProxy = proxy;
			m_secondaryProxyWeight = initialWeight;
		}
		public void setSecondaryProxyWeight(float weight){
			m_secondaryProxyWeight = weight;
		}

		public float getSecondaryProxyWeight() {
			return m_secondaryProxyWeight;
		}

		public void LateUpdate() {
			m_mainCamera.enabled = CameraEnabled;
			if(m_proxy != null) {
				Vector3 tagetPosition = m_proxy.transform.position;
				Quaternion targetRotation = m_proxy.transform.rotation;

				if(m_secondaryProxy != null) {
					// Weight 0 keeps the main proxy pose and 1 uses the secondary one; 0.25 moves
					// a quarter of the way. Lerp clamps the weight to the 0..1 range.
					tagetPosition = Vector3.Lerp(tagetPosition, m_secondaryProxy.transform.position, m_secondaryProxyWeight);
					targetRotation = Quaternion.Lerp(targetRotation, m_secondaryProxy.transform.rotation, m_secondaryProxyWeight);	
				}

				LightweightTransform target = new LightweightTransform(tagetPosition, targetRotation);

				if(m_cameraTransition) {
					// The transition gets the rig's current pose as its start, so it blends from
					// wherever the camera ended last frame.
					target = m_cameraTransition.ProcessTransformTransition(new LightweightTransform(transform), target);
				}

				transform.position = target.Location;
				transform.rotation = target.Orientation;

				if(m_mainCamera) {
					float fov = m_proxy.getFieldOfView();

					if(m_cameraTransition) {
						fov = m_cameraTransition.ProcessFOVTransition(m_mainCamera.fieldOfView, fov);
					}

					m_mainCamera.fieldOfView = fov;
				}
			}
		}

		// Check if transitioning
		public bool isCameraTransitioning(){
			if(m_cameraTransition)
				return m_cameraTransition.TransitionInProgress;
			return false;
		}

		private void Event_ResetToOrigin(Matrix4x4 resetTransform) {
			// Pre-multiplying applies the reset in world space on top of the rig's current pose.
			Matrix4x4 localToWorldMatrix = resetTransform * transform.localToWorldMatrix;
			transform.position = Vector3Extensions.ExtractTranslationFromMatrix(ref localToWorldMatrix);
			transform.rotation = QuaternionExtensions.ExtractRotationFromMatrix(ref localToWorldMatrix);
		}
	}
}
