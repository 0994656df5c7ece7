/*
 * Closes either the current dialog page or, when m_closeAllDialogs is set, all dialog pages
 * through DialogSystem.
 */
using UnityEngine;

namespace SonicDash.UI
{
	[AddComponentMenu("Boom UI/Navigation/Close Dialog Page")]
	public class CloseDialogPage : MonoBehaviour
	{
		[SerializeField]
		private bool m_closeAllDialogs;

		public void ClosePage()
		{
			if (this.m_closeAllDialogs)
			{
				DialogSystem.Instance.CloseAllPages();
			}
			else
			{
				DialogSystem.Instance.CloseCurrentPage();
			}
		}
	}
}
