/*
 * Drives the boot loading screen. On Awake a coroutine plays the progress object's animation and
 * particles, then polls EntryPoint.LoadingComplete once per frame, while LoadingProgress reads
 * straight through to EntryPoint. HideCanvas is the static call that ends the screen by disabling
 * the canvas and destroying the listed objects. Start records the real time since startup.
 */
using Lorsalio;
using Lorsalio.Encryption;
using SonicDash.Loaders;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SonicDash.Flow
{
    public class BootFlow : MonoSingleton<BootFlow>
    {
        public string LoadingText { get; set; }
        public float TimeWhenLoaded { get; private set; }

        [SerializeField]
        private Canvas m_canvas = null;
        [SerializeField]
        private GameObject[] m_objectsToDestroy = null;
        [SerializeField]
        private GameObject m_progressAnimatedObject = null;

        /// <summary>
        /// Computed on each read; nothing is stored here.
        /// </summary>
        public float LoadingProgress { get { return EntryPoint.LoadingProgress; } }

        /// <summary>
        /// Returns quietly when no BootFlow instance exists, so callers need not check first.
        /// </summary>
        public static void HideCanvas()
        {
            if (MonoSingleton<BootFlow>.Instance == null)
            {
                return;
            }

            MonoSingleton<BootFlow>.Instance.m_canvas.enabled = false;

            for (int i = 0; i < MonoSingleton<BootFlow>.Instance.m_objectsToDestroy.Length; i++)
            {
                // Deactivating first hides the object at once, because Destroy only takes effect
                // at the end of the frame.
                MonoSingleton<BootFlow>.Instance.m_objectsToDestroy[i].SetActive(false);
                GameObject.Destroy(MonoSingleton<BootFlow>.Instance.m_objectsToDestroy[i]);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            StartCoroutine(ShowProgress());
        }

        private void Start()
        {
            TimeWhenLoaded = Time.realtimeSinceStartup;
        }

        IEnumerator ShowProgress()
        {
            LoadingText = "[Placeholder] Loading!";
            
            Animation anim = null;
            ParticleSystem particle = null;
            // Each piece is optional: a missing object, Animation or child ParticleSystem is
            // simply skipped.
            if (m_progressAnimatedObject != null)
            {
                anim = m_progressAnimatedObject.GetComponent<Animation>();
                if (anim != null)
                {
                    anim.Play();
                }
                particle = m_progressAnimatedObject.GetComponentInChildren<ParticleSystem>();
                if (particle != null)
                {
                    particle.Play();
                }
            }

            // Checked once per frame at end of frame; the coroutine finishes one frame after
            // loading completes.
            while (!EntryPoint.LoadingComplete)
            {
                yield return new WaitForEndOfFrame();
            }

            yield return null;
        }
    }
}
