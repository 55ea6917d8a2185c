/*
 * Runs a parental gate as a lazily created singleton. A static Show call builds the manager and
 * its UI from a Resources prefab, subscribes to the UI's keypad, back and close events, stores the
 * caller's outcome callback and shows the panel. Key presses collect up to four digits, read as a
 * birth year. A year giving an age from 14 to 100 reports success and closes after one second; any
 * other year shakes the panel and then closes with failure. Escape, the close button and the
 * static force methods end the session early, and each close path shown ends in
 * DestroyParentsLock, after the fade when one is used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DRATEREX.Base;
using DRATEREX.Base.Tween;
using DPParentsLock.UI;

namespace DPParentsLock {
    public class DPParentsLockManager : MonoBehaviour {
        /// <summary>
        /// The single live manager; set by Show and reset to null by DestroyParentsLock, so the
        /// next Show builds a fresh one.
        /// </summary>
        public static DPParentsLockManager Instance;
        /// <summary>
        /// Fired at most once, with the result, by OnSuccesfull or OnFailed, which then clear it.
        /// When both events have handlers, only this plain one is fired.
        /// </summary>
        public UnityAction<bool> OnAgeVerificationEvent;
        /// <summary>
        /// Used only when OnAgeVerificationEvent has no handler; success passes customArguments and
        /// failure passes null.
        /// </summary>
        public UnityAction<bool, Dictionary<string, object>> OnAgeVerificationWithCustomArgumentsEvent;
        private Dictionary<string, object> customArguments;

        private DPParentsLockUIManager uiManager;

        /// <summary>
        /// Entered digits in entry order, at most four, mirrored to the UI after each change.
        /// </summary>
        private List<int> ageNumbers = new List<int>();
        /// <summary>
        /// Lowest accepted age; the upper bound of 100 is written inline in AgeVerificationCheck.
        /// </summary>
        private const int minimalAge = 14;

        /// <summary>
        /// Chooses in CloseParentsLock and ForceToClose between destroying at once and hiding
        /// first; the hide paths also end in DestroyParentsLock.
        /// </summary>
        private bool destroyAfterAgeVerification;

        private bool isActiveAndVisible;
        private bool isShaking;
        private bool isCompleted;
        /// <summary>
        /// Kept from Show so CloseParentsLock fades out the same way the panel was shown.
        /// </summary>
        private bool fadeRequested;

        /// <summary>
        /// Cleared on success so the close button cannot report failure during the one-second wait
        /// before closing; CloseParentsLock restores it.
        /// </summary>
        private bool isAllowToUseCloseButton = true;

        /// <summary>
        /// Creates the manager and UI only when Instance is null, so a repeated Show on a live
        /// manager reuses them and adds one more handler to OnAgeVerificationEvent. The flags are
        /// reset on every call before the panel is shown, either instantly or with a fade.
        /// </summary>
        public static void Show(UnityAction<bool> outcomeCallback, bool fade = false, bool destroyAfterAgeVerification = false) {
            if (Instance == null) {
                GameObject Manager = new GameObject("DPParentsLock");
                Instance = Manager.AddComponent<DPParentsLockManager>();

                // The prefab must hold a DPParentsLockUIManager among its children. Setup must run
                // before any other UI call, because it picks the canvas and the digit slots.
                GameObject ui = Resources.Load ("DPParentsLock") as GameObject;
                GameObject instantiatedUI;
                instantiatedUI = UnityEngine.Object.Instantiate<GameObject>
                    (ui, Vector3.zero, default(Quaternion), Instance.transform);
                Instance.uiManager = instantiatedUI.GetComponentInChildren<DPParentsLockUIManager>();
                Instance.uiManager.Setup();
                Instance.uiManager.OnBackButtonPressedEvent += Instance.OnBackButtonPressed;
                Instance.uiManager.OnCloseButtonPressedEvent += Instance.OnCloseButtonPressed;
                Instance.uiManager.OnKeypadButtonPressedEvent += Instance.OnKeypadButtonPressed;
                
            }
            Instance.isShaking = false;
            Instance.isCompleted = false;
            Instance.OnAgeVerificationEvent += outcomeCallback;
            Instance.destroyAfterAgeVerification = destroyAfterAgeVerification;
            Instance.fadeRequested = fade;
            if (!fade) {
                Instance.ShowParentsLock();
            } else {
                Instance.ShowParentsLockWithFade();
            }
        }

        /// <summary>
        /// Same flow as the other Show, but it registers a handler that also receives
        /// customArguments on success. customArguments is stored as given, null included.
        /// </summary>
        public static void Show(UnityAction<bool, Dictionary<string, object>> outcomeCallback, bool fade = false, bool destroyAfterAgeVerification = false, Dictionary<string, object> customArguments = null) {
            if (Instance == null) {
                GameObject Manager = new GameObject("DPParentsLock");
                Instance = Manager.AddComponent<DPParentsLockManager>();

                GameObject ui = Resources.Load ("DPParentsLock") as GameObject;
                GameObject instantiatedUI;
                instantiatedUI = UnityEngine.Object.Instantiate<GameObject>
                    (ui, Vector3.zero, default(Quaternion), Instance.transform);
                Instance.uiManager = instantiatedUI.GetComponentInChildren<DPParentsLockUIManager>();
                Instance.uiManager.Setup();
                Instance.uiManager.OnBackButtonPressedEvent += Instance.OnBackButtonPressed;
                Instance.uiManager.OnCloseButtonPressedEvent += Instance.OnCloseButtonPressed;
                Instance.uiManager.OnKeypadButtonPressedEvent += Instance.OnKeypadButtonPressed;

            }
            Instance.isShaking = false;
            Instance.isCompleted = false;
            Instance.customArguments = new Dictionary<string, object>();
            Instance.customArguments = customArguments;
            Instance.OnAgeVerificationWithCustomArgumentsEvent += outcomeCallback;
            Instance.destroyAfterAgeVerification = destroyAfterAgeVerification;
            Instance.fadeRequested = fade;
            if (!fade) {
                Instance.ShowParentsLock();
            } else {
                Instance.ShowParentsLockWithFade();
            }
        }

        /// <summary>
        /// Ends the session without firing any outcome callback, and only when a manager exists and
        /// is enabled.
        /// </summary>
        public static void ForceClose() {
            if (Instance != null && Instance.isActiveAndEnabled) {
                Instance.ForceToClose();
            }
        }

        /// <summary>
        /// Runs the normal close path (analytics, shake stop, fade-out when one was requested)
        /// without firing any outcome callback; expects Instance to be set.
        /// </summary>
        public static void ForceParentLockToClose() {
            Instance.CloseParentsLock();
        }

        private void ForceToClose() {
            // CancelInvoke drops a pending delayed CloseParentsLock after success, and
            // StopAllCoroutines drops the post-shake failure delay, so neither runs after this.
            CancelInvoke();
            StopAllCoroutines();
            ageNumbers.Clear();
            uiManager.SetAgeNumbers(new int[] {});
            isActiveAndVisible = false;
            if (destroyAfterAgeVerification) {
                DestroyParentsLock();
            } else {
                HideParentsLock();
            }
            Debug.Log("Force!");
        }

        /// <summary>
        /// Escape removes the last digit while input is open, or fails and closes when no digits
        /// are entered. While digits are present during a shake or after success, it does nothing.
        /// </summary>
        private void Update() {
            if (isActiveAndEnabled && Input.GetKeyDown(KeyCode.Escape)) {
                if (ageNumbers.Count > 0 && !isShaking && !isCompleted) {
                    OnBackButtonPressed();
                } else if (ageNumbers.Count == 0) {
                    CloseWithFailure();
                }
            }
        }

        public static bool IsActiveAndVisible { get { return Instance != null && Instance.isActiveAndVisible; } } 

        /// <summary>
        /// A fifth digit is not stored, but the check still runs; it acts only at exactly four
        /// digits.
        /// </summary>
        private void OnKeypadButtonPressed(int number) {
            if (!isShaking && !isCompleted) {
                if (ageNumbers.Count < 4) {
                    ageNumbers.Add(number);
                    uiManager.SetAgeNumbers(ageNumbers.ToArray());
                }

                AgeVerificationCheck();
            }
        }

        private void OnCloseButtonPressed() {
            if (isAllowToUseCloseButton)
            {
                CloseWithFailure();
            }
        }

        /// <summary>
        /// The failure callback fires before the panel starts closing.
        /// </summary>
        private void CloseWithFailure() {
            OnFailed();
            CloseParentsLock();
        }

        private void OnBackButtonPressed() {
            if (ageNumbers.Count > 0 && !isShaking && !isCompleted) {
                ageNumbers.RemoveAt(ageNumbers.Count - 1);
                uiManager.SetAgeNumbers(ageNumbers.ToArray());
            }
        }

        /// <summary>
        /// Example: digits 1,2,3,4 form 1*1000+2*100+3*10+4 = 1234, so age is the current year
        /// minus 1234, which is above 100 and fails. A year later than the current one gives a
        /// negative age and also fails. Only the year is compared, not the month or day.
        /// </summary>
        private void AgeVerificationCheck() {
            if (ageNumbers.Count == 4) {
                int age = DateTime.Today.Year - (ageNumbers[0] * 1000 + ageNumbers[1] * 100 + ageNumbers[2] * 10 + ageNumbers[3]);
                if (age >= minimalAge && age <= 100) {
                    isAllowToUseCloseButton = false;
                    isCompleted = true;
                    uiManager.SetAgeNumbers(ageNumbers.ToArray());
                    // Invoke finds the method by its name, so renaming CloseParentsLock breaks
                    // this delay. The success callback below fires before the close runs.
                    Invoke("CloseParentsLock", 1f);
                    OnSuccesfull();
                } else {
                    // Blocks keypad and back input until the shake and its 0.5 s delay lead to
                    // CloseWithFailure.
                    isShaking = true;
                    uiManager.ShakeToShowError(OnShakeFinished);
                }
            }
        }

        private void OnShakeFinished() {
            StartCoroutine(OnShakeFinishedDelay());
        }

        private IEnumerator OnShakeFinishedDelay () {
            yield return new WaitForSeconds(0.5f);
            CloseWithFailure();
        }

        private void ShowParentsLockWithFade() {
			DPAnalytics.LogEventFlurry("Lock_Show");
            uiManager.gameObject.SetActive(true);
            uiManager.Fade(1f, null);
            isActiveAndVisible = true;
        }

        private void ShowParentsLock() {
			DPAnalytics.LogEventFlurry("Lock_Show");
            uiManager.gameObject.SetActive(true);
            uiManager.FadeInstantly(1f);
            isActiveAndVisible = true;
        }

        /// <summary>
        /// Public so that Invoke and ForceParentLockToClose can reach it. Stops the post-shake
        /// delay and any shake, clears input, then destroys or hides according to
        /// destroyAfterAgeVerification.
        /// </summary>
        public void CloseParentsLock() {
			DPAnalytics.LogEventFlurry("Lock_Close");
            StopAllCoroutines();
            uiManager.ForceShakeToStop();
            ageNumbers.Clear();
            uiManager.SetAgeNumbers(new int[] {});
            isActiveAndVisible = false;
            isAllowToUseCloseButton = true;
            if (destroyAfterAgeVerification) {
                DestroyParentsLock();
            } else {
				if (!fadeRequested) {
					HideParentsLock();
				} else {
                	HideParentsLockWithFade();
				}
            }
        }

        /// <summary>
        /// Clearing both events keeps old handlers from reaching a later session, and nulling
        /// Instance makes the next Show build a new manager.
        /// </summary>
        private void DestroyParentsLock() {
            Instance.OnAgeVerificationEvent = null;
            Instance.OnAgeVerificationWithCustomArgumentsEvent = null;
            Instance = null;
            Destroy(gameObject);
        }

        /// <summary>
        /// Destruction waits until the fade coroutine reaches alpha 0 and calls back.
        /// </summary>
        private void HideParentsLockWithFade() {
            uiManager.Fade(0f, OnParentsLockFadeOutFinished);
        }

        private void HideParentsLock() {
            uiManager.FadeInstantly(0f);
            OnParentsLockFadeOutFinished();
        }

        /// <summary>
        /// Shared end of both hide paths: deactivates the UI, then destroys the manager.
        /// </summary>
        private void OnParentsLockFadeOutFinished() {
            uiManager.gameObject.SetActive(false);
            DestroyParentsLock();
        }

        private void OnFailed() {
			DPAnalytics.LogEventFlurry("Lock_Fail");
            if (OnAgeVerificationEvent != null) {
                OnAgeVerificationEvent(false);
                OnAgeVerificationEvent = null;
            } else if (OnAgeVerificationWithCustomArgumentsEvent != null) {
                OnAgeVerificationWithCustomArgumentsEvent(false, null);
                OnAgeVerificationWithCustomArgumentsEvent = null;
            }
        }

        private void OnSuccesfull() {
			DPAnalytics.LogEventFlurry("Lock_Success");
            if (OnAgeVerificationEvent != null) {
                OnAgeVerificationEvent(true);
                OnAgeVerificationEvent = null;
            } else if (OnAgeVerificationWithCustomArgumentsEvent != null) {
                OnAgeVerificationWithCustomArgumentsEvent(true, customArguments);
                OnAgeVerificationWithCustomArgumentsEvent = null;
            }
        }
    }
}
