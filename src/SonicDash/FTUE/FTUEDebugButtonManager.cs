/*
 * Debug click handler that marks the serialized phase bits active again and clears them from the
 * completed phases.
 */
using UnityEngine;

namespace SonicDash.FTUE
{
    public class FTUEDebugButtonManager : MonoBehaviour
    {
        [SerializeField, BitMask(typeof(FTUEManager.Phase))]
        private int m_phaseToReset;

        public void Click()
        {
            FTUEManager.Instance.DebugResetPhases(m_phaseToReset);
        }
    }
}
