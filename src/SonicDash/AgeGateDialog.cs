/*
 * The age gate dialog's answer: the player sets their age in years on its slider and confirms;
 * the age goes to AgeLimitManager and the dialog closes.
 */
using SonicDash.UI;
using UnityEngine;
using UnityEngine.UI;

namespace SonicDash.AgeLimit
{
    public class AgeGateDialog : MonoBehaviour
    {
        [SerializeField]
        private Slider m_years;

        public void Confirm()
        {
            MonoSingleton<AgeLimitManager>.Instance.SetPlayersAge((int)m_years.value);
            DialogSystem.Instance.CloseCurrentPage();
        }
    }
}
