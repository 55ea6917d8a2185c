/*
 * Drives the lock panel's two layouts. Setup picks the landscape or portrait canvas from the
 * screen orientation, hides it at alpha 0 and maps digit labels to slots by their digitPlace. The
 * owner then calls Fade or FadeInstantly to show or hide the panel, SetAgeNumbers to mirror
 * entered digits, and ShakeToShowError or ForceShakeToStop for the error motion. Button handlers
 * forward presses as events, which the owner subscribes to.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DRATEREX.Base;
using DRATEREX.Base.Tween;


namespace DPParentsLock.UI {
    public class DPParentsLockUIManager : MonoBehaviour {
        public event OnButtonPressed OnBackButtonPressedEvent;
        public event OnButtonPressed OnCloseButtonPressedEvent;
        public event OnKeypadButtonPressed OnKeypadButtonPressedEvent;

        [SerializeField]
        private GameObject landscapeCanvas;
        [SerializeField]
        private GameObject portraitCanvas;

        [SerializeField]
        private RectTransform landscapeObjectToShakeAfterError;

        [SerializeField]
        private RectTransform portraitObjectToShakeAfterError;

        /// <summary>
        /// Indexed by digitPlace and filled by Setup, so SetAgeNumbers and ResetAgeNumbers need
        /// Setup to have run first.
        /// </summary>
        private Text[] ageNumbersText;

        /// <summary>
        /// CanvasGroup of the layout chosen in Setup; every fade acts on it alone.
        /// </summary>
        private CanvasGroup currentCanvasGroup;

        public delegate void OnButtonPressed();
        public delegate void OnKeypadButtonPressed(int number);


        /// <summary>
        /// The callback runs once alpha reaches the target. Stopping this component's coroutines,
        /// as ForceShakeToStop does, cancels it.
        /// </summary>
        public void Fade(float targetAlpha, UnityAction onFadeFinished = null) {
            StartCoroutine(FadeMotion(targetAlpha, onFadeFinished));
        }

        public void FadeInstantly(float targetAlpha) {
            currentCanvasGroup.alpha = targetAlpha;
        }

		/// <summary>
		/// Steps alpha by 0.07 toward the target on each wait, so going from 0 to 1 takes 15 steps.
		/// MoveTowards lands exactly on the target, which lets the exact inequality end the loop.
		/// </summary>
		private IEnumerator FadeMotion (float targetAlpha, UnityAction onFadeFinished) {
            while (currentCanvasGroup.alpha != targetAlpha) {
                currentCanvasGroup.alpha = Mathf.MoveTowards(currentCanvasGroup.alpha, targetAlpha, 0.07f);
                yield return new WaitForSeconds(0.01f);
            }
            if (onFadeFinished != null) {
                onFadeFinished();
            }
        }

        /// <summary>
        /// If neither canvas is active in the hierarchy, no shake runs and onMotionFinished is
        /// never called.
        /// </summary>
        public void ShakeToShowError(UnityAction onMotionFinished) {
            if (landscapeCanvas.activeInHierarchy) {
                StartCoroutine(ParentLockShake(landscapeObjectToShakeAfterError, onMotionFinished));    
            } else if (portraitCanvas.activeInHierarchy) {
                StartCoroutine(ParentLockShake(portraitObjectToShakeAfterError, onMotionFinished));
            }
        }

        /// <summary>
        /// All offsets come from the position captured at the start. The motion is a 3-unit nudge
        /// left, then eight alternating moves to 14 units right and left, each 0.1 s long with a
        /// 0.13 s wait, then a return to the start that carries onMotionFinished: about 1.27 s in
        /// all.
        /// </summary>
        public IEnumerator ParentLockShake (RectTransform rectTransform, UnityAction onMotionFinished) {
            Vector3 startPosition = rectTransform.position;
            Vector3 toMoveLeft = new Vector3(rectTransform.position.x - 14, rectTransform.position.y, rectTransform.position.z);
            Vector3 toMoveRight = new Vector3(rectTransform.position.x + 14, rectTransform.position.y, rectTransform.position.z);
            float duration = 0.1f;

            rectTransform.DPMove(new Vector3(rectTransform.position.x - 3, rectTransform.position.y, rectTransform.position.z), duration, DPTweenEaseType.QuadIn, null);
            yield return new WaitForSeconds(duration + 0.03f);
            rectTransform.DPMove(toMoveRight, duration, DPTweenEaseType.LinearEaseIn, null);
            yield return new WaitForSeconds(duration + 0.03f);
            rectTransform.DPMove(toMoveLeft, duration, DPTweenEaseType.LinearEaseIn, null);
            yield return new WaitForSeconds(duration + 0.03f);
            rectTransform.DPMove(toMoveRight, duration, DPTweenEaseType.LinearEaseIn, null);
            yield return new WaitForSeconds(duration + 0.03f);
            rectTransform.DPMove(toMoveLeft, duration, DPTweenEaseType.LinearEaseIn, null);
            yield return new WaitForSeconds(duration + 0.03f);
            rectTransform.DPMove(toMoveRight, duration, DPTweenEaseType.LinearEaseIn, null);
            yield return new WaitForSeconds(duration + 0.03f);
            rectTransform.DPMove(toMoveLeft, duration, DPTweenEaseType.LinearEaseIn, null);
            yield return new WaitForSeconds(duration + 0.03f);
            rectTransform.DPMove(toMoveRight, duration, DPTweenEaseType.LinearEaseIn, null);
            yield return new WaitForSeconds(duration + 0.03f);
            rectTransform.DPMove(toMoveLeft, duration, DPTweenEaseType.LinearEaseIn, null);
            yield return new WaitForSeconds(duration + 0.03f);
            rectTransform.DPMove(startPosition, duration, DPTweenEaseType.LinearEaseOut, onMotionFinished);
        }

        /// <summary>
        /// StopAllCoroutines halts any shake or fade coroutine on this component;
        /// DPTweenTransform.StopAll is then applied to the active layout's shaking rect.
        /// </summary>
        public void ForceShakeToStop() {
            StopAllCoroutines();
            if (landscapeCanvas.activeInHierarchy) {
                DPTweenTransform.StopAll(landscapeObjectToShakeAfterError);
            } else if (portraitCanvas.activeInHierarchy) {
                DPTweenTransform.StopAll(portraitObjectToShakeAfterError);
            }
        }

        /// <summary>
        /// Presses are dropped when nothing subscribes and while more than one finger touches the
        /// screen.
        /// </summary>
        public void OnKeypadButtonPressedUI (int number)
        {
            if (OnKeypadButtonPressedEvent != null) {
				if (Input.touchCount > 1) { //Fix touching more keys in the same time
					return;
				}
                OnKeypadButtonPressedEvent(number);
            }
        }

        public void OnCloseButtonPressedUI()
        {
            if (OnCloseButtonPressedEvent != null) {
                OnCloseButtonPressedEvent();
            }
        }

        public void OnBackButtonPressedUI()
        {
            if (OnBackButtonPressedEvent != null) {
                OnBackButtonPressedEvent();
            }
        }

        /// <summary>
        /// Hides every slot, then shows the first numbers.Length slots. numbers must not be longer
        /// than the slot count; the manager keeps this by storing at most four digits.
        /// </summary>
        public void SetAgeNumbers(int[] numbers)
        {
            ResetAgeNumbers();
            for (int i = 0; i < numbers.Length; i++)
            {
                ageNumbersText[i].enabled = true;
                ageNumbersText[i].text = numbers[i].ToString();
            }
        }

        private void ResetAgeNumbers()
        {
            for (int i = 0; i < ageNumbersText.Length; i++) {
                ageNumbersText[i].enabled = false;
            }
        }

        /// <summary>
        /// Landscape, LandscapeLeft and LandscapeRight use the landscape canvas; every other
        /// orientation, including auto-rotation, uses portrait.
        /// </summary>
        public void Setup() {
            if (Screen.orientation == ScreenOrientation.LandscapeLeft ||
                Screen.orientation == ScreenOrientation.Landscape ||
                Screen.orientation == ScreenOrientation.LandscapeRight)
            {
                landscapeCanvas.SetActive(true);
                portraitCanvas.SetActive(false);
                currentCanvasGroup = landscapeCanvas.GetComponent<CanvasGroup>();
            }
            else
            {
                landscapeCanvas.SetActive(false);
                portraitCanvas.SetActive(true);
                currentCanvasGroup = portraitCanvas.GetComponent<CanvasGroup>();
            }

            currentCanvasGroup.alpha = 0f;

            // GetComponentsInChildren skips inactive objects by default, so only the active
            // layout's digits are found. Their digitPlace values must be distinct and run from 0
            // to count minus 1; otherwise the assignment throws or leaves a null slot.
            DPParentsLockUIEnteredDigit[] digits = this.GetComponentsInChildren<DPParentsLockUIEnteredDigit>();
            ageNumbersText = new Text[digits.Length];
            for (int i = 0; i < digits.Length; i++) {
                ageNumbersText[digits[i].digitPlace] = digits[i].GetComponent<Text>();
            }

            ResetAgeNumbers();
        }
    }
}
