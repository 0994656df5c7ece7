/*
 * Hides the configured overlay page through OverlaySystem; when the identifier is None, ClosePage
 * does nothing.
 */
using UnityEngine;

namespace SonicDash.UI
{
	[AddComponentMenu("Boom UI/Navigation/Close Overlay Page")]
	public class CloseOverlayPage : MonoBehaviour
	{
		[SerializeField]
		protected OverlayPageIdentifier m_pageToClose;

		public void ClosePage()
		{
			if (this.m_pageToClose != OverlayPageIdentifier.None)
			{
				OverlaySystem.Instance.HidePage(this.m_pageToClose);
			}
		}
	}
}
