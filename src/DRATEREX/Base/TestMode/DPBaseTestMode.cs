/*
 * Owns the test-mode switch: its on-screen controls, its saved on or off value, and whether this
 * device may use it. Initialize loads the controls. A saved enabled value grants permission at
 * once; otherwise the controls stay disabled while a web request checks whether the response text
 * equals a fixed phrase. Pressing the control button flips and saves the value, and initialization
 * and every toggle raise OnTestModeToggled with the raw value. IsEnabled is true only when the
 * value is on and permission is granted.
 */
using System;
using System.Collections;
using UnityEngine;
using DRATEREX.Base.TestMode.Services;

namespace DRATEREX.Base.TestMode
{
    public class DPBaseTestMode : MonoBehaviour, IDPBaseInitializable
    {
        #region Permission access

        /// <summary>
        /// Pending is the default until the check ends, and IsAllowed is false while pending.
        /// </summary>
        private enum PermissionStatus
        {
            Pending,
            Allowed,
            Disallowed
        }

        private PermissionStatus permissionStatus;
        private const string TestModeUrl = "http://192.168.0.9:5006/test_mode.txt";
        /// <summary>
        /// The response body must equal this text exactly to grant permission.
        /// </summary>
        private const string TestModePhrase = "Sample Studio Test Mode";

        private bool IsAllowed { get { return permissionStatus == PermissionStatus.Allowed; } }

        #endregion

        #region Properties

        /// <summary>
        /// Needs both the saved toggle and permission, so a device still pending or disallowed
        /// reports false even with the toggle on.
        /// </summary>
        public bool IsEnabled { get { return isEnabled && IsAllowed; } }

        #endregion

        #region Public

        public event Action<bool> OnTestModeToggled;

        /// <summary>
        /// Gets the singleton instance of the <see cref="DPBaseTestMode"/>.
        /// </summary>
        public static DPBaseTestMode Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject newGameObject = new GameObject(baseName);
                    instance = newGameObject.AddComponent<DPBaseTestMode>();
                    DontDestroyOnLoad(newGameObject);
                }

                return instance;
            }
        }

        public void Initialize()
        {
            LogMessage("Initializing!");
            controls = LoadControls();
            controls.OnClickTestModeButton += HandleOnClickTestModeButton;

            // A saved enabled value skips the network check and counts as permission.
            isEnabled = DPBaseTestModePrefs.GetIsEnabled();
            if (isEnabled)
            {
                permissionStatus = PermissionStatus.Allowed;

                controls.EnableControls();
                controls.ShowTestMode(isEnabled);
            }
            else
            {
                controls.DisableControls();
                StartPermissionRequest();
            }

            // Raised on both branches with the raw value, so listeners get a first state at
            // startup.
            RaiseOnTestModeToggled();
        }

        #endregion

        #region Private

        private static readonly string baseName = typeof(DPBaseTestMode).Name;
        private static DPBaseTestMode instance = null;

        private bool isEnabled;
        private DPBaseTestModeControls controls;

        /// <summary>
        /// Loads the controls prefab named after the type from Resources and parents its
        /// RectTransform under this object without keeping world position, so its local layout
        /// values apply.
        /// </summary>
        private DPBaseTestModeControls LoadControls()
        {
            DPBaseTestModeControls prefab = Resources.Load<DPBaseTestModeControls>(typeof(DPBaseTestModeControls).Name);
            DPBaseTestModeControls clone = Instantiate(prefab);
            clone.name = typeof(DPBaseTestModeControls).Name;
            clone.GetComponent<RectTransform>().SetParent(transform, false);
            return clone;
        }

        private void HandleOnClickTestModeButton()
        {
            LogMessage("Toggled!");

            // The new value is saved before the controls and listeners are updated.
            isEnabled = !isEnabled;
            DPBaseTestModePrefs.SetIsEnabled(isEnabled);
            controls.ShowTestMode(isEnabled);

            RaiseOnTestModeToggled();
        }

        private void RaiseOnTestModeToggled()
        {
            if (OnTestModeToggled != null)
            {
                OnTestModeToggled(isEnabled);
            }
        }

        private void StartPermissionRequest()
        {
            LogMessage("Starting permission request.");
            StartCoroutine(PermissionRequestRoutine(HandleOnPermissionRequestComplete));
        }

        private void HandleOnPermissionRequestComplete(bool isTestModeAllowed)
        {
            LogMessage("Permission request completed.");


            // When disallowed, the controls stay disabled as set in Initialize, and no toggle
            // event is raised.
            permissionStatus = isTestModeAllowed ? PermissionStatus.Allowed : PermissionStatus.Disallowed;

            if (IsAllowed)
            {
                LogMessage("Enabling controls.");
                controls.EnableControls();
                controls.ShowTestMode(isEnabled);
            }
        }

        #endregion

        #region Testmode

        /// <summary>
        /// Waits one frame, then polls each frame while adding scaled frame time. Past six seconds
        /// it reports not allowed and disposes the request. A finished request grants permission
        /// only when it has no error and its text matches the phrase.
        /// </summary>
        IEnumerator PermissionRequestRoutine(Action<bool> OnRequestComplete)
        {
            bool isTestModeAllowed = false;

            WWW request = new WWW(TestModeUrl);
            yield return null;

            float requestDuration = 0.0f;
            float requestTimeout = 6.0f;

            while (!request.isDone)
            {
                requestDuration += Time.deltaTime;
                if (requestDuration > requestTimeout)
                {
                    LogMessage("Permission request timed out.");
                    OnRequestComplete(isTestModeAllowed);
                    request.Dispose();
                    yield break;
                }
                yield return null;
            }

            if (string.IsNullOrEmpty(request.error))
            {
                isTestModeAllowed = request.text == TestModePhrase;
            }
            else
            {
                LogMessage("Permission request failed.");
            }
                
            OnRequestComplete(isTestModeAllowed);
        }


        #endregion

        #region Logging

        private static void LogMessage(string message)
        {
            DPLogger.Log("<color=yellow>" + baseName + "</color>", message);
        }

        #endregion
    }
}
