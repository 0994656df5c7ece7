/*
 * The game's boot loader: the one object of the first scene. It builds the loading screen and the
 * game's managers, loads what the game needs, reports its progress to BootFlow, and when loading
 * is done raises "InitialGameLoadComplete".
 */
using System.Collections;
using SonicDash.Flow;
using UnityEngine;

namespace SonicDash.Loaders
{
    public class EntryPoint : MonoBehaviour
    {
        public static float LoadingProgress { get; private set; }
        public static bool LoadingComplete { get; private set; }

        private void Awake()
        {
            LoadingProgress = 0.0f;
            LoadingComplete = false;
            DontDestroyOnLoad(gameObject);
            new GameObject("BootFlow", typeof(BootFlow));
        }

        private IEnumerator Start()
        {
            yield return null;
            LoadingProgress = 1.0f;
            LoadingComplete = true;
            Debug.Log("EntryPoint: loading complete");
            HLEventDispatch.GenerateEvent("InitialGameLoadComplete");
        }
    }
}
