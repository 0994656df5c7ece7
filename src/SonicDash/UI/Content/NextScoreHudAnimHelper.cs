/*
 * Passes FinishedClosing on to the assigned NextScoreHud, which acts only while a score change is
 * pending.
 */
using UnityEngine.Assertions;
using UnityEngine;
using UnityEngine.UI;

namespace SonicDash.UI.Content
{
    // Animation helper class for NextScoreHud.
    public class NextScoreHudAnimHelper : MonoBehaviour
    {
        [SerializeField]
        NextScoreHud m_nextScoreHud;

        public void FinishedClosing()
        {
            m_nextScoreHud.FinishedClosing();
        }
    }
}
