/*
 * Smoothly moves the scene's ambient light, fog colour and fog distances to one set of lighting
 * values chosen for the player's device. It also swaps in this zone's weather effect and clouds in
 * place of the previous zone's. Activate does the setup. It starts a lighting coroutine, destroys
 * the prior shared objects, fixes the effect to the main camera and creates the clouds hidden.
 * Update then attaches the clouds to the current character once one exists.
 */
using UnityEngine;
using SonicDash.Player;
using SonicDash.Cameras;
using System.Collections;
using SonicDash.Utils;

public class ZoneLighting : MonoBehaviour 
{
	/// <summary>
	/// Both statics are shared across all zones, so only one effect and one cloud object live at a
	/// time. Each Activate destroys the previous one.
	/// </summary>
	private static GameObject s_currentEffectObject = null;

	private static GameObject s_currentCloudsObject;

	[System.Serializable]
	private class LightingData
	{
		[SerializeField]
		[BitMaskNonFlags(typeof(SonicDash.SupportedDevices.Type))]
		public BitFlags32 m_supportedDevices = BitFlags32.AllSelectedNonFlags<SonicDash.SupportedDevices.Type>();

		[SerializeField]
		public Color m_ambientLightColor = Color.white;

		[SerializeField]
		public Color m_fogLightColor = Color.white;

		[SerializeField]
		public float m_transitionLerpTime = 1f;

		[SerializeField]
		public float m_fogStartDistance = 60f;

		[SerializeField]
		public float m_fogFadeDistance = 140f;
	}

	[SerializeField]
	private GameObject m_environmentalEffect;

	[SerializeField]
	private GameObject m_clouds;

	/// <summary>
	/// Order matters: the first entry whose device mask includes the current device is the one
	/// used.
	/// </summary>
	[SerializeField]
	private LightingData[] m_lightingData;
	private GameObject m_environmentalEffectObject;

	/// <summary>
	/// Stays false until Update has attached the clouds to a character.
	/// </summary>
	private bool m_areCloudsPlaced;

	public void Activate()
	{
		HLEventDispatch.RegisterInterest("StartRunning", this, HLEventDispatch.Priority.Lowest);
		LightingData lightingData = FindMostSuitableLighting();
		if (lightingData != null)
		{
			StartCoroutine(TransitionLighting(lightingData));
		}
		if (s_currentEffectObject != null)
		{
			s_currentEffectObject.SetActive(false);
			// The object is deactivated first because Destroy only takes effect at the end of the
			// frame.
			Object.Destroy(s_currentEffectObject);
		}
		if (s_currentCloudsObject != null)
		{
			s_currentCloudsObject.SetActive(false);
			Object.Destroy(s_currentCloudsObject);
		}
		if (m_environmentalEffect != null)
		{
			m_environmentalEffectObject = Object.Instantiate(m_environmentalEffect);
			s_currentEffectObject = m_environmentalEffectObject;
			s_currentEffectObject.SetActive(true);
			// With a zero local position and rotation, the effect moves and turns with the main
			// camera.
			m_environmentalEffectObject.transform.parent = CameraController.Instance.MainCamera.gameObject.transform;
			m_environmentalEffectObject.transform.localPosition = Vector3.zero;
			m_environmentalEffectObject.transform.localRotation = Quaternion.identity;
		}
		if (m_clouds != null)
		{
			s_currentCloudsObject = Object.Instantiate(m_clouds);
			// The clouds stay hidden until SetCloudsActive(true) is called.
			s_currentCloudsObject.SetActive(false);
			m_areCloudsPlaced = false;
		}
	}

	public void SetCloudsActive(bool active)
	{
		if (s_currentCloudsObject != null)
		{
			s_currentCloudsObject.SetActive(active);
		}
	}

	private LightingData FindMostSuitableLighting()
	{
		for (int i = 0; i < m_lightingData.Length; i++)
		{
			// For example, if entry 0 omits the current device and entry 1 includes it, entry 1 is
			// returned. If no entry matches, the result is null and the lighting is left
			// unchanged.
			if (m_lightingData[i].m_supportedDevices.isIndexSet((int)SonicDash.SupportedDevices.getCurrentDeviceType()))
			{
				return m_lightingData[i];
			}
		}
		return null;
	}

	private void Update()
	{
		// This check repeats every frame until a current character exists.
		if (!m_areCloudsPlaced && MonoSingleton<Team>.Instance != null && MonoSingleton<Team>.Instance.CurrentCharacter != null && m_clouds != null)
		{
			s_currentCloudsObject.transform.parent = MonoSingleton<Team>.Instance.CurrentCharacter.transform;
			s_currentCloudsObject.transform.localPosition = Vector3.zero;
			s_currentCloudsObject.transform.localRotation = Quaternion.identity;
			m_areCloudsPlaced = true;
		}
	}

	private void Event_StartRunning()
	{
		if (s_currentCloudsObject == null && m_clouds != null)
		{
			s_currentCloudsObject = Object.Instantiate(m_clouds);
			s_currentCloudsObject.SetActive(false);
			m_areCloudsPlaced = false;
		}
	}

	private IEnumerator TransitionLighting(LightingData data)
	{
		Color previousAmbientLight = RenderSettings.ambientLight;
		Color previousFogColor = RenderSettings.fogColor;
		float previousFogStartDistance = GlobalBendShader.Instance.FogStartDistance;
		float previousFogFadeDistance = GlobalBendShader.Instance.FogFadeDistance;
		float lerpValue = 0f;
		// For example, a 2-second transition gives a factor of 0.5, which at 60 fps adds about
		// 0.0083 per frame. The last step overshoots 1, but both Lerp calls clamp t, so the
		// colours and distances end exactly on their targets.
		float lerpTimeFactor = 1f / data.m_transitionLerpTime;
		while (lerpValue <= 1f)
		{
			// Yielding before the first step means the first change shows on the next frame.
			yield return null;
			lerpValue += Time.deltaTime * lerpTimeFactor;
			RenderSettings.ambientLight = Color.Lerp(previousAmbientLight, data.m_ambientLightColor, lerpValue);
			RenderSettings.fogColor = Color.Lerp(previousFogColor, data.m_fogLightColor, lerpValue);
			Camera mainCamera = CameraController.Instance.MainCamera;
			if (mainCamera != null)
			{
				// The background is matched to the fog colour so the sky and the fogged horizon
				// blend.
				mainCamera.backgroundColor = RenderSettings.fogColor;
			}
			GlobalBendShader.Instance.FogColour = RenderSettings.fogColor;
			GlobalBendShader.Instance.FogStartDistance = Mathf.Lerp(previousFogStartDistance, data.m_fogStartDistance, lerpValue);
			GlobalBendShader.Instance.FogFadeDistance = Mathf.Lerp(previousFogFadeDistance, data.m_fogFadeDistance, lerpValue);
		}
	}
}
