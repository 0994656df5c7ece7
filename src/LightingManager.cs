/*
 * Switches the scene between two lighting rigs, a tunnel rig and a zone rig, in response to
 * dispatched game events. Start publishes the static instance, registers for three events and
 * clones the serialized tunnel prefab under this transform. LoadZoneLighting clones a supplied
 * zone prefab the same way and destroys any earlier clone. Both clones start inactive;
 * ChangeLighting deactivates the other rig, records the chosen one as current, enables it and
 * calls Activate, and SetCloudsActive forwards only to that current rig.
 */
using UnityEngine;

public class LightingManager : MonoBehaviour
{
	#region PrivateMembers
	public static LightingManager Instance;
	[SerializeField]
	private ZoneLighting m_tunnelLight;
	private ZoneLighting m_zoneLight;
	private ZoneLighting m_currentLight;
	#endregion

	#region PublicMethods
	public void LoadZoneLighting(ZoneLighting zoneLight)
	{
		if (m_zoneLight != null)
		{
			GameObject.Destroy(m_zoneLight.gameObject.gameObject);
		}
		m_zoneLight = GameObject.Instantiate(zoneLight.gameObject).GetComponent<ZoneLighting>();
		m_zoneLight.transform.parent = transform;
		m_zoneLight.gameObject.SetActive(false);
	}
	public void SetCloudsActive(bool active)
	{
		// The current rig stays null until the first event-driven switch, so calls made before
		// then change nothing.
		if (m_currentLight != null)
		{
			m_currentLight.SetCloudsActive(active);
		}
	}
	#endregion

	#region MonobehaviourOverrides
	void Start()
	{
		Instance = this;
		HLEventDispatch.RegisterInterest("StartRunning", this);
		HLEventDispatch.RegisterInterest("EnterTunnel", this);
		HLEventDispatch.RegisterInterest("TeamSwapCharacterSelected", this);
		InstantiateTunnelLighting();
	}
	#endregion

	#region PrivateMethods
	private void InstantiateTunnelLighting()
	{
		m_tunnelLight = GameObject.Instantiate(m_tunnelLight.gameObject).GetComponent<ZoneLighting>();
		m_tunnelLight.transform.parent = transform;
		m_tunnelLight.gameObject.SetActive(false);
	}

	private void UnloadZoneLighting()
	{
		if (m_zoneLight != null)
		{
			m_zoneLight.gameObject.SetActive(false);
		}
	}

	private void UnloadTunnelLighting()
	{
		m_tunnelLight.gameObject.SetActive(false);
	}

	private void ChangeLighting(bool toZone)
	{
		if (toZone)
		{
			UnloadTunnelLighting();
			m_currentLight = m_zoneLight;
		}
		else
		{
			UnloadZoneLighting();
			m_currentLight = m_tunnelLight;
		}
		// On a switch to zone lighting this dereferences m_zoneLight, so LoadZoneLighting must
		// have run first.
		m_currentLight.gameObject.SetActive(true);
		m_currentLight.Activate();
	}
	#endregion

	#region EventListeners
	/// <summary>
	/// Starting a run and selecting a team-swap character both switch to zone lighting; entering a
	/// tunnel switches to tunnel lighting.
	/// </summary>
	void Event_StartRunning()
	{
		ChangeLighting(true);
	}

	void Event_EnterTunnel()
	{
		ChangeLighting(false);
	}

	void Event_TeamSwapCharacterSelected()
	{
		ChangeLighting(true);
	}

	#endregion
}
