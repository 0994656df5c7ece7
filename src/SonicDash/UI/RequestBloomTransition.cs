/*
 * Lets the GuiPage it sits on start and finish the shared menu bloom transition; outside play mode
 * both calls do nothing.
 */
using UnityEngine;

namespace SonicDash.UI
{
    [RequireComponent(typeof(GuiPage))]
    public class RequestBloomTransition : MonoBehaviour 
    {
        [SerializeField] private float m_transitionTime = 0.25f;
        [SerializeField] private bool m_stopAtWhite = true;

        private GuiPage m_page;
        private GuiPage Page
        {
            // The GuiPage is looked up on first use and then reused.
            get { return m_page == null ? m_page = GetComponent<GuiPage>() : m_page; }
        }

        public void RequestTransition()
        {
            if (Application.isPlaying)
            {
                // A time of zero or less falls back to the page's own PageTransitionDelay.
                float transTime = m_transitionTime > 0f ? m_transitionTime : Page.PageTransitionDelay;
                MonoSingleton<MenuBloomTransition>.Instance.StartTransition(transTime, m_stopAtWhite);
            }
        }

        public void FinishTransition()
        {
            if (Application.isPlaying)
            {
                MonoSingleton<MenuBloomTransition>.Instance.FinishTransition();
            }
        }
    }
}
