/*
 * Forwards three UI-level actions to singletons: start a free run through GameFlow, and reset or
 * skip the FTUE tutorials through FTUEManager.
 */
using UnityEngine;
using SonicDash;
using SonicDash.Constants;

namespace SonicDash.FTUE
{
    public class FTUEHelper : MonoBehaviour
    {
        public void StartGame()
        {
            GameFlow.Instance.GameStartSelected(RunType.FreeRun, null);
        }

        public void ResetFTUETutorials()
        {
            FTUEManager.Instance.ResetFTUETutorials();
        }

        public void SkipFTUE()
        {
            FTUEManager.Instance.SkipFTUETutorials();
        }
    }
}
