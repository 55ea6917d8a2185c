using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using DRATEREX.Base.Language;
using DRATEREX.Base.GameSettings;
using DRATEREX.Base.GameSettings.Core;
using UnityEngine.UI;
using UnityEngine.Events;
using DRATEREX.CrossPromotion.Data;

namespace DRATEREX.CrossPromotion.Settings.UI
{
    /// <summary>
    ///     This class is responsible for controlling the ui parts of the setting page
    ///     It handles all user interactions and calls necassary events to send the data back 
    ///     to the main setting page
    /// </summary>
    public class CPSettingsUIManager : CPModule
    {
        public UnityAction<DPGameSettingsModuleType, bool> OnSettingChanged;
        public UnityAction OnSettingsResetConfirmed;

        private static CPSettingsUIManager Instance;

        private GameObject settingsPanel;
        private GameObject confirmationPanel;

        [SerializeField] private GameObject settingsPanelLandscape = null;
        [SerializeField] private GameObject confirmationPanelLandscape = null;
        [SerializeField] private GameObject settingsPanelPortrait = null;
        [SerializeField] private GameObject confirmationPanelPortrait = null;

        [SerializeField] private ScrollRect settingsScrollRectLandscape;
        [SerializeField] private ScrollRect settingsScrollRectPortrait;

        [SerializeField] private float scrollRectBottomPadding;

        private List<CPSettingsUIModule> modulesList;

        private enum CPSettingsUIWindowState
        {
            Open,
            Close
        }
        private CPSettingsUIWindowState cpSettingsUIWindowState;

        private bool previousMultiTouchValue;

        private List<string> uiModulePanelList;
        public CPSettingsUIManager()
        {
            modulesList = new List<CPSettingsUIModule>();
            uiModulePanelList = new List<string>()
            {
                CPSettingsUIPanelsName.SFXUIPanel,
                CPSettingsUIPanelsName.MusicUIPanel,
                CPSettingsUIPanelsName.ShowCrossPromotionUIPanel
            };
        }

        public static bool Visible { get { return Instance.IsVisible(); } }

        

        //if the back button of the mobile device pressed then we have to go back in the UI
        void Update()
        {
            if (IsVisible() && Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackButtonPressed();
            }
        }

        #region public interface

        /// <summary>
        ///     Show the setting window and subscribes for its events
        /// </summary>
        public static void ShowWindow(UnityAction<DPGameSettingsModuleType, bool> listener, UnityAction resetListener)
        {
            if (Instance != null)
            {
                Instance.OnSettingChanged += listener;
                Instance.OnSettingsResetConfirmed += resetListener;

                Instance.ChangeModuleState(CPSettingsUIWindowState.Open);
            }
        }
        public static void HideWindow()
        {
            if (Instance != null)
            {
                Instance.ChangeModuleState(CPSettingsUIWindowState.Close);
            }
        }
        #endregion

        #region UI Setting class initializes
        #region Instanitate and initialize 
        /// <summary>
        ///     Initialize the class of the setting windows
        /// </summary>
        public override void Initialize()
        {

            InitializeModuleOrientation();
            RegisterCameraToCanvas();

            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(gameObject);
            }

            SetObjectBasedOnScreenRotation();

            modulesList = new List<CPSettingsUIModule>(GetComponentsInChildren<CPSettingsUIModule>());

            CheckForUIPanelModulesToEnable();

            //initialize the modules based on the game settings data
            if (CPDataManager.Data != null && CPDataManager.Data.settingsModules != null)
            {
                List<string> moduleNamesLower = new List<string>(CPDataManager.Data.settingsModules).ConvertAll(d => d.ToLower());
                if (DPGameSettings.UIModulePanelList.Contains(DPGameSettingsModuleType.CUSTOM.ToString().ToLower()))
                {
                    moduleNamesLower.Add(DPGameSettingsModuleType.CUSTOM.ToString().ToLower());
                }

                InitializeModules(moduleNamesLower, DPGameSettings.Instance.SavedSettings);
            }
            else
            {
                InitializeModules(uiModulePanelList, DPGameSettings.Instance.SavedSettings);
            }


            previousMultiTouchValue = Input.multiTouchEnabled;

            //by default the window has to be closed
            ChangeModuleState(CPSettingsUIWindowState.Close);
        }


        private void CheckForUIPanelModulesToEnable()
        {
            foreach (string module in DPGameSettings.UIModulePanelList)
            {
                if (!uiModulePanelList.Contains(module))
                {
                    uiModulePanelList.Add(module);
                }
            }
        }

        private void SetObjectBasedOnScreenRotation()
        {
            if (!CPModuleSettings.IsLandscapeModeOn)
            {
                settingsPanel = settingsPanelPortrait;
                confirmationPanel = confirmationPanelPortrait;
            }
            else
            {
                settingsPanel = settingsPanelLandscape;
                confirmationPanel = confirmationPanelLandscape;
            }
        }

        public bool IsVisible()
        {
            return cpSettingsUIWindowState == CPSettingsUIWindowState.Open;
        }

        /// <summary>
        ///     Internal listener for the UI modules
        ///     Sends the events from the UI modules to the outside world
        /// </summary>
        private void OnModuleStateChanged(DPGameSettingsModuleType type, bool newState)
        {
            if (OnSettingChanged != null)
            {
                OnSettingChanged(type, newState);
            }
        }

        /// <summary>
        ///     Internal listener for the confirmation window yes/no buttons
        ///     we can reset the data when the yes button has been pressed
        /// </summary>
        private void OnResetConfirmed()
        {
            if (OnSettingsResetConfirmed != null)
            {
                OnSettingsResetConfirmed();
            }
        }

        /// <summary>
        ///     Activate all (or some) of the UI modules
        ///     Each UI module will be initialized with their respective data context
        ///     They also listen for the state change and sends them back to this
        ///     class eventually
        /// </summary>
        private void InitializeModules(List<string> modulesToInit, DPGameSettingsData settingsData)
        {
            float scrollRectHeight = 0;

            for (int i = 0; i < modulesList.Count; i++)
            {
                if (modulesToInit.Contains(modulesList[i].ModuleType.ToString().ToLower()))
                {
                    modulesList[i].gameObject.SetActive(true);

                    scrollRectHeight += modulesList[i].GetComponent<RectTransform>().rect.height;

                    switch (modulesList[i].ModuleType)
                    {
                        case DPGameSettingsModuleType.MUSIC:
                            modulesList[i].Initialize(settingsData.musicEnabled);
                            break;
                        case DPGameSettingsModuleType.SFX:
                            modulesList[i].Initialize(settingsData.sfxEnabled);
                            break;
                        case DPGameSettingsModuleType.ADS:
                            modulesList[i].Initialize(settingsData.adsEnabled);
                            break;
                        case DPGameSettingsModuleType.CUSTOM:
                            modulesList[i].Initialize(settingsData.customEnabled);
                            break;
                    }

                    modulesList[i].OnSettingStateChanged += OnModuleStateChanged;
                }
                else
                {
                    modulesList[i].gameObject.SetActive(false);
                }
            }

            SetScrollRectHeight(scrollRectHeight);
        }

        private void SetScrollRectHeight(float newHeight)
        {
            settingsScrollRectLandscape.content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, newHeight + scrollRectBottomPadding);
            settingsScrollRectPortrait.content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, newHeight + scrollRectBottomPadding);
        }

        /// <summary>
        ///     Listen to the UI back button and calls the necessary events
        /// </summary>
        public void OnBackButtonPressed()
        {
            if (cpSettingsUIWindowState == CPSettingsUIWindowState.Open)
            {
                Input.multiTouchEnabled = true;
                ChangeModuleState(CPSettingsUIWindowState.Close);
                OnSettingChanged = null;
                OnSettingsResetConfirmed = null;
            }
        }

        /// <summary>
        ///     Listens to the reset game button and opens the confirmation window
        /// </summary>
        public void OnResetProgressButtonPressed()
        {
            ChangeConfirmationWindowState(true);
        }

        /// <summary>
        ///     Listens to the reset game cancel button and closes the confirmation window
        /// </summary>
        public void OnConfirmationWindowBackButtonPressed()
        {
            ChangeConfirmationWindowState(false);
        }

        /// <summary>
        ///     Listens to the yes/no button of the confirmation window and sees whether the user
        ///     really wants to reset the game or not
        /// </summary>
        /// <param name="decision"> the yes or no decision</param>
        public void OnConfirmationWindowButtonPressed(bool decision)
        {
            if (decision)
            {
                OnResetConfirmed();
            }

            ChangeConfirmationWindowState(false);
        }

        /// <summary>
        ///     Set the state of the confirmation window, closed / open
        /// </summary>
        /// <param name="state"></param>
        private void ChangeConfirmationWindowState(bool state)
        {
            confirmationPanel.SetActive(state);
        }

        /// <summary>
        ///     Set the state of the entire UI, open / closed
        /// </summary>
        /// <param name="state"></param>
        private void ChangeModuleState(CPSettingsUIWindowState stateToChange)
        {
            cpSettingsUIWindowState = stateToChange;
            switch (cpSettingsUIWindowState)
            {
                case CPSettingsUIWindowState.Close:
                    Input.multiTouchEnabled = previousMultiTouchValue;
                    settingsPanel.SetActive(false);
                    ChangeConfirmationWindowState(false);
                    break;
                case CPSettingsUIWindowState.Open:
                    previousMultiTouchValue = Input.multiTouchEnabled;
                    Input.multiTouchEnabled = false;
                    settingsPanel.SetActive(true);
                    break;
            }
        }

        #endregion
        #endregion
        public override void InitializeBackendDataToUI() { }

        private void OnDestroy()
        {
            Input.multiTouchEnabled = true;
            if (modulesList != null)
                modulesList.Clear();
        }
    }
}
