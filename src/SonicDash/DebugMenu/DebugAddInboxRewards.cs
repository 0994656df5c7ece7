/*
 * Button component that asks the InboxManager singleton to add its test rewards on each click. The
 * click listener is attached in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SonicDash.DebugMenu
{
	[RequireComponent(typeof(Button))]
	public class DebugAddInboxRewards : MonoBehaviour
	{
		public void Click()
		{
			MonoSingleton<SonicDash.Inventory.InboxManager>.Instance.AddTestRewards();
		}

		protected virtual void Awake()
		{
			GetComponent<Button>().onClick.AddListener(Click);
		}
	}
}
