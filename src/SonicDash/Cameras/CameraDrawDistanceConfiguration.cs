/*
 * On start, applies per-layer cull distances, a far clip plane and a clear mode to the attached
 * camera. This happens only when the current device type's bit is set in the supported-devices
 * mask; otherwise the camera keeps its own settings.
 */
using System.Linq;
using UnityEngine;
using SonicDash.Utils;

namespace SonicDash.Cameras {
	[RequireComponent(typeof(Camera))]
	public class CameraDrawDistanceConfiguration : MonoBehaviour {
		[SerializeField, BitMaskNonFlags(typeof(SupportedDevices.Type))]
		public BitFlags32 m_supportedDevices = BitFlags32.AllSelectedNonFlags<SupportedDevices.Type>();
		
		[SerializeField]
		private float[] m_drawDistances = Enumerable.Repeat(1000f, 32).ToArray();

		[SerializeField]
		private float m_farClipPlane = 200f;

		private void Start() {
			bool isSupported = m_supportedDevices.isIndexSet((int)SupportedDevices.getCurrentDeviceType());

			if(isSupported) {
				Camera unityCamera = GetComponent<Camera>();

				unityCamera.layerCullDistances = m_drawDistances;
				unityCamera.farClipPlane = m_farClipPlane;

				bool isSkyboxLoadingSupported = SupportedFeatures.IsFeatureSupported(SupportedFeatures.FeatureType.SkyboxEnabled);

				//Grotesquely hard coded into here.
				if(isSkyboxLoadingSupported || 
					SupportedDevices.getCurrentDeviceType() == SupportedDevices.Type.iPhone4 ||
					SupportedDevices.getCurrentDeviceType() == SupportedDevices.Type.AndroidUltraLo) {
					// Skybox clearing is used when the skybox feature is enabled, and also on two
					// specific device types.
					unityCamera.clearFlags = CameraClearFlags.Skybox;
				} else {
					unityCamera.clearFlags = CameraClearFlags.SolidColor;
				}
			}
		}
	}

}
