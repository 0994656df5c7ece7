/*
 * The base of every menu, dialog and overlay page. The page system shows and hides a page through
 * BeginShow and BeginHide: the page object is switched on, Show is called, the page's transition
 * runs and ShowComplete follows; on the way out Hide is called, the transition runs, HideComplete
 * follows and the page object is switched off. The page draws on the UI camera named by
 * CameraTagForCanvas, which it looks up once that camera has registered itself.
 */
using System;
using System.Collections;
using UnityEngine;

namespace SonicDash.UI
{
    public abstract class GuiPage : MonoBehaviour, IPage
    {
        // ----------------------------------------- EDITOR ASSIGNED
        [SerializeField]
        [Tooltip("Whether the page takes input as soon as it starts showing, or only when its transition has finished")]
        protected bool m_immediatelyInteractable = true;
        [SerializeField]
        [Tooltip("Seconds the page's leaving transition takes")]
        protected float m_pageTransitionDelay = 0.25f;

        private bool m_interactable;
        private Coroutine m_transition;

        public float PageTransitionDelay
        {
            get { return m_pageTransitionDelay; }
        }

        /// <summary>
        /// The page's identifier, the name of its member in the page identifier enum.
        /// </summary>
        public string Identifier { get; set; }

        /// <summary>
        /// Whether the page's controls take input; false while a transition runs or a dialog covers it.
        /// </summary>
        public bool IsInteractable
        {
            get { return m_interactable; }
        }

        /// <summary>
        /// The page's opacity, run by its transition.
        /// </summary>
        public float Alpha { get; set; }

        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
            StartCoroutine(FindUICameraForCanvas());
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual void Show(object parameters)
        {
            SetInteractable(m_immediatelyInteractable);
        }

        public virtual void Hide()
        {
            SetInteractable(false);
        }

        protected virtual void ShowComplete()
        {
            if (!m_immediatelyInteractable)
            {
                SetInteractable(true);
            }
        }

        protected virtual void HideComplete()
        {
        }

        public abstract void Close();

        protected abstract string CameraTagForCanvas();

        protected abstract GuiPageTransition GetTransition();

        public void SetInteractable(bool interactable)
        {
            m_interactable = interactable;
        }

        /// <summary>
        /// Switches the page on, shows it with the passed data and runs its transition in; onShown
        /// is called once ShowComplete has run.
        /// </summary>
        public void BeginShow(object parameters, Action onShown)
        {
            gameObject.SetActive(true);
            Alpha = 0.0f;
            StopTransition();
            try
            {
                Show(parameters);
            }
            finally
            {
                // A page whose Show failed still completes its transition, so its system goes on.
                m_transition = StartCoroutine(RunTransition(true, true, onShown));
            }
        }

        /// <summary>
        /// Hides the page and runs its transition out (or none, if useTransition is false); the page
        /// object is switched off and onHidden called once HideComplete has run.
        /// </summary>
        public void BeginHide(bool useTransition, Action onHidden)
        {
            StopTransition();
            try
            {
                Hide();
            }
            finally
            {
                FinishHide(useTransition, onHidden);
            }
        }

        private void FinishHide(bool useTransition, Action onHidden)
        {
            bool running = useTransition && gameObject.activeInHierarchy;
            IEnumerator routine = RunTransition(false, running, onHidden);
            if (running)
            {
                m_transition = StartCoroutine(routine);
            }
            else
            {
                while (routine.MoveNext())
                {
                }
            }
        }

        private void StopTransition()
        {
            if (m_transition != null)
            {
                StopCoroutine(m_transition);
                m_transition = null;
            }
        }

        private IEnumerator RunTransition(bool show, bool useTransition, Action onDone)
        {
            GuiPageTransition transition = useTransition ? GetTransition() : null;
            if (transition != null)
            {
                yield return show ? transition.TransitionIn(this) : transition.TransitionOut(this);
            }
            try
            {
                if (show)
                {
                    Alpha = 1.0f;
                    ShowComplete();
                }
                else
                {
                    Alpha = 0.0f;
                    HideComplete();
                }
            }
            finally
            {
                if (!show)
                {
                    gameObject.SetActive(false);
                }
                if (onDone != null)
                {
                    onDone();
                }
            }
        }

        /// <summary>
        /// Waits until the camera for this page's canvas has registered, then draws the canvas with it.
        /// </summary>
        protected IEnumerator FindUICameraForCanvas()
        {
            string cameraTag = CameraTagForCanvas();
            Camera uiCamera = null;
            while (cameraTag != null && (uiCamera = GuiPageCamera.GetCameraFromTag(cameraTag)) == null)
            {
                yield return null;
            }
            Canvas canvas = GetComponent<Canvas>();
            if (canvas != null)
            {
                canvas.worldCamera = uiCamera;
            }
        }
    }
}
