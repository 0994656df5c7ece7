/*
 * Steps MenuSystem back a page when it can move back and the current page allows leaving; when it
 * cannot move back it jumps to a fallback page instead. PushDefaultPage and PopDefaultPage swap
 * that fallback, keeping one saved value.
 */
namespace SonicDash.UI
{
	using UnityEngine;

	public class OpenPreviousMenuPage : MonoBehaviour
	{
		[SerializeField]
		protected	MenuPageIdentifier	m_defaultPage;

		private		MenuPageIdentifier	m_prevDefaultPage;
		
		public void OpenPage()
		{
			if (MenuSystem.Instance.CanMoveBack)
			{
				if (MenuSystem.Instance.CanLeaveCurrentPage())
				{
					MenuSystem.Instance.MoveToPreviousPage();
				}
			}
			else
			{
				// A set fallback replaces the current page; with none set, settings is opened
				// without replacing.
				if( m_defaultPage != MenuPageIdentifier.None )
					MenuSystem.Instance.MoveToPage(m_defaultPage, true);
				else
					MenuSystem.Instance.MoveToPage(MenuPageIdentifier.settings, false);
			}
		}

		public void PushDefaultPage(MenuPageIdentifier defaultPage)
		{
			m_prevDefaultPage = m_defaultPage;
			m_defaultPage = defaultPage;
		}

		public void PopDefaultPage()
		{
			m_defaultPage = m_prevDefaultPage;
			m_prevDefaultPage = MenuPageIdentifier.None;
		}

		public MenuPageIdentifier GetDefaultPage()
		{
			return m_defaultPage;
		}
	}
}
