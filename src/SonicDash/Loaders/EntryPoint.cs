/*
 * The game's boot loader: the one object of the first scene. It builds the loading screen and the
 * game's managers and scene objects, loads what the game needs, reports its progress to BootFlow,
 * and when loading is done raises "InitialGameLoadComplete" and opens the first page.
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
            CreatePlatformAndNetwork();
            CreatePlayerState();
            CreateRunFlow();
            CreateTrack();
            CreateGameplay();
            CreateEventsAndTutorials();
            CreatePages();
            CreatePageContent();
            LoadingProgress = 0.25f;
            yield return null;

            yield return StartCoroutine(LoadGame());
            LoadingProgress = 1.0f;
            LoadingComplete = true;
            Debug.Log("EntryPoint: loading complete");
            HLEventDispatch.GenerateEvent("InitialGameLoadComplete");
            yield return null;
            OpenFirstPage();
        }

        // Native plug-ins, the server session and platform services.
        private void CreatePlatformAndNetwork()
        {
        }

        // The saved player, its managers, currencies, inventory and settings.
        private void CreatePlayerState()
        {
        }

        // The run flow, lighting, cutscenes, input and UI helpers.
        private void CreateRunFlow()
        {
        }

        // The track and its resources, splines, rings and the boss.
        private void CreateTrack()
        {
        }

        // The team, gameplay managers, cameras and audio.
        private void CreateGameplay()
        {
        }

        // Timed events and the tutorials.
        private void CreateEventsAndTutorials()
        {
        }

        // The page system, page cameras and dialogs.
        private void CreatePages()
        {
        }

        // The managers behind the menu and in-run screens.
        private void CreatePageContent()
        {
        }

        // Loads the saved player, the language strings and the resources, in that order.
        private IEnumerator LoadGame()
        {
            yield return null;
        }

        private void OpenFirstPage()
        {
        }
    }
}
