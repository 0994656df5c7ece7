/*
 * Switches between a default and a dark UI background, setting at most one of them active. Start
 * registers interest in StartRunning and EndRunning with HLEventDispatch. The matching Event_
 * handlers hide both backgrounds or restore the default, and other code can pick default or dark
 * directly.
 */
using UnityEngine;

namespace SonicDash.UI	
{

    public class GuiBackgroundManager : MonoSingleton<GuiBackgroundManager> 
    {
        [SerializeField] GameObject m_defaultBackground;
        [SerializeField] GameObject m_darkbackground;

        void Start()
        {
            HLEventDispatch.RegisterInterest("StartRunning", this);
            HLEventDispatch.RegisterInterest("EndRunning", this);
        }

        //
        // EVENTS
        //
        void Event_StartRunning()
        {
            // Each background is null-checked, so either can be left unassigned in the inspector.
            if (m_darkbackground != null)
            {
                m_darkbackground.SetActive(false);
            }

            if (m_defaultBackground != null)
            {
                m_defaultBackground.SetActive(false);
            }
        }

        /// <summary>
        /// The writer and reason are not read; any end of a run returns to the default background.
        /// </summary>
        void Event_EndRunning(PlayerStateWriter writer, string reason)
        {
            SetUIBackgroundToDefault();
        }

        // FUNCTIONS
        public void SetUIBackgroundToDefault()
        {
            if (m_darkbackground != null)
            {
                m_darkbackground.SetActive(false);
            }

            if (m_defaultBackground != null)
            {
                m_defaultBackground.SetActive(true);
            }
        }

        public void SetUIBackgroundToDark()
        {
            if (m_darkbackground != null)
            {
                m_darkbackground.SetActive(true);
            }

            if (m_defaultBackground != null)
            {
                m_defaultBackground.SetActive(false);
            }
        }
    }
}
