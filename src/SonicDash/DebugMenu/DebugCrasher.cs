/*
 * What the debug menu's crash test switches on: it fails as it wakes, as a fault in the game's
 * code would, so that the crash and its report can be tried out.
 */
using UnityEngine;

namespace SonicDash.DebugMenu
{
	public class DebugCrasher : MonoBehaviour
	{
		protected void Awake()
		{
			throw new System.InvalidOperationException("Debug crash test");
		}
	}
}
