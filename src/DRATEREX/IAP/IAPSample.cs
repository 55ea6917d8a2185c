/*
 * Draws an immediate-mode debug panel of five buttons in one row that drive the IAP facade. The
 * buttons install the sample listener and launch the base modules, show or hide the starter UI,
 * toggle logging, and hide the panel itself. Start lays out all button rectangles once, scaled to
 * a 1920x1080 reference, so OnGUI only reads them.
 */
using DRATEREX.Base;
using UnityEngine;

namespace DRATEREX.IAP
{
    public class IAPSample : MonoBehaviour
    {
        private Rect _initializeRect;
        private Rect _showStarterRect;
        private Rect _hideStarterRect;
        private Rect _toggleLogsRect;
        private Rect _toggleUIRect;

        private bool _logsEnabled;
        private bool _uiEnabled = true;
        /// <summary>
        /// Counts the rectangles handed out so far; each new button goes one slot further right.
        /// </summary>
        private int _rectID;
        
        private void OnGUI()
        {
            if (!_uiEnabled)
            {
                return;
            }

            if (GUI.Button(_initializeRect, "Initialize IAP"))
            {
                IAP.Listener = new IAPListenerSample();
                // The handler is subscribed before the launch call, so a launch event raised
                // during that call still reaches it.
                DPBase.Instance.OnUtilitiesAndModulesLaunched += HandleOnUtilitiesAndModulesLaunched;
                DPBase.Instance.LaunchUtilitiesAndModules();
            }
            
            if (GUI.Button(_showStarterRect, "Show Starter"))
            {
                IAP.ShowStarterUI();
            }
            
            if (GUI.Button(_hideStarterRect, "Hide Starter"))
            {
                IAP.HideStarterUI();
            }

            if (GUI.Button(_toggleLogsRect, "Toggle Logs"))
            {
                _logsEnabled = !_logsEnabled;
                IAP.ToggleLog(_logsEnabled);
            }
            
            if (GUI.Button(_toggleUIRect, "Toggle UI"))
            {
                // Only ever set to false; with the early return in OnGUI, nothing on this panel
                // can bring it back.
                _uiEnabled = false;
            }
        }
        
        private void Start()
        {
            SetupRects();
        }

        private void SetupRects()
        {
            _initializeRect = GetButtonRect();
            _showStarterRect = GetButtonRect();
            _hideStarterRect = GetButtonRect();
            _toggleLogsRect = GetButtonRect();
            _toggleUIRect = GetButtonRect();
        }

        private Rect GetButtonRect()
        {
            // Example at 1280x720: both ratios are about 0.667, so each button is 200 by about
            // 166.7, and the third one (ID 2) starts at x = 2 * (200 + 10) = 420.
            var widthRatio = Screen.width / 1920f;
            var heightRatio = Screen.height / 1080f;
            
            const float BUTTON_WIDTH = 300;
            const float BUTTON_HEIGHT = 250;
            
            var buttonWidth = BUTTON_WIDTH * widthRatio;
            var buttonHeight = BUTTON_HEIGHT * heightRatio;

            var xPos = _rectID * (buttonWidth + 10);
            var rect = new Rect(xPos, 0, buttonWidth, buttonHeight);
            _rectID++;

            return rect;
        }

        private void HandleOnUtilitiesAndModulesLaunched()
        {
            // Unsubscribes itself so each subscription fires once; pressing Initialize again adds
            // a fresh subscription.
            DPBase.Instance.OnUtilitiesAndModulesLaunched -= HandleOnUtilitiesAndModulesLaunched;
        }
    }
}
