/*
 * Fades an Image's alpha between fully transparent and fully opaque over a given time, then runs a
 * callback once that time has passed. Show and Hide switch the image itself on and off, so callers
 * show it before fading in.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DRATEREX.Starter2.Core
{
    public class DPStarterFader : MonoBehaviour
    {
        [SerializeField]
        private Image image;

        public void Show()
        {
            image.enabled = true;
        }

        public void Hide()
        {
            image.enabled = false;
        }

        public void FadeIn(float time, Action callback)
        {
            Fade(true, time, callback);
        }

        public void FadeOut(float time, Action callback)
        {
            Fade(false, time, callback);
        }

        private void Fade(bool isFadeIn, float time, Action callback)
        {
            // The alpha is set to the start value first, so every fade covers the whole range no
            // matter where an earlier fade left it.
            image.canvasRenderer.SetAlpha(!isFadeIn ? 1f : 0f);
            image.CrossFadeAlpha(!isFadeIn ? 0f : 1f, time, false);

            // The callback is timed by a separate wait of the same length, not by the cross-fade
            // itself.
            StartCoroutine(DelayActionRoutine(callback, time));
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
