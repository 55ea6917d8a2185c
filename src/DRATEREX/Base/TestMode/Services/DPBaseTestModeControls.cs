/*
 * Drives a test-mode button: it shows or hides the button's game object, recolours and relabels it
 * for the current mode, and forwards clicks as an event. The class stores no mode itself, so the
 * button shows whatever ShowTestMode was last given.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace DRATEREX.Base.TestMode.Services
{
    public class DPBaseTestModeControls: MonoBehaviour
    {
        public event Action OnClickTestModeButton;

        public void DisableControls()
        {
            this.gameObject.SetActive(false);
        } 

        public void EnableControls()
        {
            this.gameObject.SetActive(true);
        }

        [SerializeField]
        private Color colorTestModeEnabled; 
        [SerializeField]
        private Color colorTestModeDisabled;

        private const string TextTestModeEnabled = "Test Mode Enabled";
        private const string TextTestModeDisabled = "Test Mode Disabled";

        [SerializeField]
        private Image buttonImage;

        [SerializeField]
        private Text buttonText;

        public void ShowTestMode(bool isEnabled)
        {
            // Both colours come from the inspector; an unassigned image or text reference throws
            // here.
            buttonImage.color = isEnabled == false ? colorTestModeDisabled : colorTestModeEnabled;

            buttonText.text = isEnabled == false ? TextTestModeDisabled : TextTestModeEnabled;
        }

        /// <summary>
        /// Does nothing when no listener is attached.
        /// </summary>
        public void RaiseOnClickTestModeButton()
        {
            if(OnClickTestModeButton != null) OnClickTestModeButton();
        }
    }
}
