using UnityEngine;
using System;

namespace SonicDash.UI
{
    /// <summary>
    /// This class represents a single page of the menu system,
    /// and is intended to be subclassed for specific pages.
    /// </summary>
    public class MenuPage : GuiPage
    {
        // ----------------------------------------- EDITOR ASSIGNED
        [SerializeField]
        [Tooltip("Whether this page should trigger a fade-to-white effect on hide")]
        protected bool m_fadeTransition = true;

        /// <summary>
        /// Performs the page closing transition.
        /// </summary>
        public override void Close()
        {
            if (MenuSystem.Instance.CanMoveBack)
            {
                MenuSystem.Instance.MoveToPreviousPage();
            }
            else
            {
                MenuSystem.Instance.CloseAllPages();
            }
        }

        /// <summary>
        /// Called when this page is shown.
        /// </summary>
        /// <param name="parameters">Any parameters as specified during one of the transition methods.</param>
        public override void Show(object parameters)
        {
            base.Show(parameters);

            if (m_immediatelyInteractable && !DialogSystem.Instance.Empty)
            {
                SetInteractable(false);
            }
        }

        /// <summary>
        /// Hides this page.
        /// </summary>
        [HideInInspector]
        public override void Hide()
        {
            base.Hide();

            DialogSystem.Instance.OnSystemOpened -= DialogSystemOpenedHandler;
            DialogSystem.Instance.OnSystemClosed -= DialogSystemClosedHandler;

            if (m_fadeTransition)
            {
                MonoSingleton<MenuBloomTransition>.Instance.StartTransition(m_pageTransitionDelay, false);
            }
        }

        /// <summary>
        /// Called by guiPage when showing has completed.
        /// </summary>
        [HideInInspector]
        override protected void ShowComplete()
        {
            DialogSystem.Instance.OnSystemOpened += DialogSystemOpenedHandler;
            DialogSystem.Instance.OnSystemClosed += DialogSystemClosedHandler;

            base.ShowComplete();

            if (!m_immediatelyInteractable)
            {
                SetInteractable(DialogSystem.Instance.Empty);
            }
        }

        /// <summary>
        /// Returns the tag of the camera to use for this canvas.
        /// </summary>
        /// <returns>The sting name of the camera to use.</returns>
        override protected String CameraTagForCanvas()
        {
            return "Menu Camera";
        }

        /// <summary>
        /// Returns the transition to use to introduce and dismiss this page.
        /// </summary>
        /// <returns>An object inhereting from GuiPageTransition, or null if no transtion is needed.</returns>
        override protected GuiPageTransition GetTransition()
        {
            return FadeTransition.Instance;
        }

        private void DialogSystemOpenedHandler()
        {
            SetInteractable(false);
        }

        private void DialogSystemClosedHandler()
        {
            SetInteractable(true);
        }
    }
}
