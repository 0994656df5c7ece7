/*
 * Loads the boss for a boss run (an instance of the boss prefab), and unloads it after.
 */
using System.Collections;
using UnityEngine;

namespace SonicDash.Boss
{
    /// <summary>
    /// Only one loader exists, and it holds at most one boss at a time through CurrentBoss.
    /// </summary>
    public class BossLoader : MonoSingleton<BossLoader>
    {
        [SerializeField]
        private BossController m_bossPrefab = null;

        public BossController CurrentBoss { get; private set; }

        public bool IsBossLoaded()
        {
            return CurrentBoss != null;
        }

        /// <summary>
        /// On the first call this creates the boss from the prefab, activates it and waits one
        /// frame before Initialise. If a boss is already loaded, it initialises that boss straight
        /// away without waiting.
        /// </summary>
        public IEnumerator LoadBoss(bool startBehaviour)
        {
            if (CurrentBoss == null)
            {
                CurrentBoss = Instantiate(m_bossPrefab);
                CurrentBoss.gameObject.SetActive(true);
                yield return null;
            }
            CurrentBoss.Initialise(startBehaviour);
        }

        public void UnLoadBoss()
        {
            if (CurrentBoss != null)
            {
                // Destroy only takes effect at the end of the frame, but CurrentBoss is cleared at
                // once. IsBossLoaded therefore turns false immediately, and the next LoadBoss
                // builds a fresh instance.
                Destroy(CurrentBoss.gameObject);
                CurrentBoss = null;
            }
        }
    }
}
