using UnityEngine;
using System;

namespace SonicDash.UI
{
    /// <summary>
    /// This page is an overlay for the edges of the screen during gameplay.
    /// </summary>
    public class OverlayPage : GuiPage
    {
        /// <summary>
        /// The different overlay layers in the overlay system.
        /// </summary>
        public enum OverlayTarget
        {
            Background,
            Menu,
            Dialog,
        }

        /// <summary>
        /// List of layer values for each overlay target.
        /// </summary>
        public static readonly string[] LayersForTargets = { "Background UI", "Menu UI", "Dialog UI" };

        // ----------------------------------------- EDITOR ASSIGNED

        [SerializeField]
        protected OverlayTarget m_overlayTarget;
        [SerializeField]
        private bool m_useFadeTransition = true;

        /// <summary>
        /// The target overlay system for this overlay.
        /// </summary>
        public OverlayTarget Target
        {
            get
            {
                return m_overlayTarget;
            }
            set
            {
                if (value != m_overlayTarget)
                {
                    m_overlayTarget = value;
                    Utilities.SetLayerRecursively(this.gameObject, LayersForTargets[(int) m_overlayTarget]);

                    if (UnityEngine.Application.isPlaying)
                    {
                        // find our camera
                        StartCoroutine(FindUICameraForCanvas());
                    }
                }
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
        }

        /// <summary>
        /// Performs the menu closing transition.
        /// </summary>
        public override void Close()
        {
            OverlaySystem.Instance.HidePage(this);
        }

        /// <summary>
        /// Called by GuiPage when showing has completed.
        /// </summary>
        [HideInInspector]
        protected override void ShowComplete()
        {
            DialogSystem.Instance.OnSystemOpened += DialogSystemOpenedHandler;
            DialogSystem.Instance.OnSystemClosed += DialogSystemClosedHandler;

            base.ShowComplete();
        }

        /// <summary>
        /// Returns the tag of the camera to use for this canvas.
        /// </summary>
        /// <returns>The sting name of the camera to use.</returns>
        override protected String CameraTagForCanvas()
        {
            if (Target == OverlayTarget.Background)
            {
                return "Background Camera";
            }
            else if (Target == OverlayTarget.Menu)
            {
                return "Menu Camera";
            }
            else if (Target == OverlayTarget.Dialog)
            {
                return "Dialog Camera";
            }

            return null;
        }

        private void DialogSystemOpenedHandler()
        {
            SetInteractable(false);
        }

        private void DialogSystemClosedHandler()
        {
            SetInteractable(true);
        }

        /// <summary>
        /// Returns the transition to use to introduce and dismiss this page.
        /// </summary>
        /// <returns>An object inhereting from GuiPageTransition, or null if no transtion is needed.</returns>
        override protected GuiPageTransition GetTransition()
        {
            return m_useFadeTransition ? (GuiPageTransition) FadeTransition.Instance : null;
        }
    }
}
