/*
 * Passes pause, unpause and quit requests straight to the PauseSystem singleton; Pause passes true
 * to RequestPause.
 */
using UnityEngine;

namespace SonicDash.UI
{
	public class RequestPause : MonoBehaviour
	{
		public void Pause()
		{
            MonoSingleton<PauseSystem>.Instance.RequestPause(true);
		}

		public void Unpause()
		{
            PauseSystem.Instance.RequestUnpause();
		}

		public void Quit()
		{
            PauseSystem.Instance.RequestQuit();
		}
	}
}
