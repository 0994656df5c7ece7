/*
 * Opens a serialized dialog page through DialogSystem when OpenPage is called, either showing it
 * at once or queueing it, as chosen by the serialized opening behaviour.
 */
namespace SonicDash.UI
{
	using UnityEngine;

	[AddComponentMenu("Boom UI/Navigation/Open Dialog Page")]
	public class OpenDialogPage : MonoBehaviour
	{
		public enum OpeningBehaviour
		{
			Immediate,
			Enqueue,
			EnqueueAfterCurrent,
		}

		[SerializeField]
		protected	DialogPageIdentifier	m_pageToOpen;
		[SerializeField]
		protected	OpeningBehaviour		m_openingBehaviour;

		public void OpenPage()
		{
			// None acts as unset: with no page chosen no call is made, whatever the behaviour.
			if (m_pageToOpen != DialogPageIdentifier.None)
			{
				if (m_openingBehaviour == OpeningBehaviour.Immediate)
				{
					DialogSystem.Instance.ShowPage(m_pageToOpen);
				}
				else if (m_openingBehaviour == OpeningBehaviour.Enqueue)
				{
					DialogSystem.Instance.EnqueuePage(m_pageToOpen, null, null);
				}
				else if (m_openingBehaviour == OpeningBehaviour.EnqueueAfterCurrent)
				{
					DialogSystem.Instance.EnqueuePageAfterCurrent(m_pageToOpen, null, null);
				}
			}
		}
	}
}
