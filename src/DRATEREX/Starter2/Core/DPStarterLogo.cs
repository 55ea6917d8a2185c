/*
 * Plays a static logo as a timed sequence: fade in for 1.6 seconds, stay for 2 seconds, fade out
 * for 1.6 seconds, then hide the image and raise the completion event. Each stage is chained
 * through the fader's callback or a delayed coroutine, so a full run takes about 5.2 seconds.
 */
using System;
using System.Collections;
using UnityEngine;

namespace DRATEREX.Starter2.Core
{
    public class DPStarterLogo : MonoBehaviour, IDPStarterInitializable
    {
        public event Action OnLogoComplete;

        [SerializeField]
        private DPStarterFader fader;

        private const float FadeDuration = 1.6f;
        private const float StayDuration = 2f;

        public void Initialize()
        {
            fader.Hide();
        }

        public void Play()
        {
            fader.Show();
            fader.FadeIn(FadeDuration, OnFadeInComplete);
        }

        private void OnFadeInComplete()
        {
            StartCoroutine(DelayActionRoutine(FadeOut, StayDuration));
        }

        private void FadeOut()
        {
            fader.FadeOut(FadeDuration, OnFadeOutComplete);
        }

        private void OnFadeOutComplete()
        {
            fader.Hide();
            OnLogoComplete?.Invoke();
        }

        private IEnumerator DelayActionRoutine(Action action, float seconds)
        {
            yield return new WaitForSeconds(seconds);

            if (action != null)
            {
                action();
            }
        }
    }
}
