/*
 * Forwards MenuSystem's opened and closed notifications to inspector-configured UnityEvents. The
 * handlers are subscribed in OnEnable and removed in OnDisable, so only an enabled listener relays
 * them, and MenuSystem.Instance is dereferenced at both points.
 */
namespace SonicDash.UI
{
	using UnityEngine;

	[AddComponentMenu("Boom UI/Events/Menu System Listener")]
	public class MenuSystemListener : MonoBehaviour
	{
		[SerializeField]
		protected UnityEngine.Events.UnityEvent	m_onMenuSystemOpened = new UnityEngine.Events.UnityEvent();
		[SerializeField]
		protected UnityEngine.Events.UnityEvent	m_onMenuSystemClosed = new UnityEngine.Events.UnityEvent();

		protected void OnEnable()
		{
			MenuSystem.Instance.OnSystemOpened	+= MenuSystemOpenedHandler;
			MenuSystem.Instance.OnSystemClosed	+= MenuSystemClosedHandler;
		}

		protected void OnDisable()
		{
			// Removing the same delegates added in OnEnable keeps the singleton from holding on to
			// a disabled listener.
			MenuSystem.Instance.OnSystemOpened	-= MenuSystemOpenedHandler;
			MenuSystem.Instance.OnSystemClosed	-= MenuSystemClosedHandler;
		}

		private void MenuSystemOpenedHandler()
		{
			m_onMenuSystemOpened.Invoke();
		}

		private void MenuSystemClosedHandler()
		{
			m_onMenuSystemClosed.Invoke();
		}
	}
}
