/*
 * Shows the serialized overlay page through OverlaySystem when OpenPage is called, skipping None.
 */
namespace SonicDash.UI
{
	using UnityEngine;

	[AddComponentMenu("Boom UI/Navigation/Open Overlay Page")]
	public class OpenOverlayPage : MonoBehaviour
	{
		[SerializeField]
		protected	OverlayPageIdentifier	m_pageToOpen;

		public void OpenPage()
		{
			if(m_pageToOpen != OverlayPageIdentifier.None)
			{
				OverlaySystem.Instance.ShowPage(m_pageToOpen);
			}
		}
	}
}
