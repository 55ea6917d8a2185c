using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Video;

namespace DRATEREX.Starter2.Core
{
    public class DPStarterPlayer : MonoBehaviour, IDPStarterInitializable
    {
        public event Action OnComplete;

        [SerializeField]
        private DPStarterLogo logo;
        [SerializeField]
        private VideoPlayer video;
        private bool canFallbackToLogo;

        [SerializeField]
        [Header("Forces player to use chosen media type (Editor Only).")]
        private TestMediaType testMediaType = TestMediaType.Video;
        private enum TestMediaType
        {
            StaticLogo = 1,
            Video = 2,
        }

        private float skipTargetTime = 8f;

        public void Initialize()
        {
            logo.Initialize();
            logo.OnLogoComplete += OnLogoComplete;

            video.SetTargetAudioSource(0, video.GetComponent<AudioSource>());
            video.prepareCompleted += OnVideoPrepareCompleted;
            video.loopPointReached += OnVideoComplete;
            video.errorReceived += OnVideoErrorReceived;
        }

        private void OnApplicationPause(bool isPaused)
        {
#if !UNITY_EDITOR

            if (isPaused && canFallbackToLogo)
            {
                canFallbackToLogo = false;

                if (!AssertLogoRequired())
                {
                    StartCoroutine(FallbackToLogoRoutine());
                }
            }
#endif
        }

        public void Play()
        {
            if (AssertLogoRequired())
            {
                DPStarterLogHelper.Log("Video will not be played. Displaying static logo.");
                DisableVideo();
                logo.Play();
            }
            else
            {
                video.Play();
                video.GetTargetAudioSource(0).Play();
            }
        }

        public void Skip()
        {
            if (video.isPlaying && video.time > 0 && video.time < skipTargetTime)
            {
                DPStarterLogHelper.Log("Skipping video.");
                video.Pause();
                video.time = skipTargetTime;
                video.Play();
                video.GetTargetAudioSource(0).time = skipTargetTime;
            }
        }

        private bool IsVideoPlayingInRightTime()
        {
            return video.isPlaying && video.time > 0 && video.time < skipTargetTime;
        }

        private void DisableVideo()
        {
            video.enabled = false;
        }

        private IEnumerator FallbackToLogoRoutine()
        {
            DPStarterLogHelper.Log("Falling back to static logo.");

            video.GetTargetAudioSource(0).Stop();
            video.Stop();

            yield return null;

            DisableVideo();
            logo.Play();
        }

        private void OnVideoErrorReceived(VideoPlayer source, string message)
        {
            DPStarterLogHelper.LogError($"VideoPlayer has reported an error: {message}");
            canFallbackToLogo = false;
            video.errorReceived -= OnVideoErrorReceived;
            StartCoroutine(FallbackToLogoRoutine());
        }

        private void OnVideoPrepareCompleted(VideoPlayer source)
        {
            canFallbackToLogo = true;
        }

        private void OnVideoComplete(VideoPlayer source)
        {
            canFallbackToLogo = false;
            StartCoroutine(VideoCompleteRoutine());
        }

        private IEnumerator VideoCompleteRoutine()
        {
            yield return null;

            DisableVideo();
            RaiseOnComplete();
        }

        private void OnLogoComplete()
        {
            RaiseOnComplete();
        }

        private void RaiseOnComplete()
        {
            OnComplete?.Invoke();
        }

        private bool AssertLogoRequired()
        {
            var doesRequire = false;

#if !UNITY_EDITOR
            var buildVersion = new AndroidJavaClass("android.os.Build$VERSION");
            var sdkVersion = buildVersion.GetStatic<int>("SDK_INT");
            doesRequire = sdkVersion < 19;
#else
            if (testMediaType == TestMediaType.StaticLogo)
            {
                doesRequire = true;
            }
            else if (testMediaType == TestMediaType.Video)
            {
                doesRequire = false;
            }
#endif

            return doesRequire;
        }
    }
}
