/*
 * Runs the startup scene as a single instance. When the build platform specification signals its
 * post steps, the player runs its intro. When the intro completes, the next scene in the build
 * order loads additively. A state field moves from Busy to Idle once that load finishes. Release
 * waits for Idle, fades out the background and raises the release events. When the fade ends, the
 * scene named after this class is unloaded, while the event system is kept across scene loads.
 */
using System;
using DRATEREX.Starter2.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace DRATEREX.Starter2
{
    public class DPStarter : MonoBehaviour
    {
        public event Action OnReleaseStart;
        public event Action OnReleaseComplete;

        public static DPStarter Instance => instance;
        public static bool IsPresent => instance != null;
        public bool IsReleasePending => isReleasePending;

        private static DPStarter instance;
        [SerializeField]
        private EventSystem eventSystem;
        [SerializeField]
        private AudioListener audioListener;
        [SerializeField]
        private DPStarterPlayer player;
        [SerializeField]
        private DPStarterFader backgroundFader;
        [SerializeField]
        private DPStarterBuildPlatformSpecification buildPlatformSpecification;

        private DPStarterState state;

        private bool isReleasePending;

        private void Awake()
        {
            // A second instance quits the whole application instead of running, and the first
            // instance is left as it is.
            if (instance != null)
            {
                DPStarterLogHelper.LogError("More than one DPStarter instance detected. Quitting.");
                Application.Quit();
            }
            else
            {
                DPStarterLogHelper.Log("Initializing.");

                instance = this;
                DontDestroyOnLoad(eventSystem.gameObject);

                state = DPStarterState.Busy;

                player.Initialize();
                player.OnComplete += HandleOnPlayerComplete;
            }
        }

        private void Start()
        {
            DPStarterLogHelper.Log("Starting build platform specification.");

            // The handler is subscribed before Initialize, so an event raised from within
            // Initialize itself still reaches it.
            buildPlatformSpecification.OnProcessBuildPlatformPostSteps += BuildPlatformSpecification_OnProcessBuildPlatformPostSteps;
            buildPlatformSpecification.Initialize();
        }

        private void OnDestroy()
        {
            instance = null;
        }

        private void BuildPlatformSpecification_OnProcessBuildPlatformPostSteps()
        {
            DPStarterLogHelper.Log("Playing.");
            player.Play();
        }

        private void HandleOnPlayerComplete()
        {
            // The listener is turned off before the next scene is loaded additively alongside this
            // one.
            audioListener.enabled = false;
            StartCoroutine(LoadNextSceneRoutine());
        }

        private System.Collections.IEnumerator LoadNextSceneRoutine()
        {
            DPStarterLogHelper.Log("Loading the next scene.");

            var loading = SceneManager.LoadSceneAsync(GetNextSceneIndex(), LoadSceneMode.Additive);

            while (!loading.isDone)
            {
                yield return loading;
            }

            state = DPStarterState.Idle;

            DPStarterLogHelper.Log("Loading completed. Waiting to be released.");
        }

        private int GetNextSceneIndex()
        {
            // The next scene must directly follow this one in the build order; for example, if
            // this scene has index 0, index 1 is loaded.
            return SceneManager.GetSceneByName(nameof(DPStarter)).buildIndex + 1;
        }

        public void Release()
        {
            if (isReleasePending)
            {
                DPStarterLogHelper.Log("Release is already pending.");
                return;
            }

            DPStarterLogHelper.Log("Trying to release.");
            isReleasePending = true;
            StartCoroutine(ReleaseRoutine());
        }

        private System.Collections.IEnumerator ReleaseRoutine()
        {
            // Release may be called while loading is still running, so the routine polls each
            // frame until loading sets the state to Idle.
            while (state != DPStarterState.Idle)
            {
                yield return null;
            }

            DPStarterLogHelper.Log("Releasing.");
            state = DPStarterState.Releasing;

            // The release-start event fires just after the fade begins, while completion is
            // reported only from the fade callback 1.6 seconds later.
            backgroundFader.FadeOut(1.6f, HandleOnBackgroundFadeOutComplete);

            OnReleaseStart?.Invoke();
        }

        private void HandleOnBackgroundFadeOutComplete()
        {
            DPStarterLogHelper.Log("Release complete.");

            OnReleaseComplete?.Invoke();

            SceneManager.UnloadSceneAsync(nameof(DPStarter));
        }

        private enum DPStarterState
        {
            Idle,
            Busy,
            Releasing,
        }
    }
}
