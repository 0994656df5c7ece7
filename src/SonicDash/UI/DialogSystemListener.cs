/*
 * Forwards DialogSystem's opened and closed notifications to inspector-configured UnityEvents. The
 * handlers are subscribed in OnEnable and removed in OnDisable, so only an enabled listener relays
 * them, and DialogSystem.Instance is dereferenced at both points.
 */
namespace SonicDash.UI
{
	using UnityEngine;

	[AddComponentMenu("Boom UI/Events/Dialog System Listener")]
	public class DialogSystemListener : MonoBehaviour
	{
		[SerializeField]
		protected UnityEngine.Events.UnityEvent	m_onDialogSystemOpened = new UnityEngine.Events.UnityEvent();
		[SerializeField]
		protected UnityEngine.Events.UnityEvent	m_onDialogSystemClosed = new UnityEngine.Events.UnityEvent();

		protected void OnEnable()
		{
			DialogSystem.Instance.OnSystemOpened	+= DialogSystemOpenedHandler;
			DialogSystem.Instance.OnSystemClosed	+= DialogSystemClosedHandler;
		}

		protected void OnDisable()
		{
			// Removing the same delegates added in OnEnable keeps the singleton from holding on to
			// a disabled listener.
			DialogSystem.Instance.OnSystemOpened	-= DialogSystemOpenedHandler;
			DialogSystem.Instance.OnSystemClosed	-= DialogSystemClosedHandler;
		}

		private void DialogSystemOpenedHandler()
		{
			m_onDialogSystemOpened.Invoke();
		}

		private void DialogSystemClosedHandler()
		{
			m_onDialogSystemClosed.Invoke();
		}
	}
}
