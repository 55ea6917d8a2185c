/*
 * A lazily created singleton that persists across scenes stands in front of the cross-promotion
 * settings window. The static calls open or close the window through CPSettingsUIManager. When
 * opening, it passes two instance callbacks that log Flurry events and then forward toggle changes
 * and progress resets to DPGameSettingsController. Module status queries also go through the
 * instance to the controller, which answers only for ADS, MUSIC and SFX.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DRATEREX.Base;
using DRATEREX.Base.GameSettings;
using DRATEREX.Base.GameSettings.Core;
using DRATEREX.CrossPromotion.Settings.UI;

namespace DRATEREX.CrossPromotion
{
    public class CPSettingsManager : MonoBehaviour
    {
        private static CPSettingsManager instance;
        private string settingsKey;
        
        #region public methods
		
        /// <summary>
        /// Checks for an existing instance without creating one, unlike Instance and the other
        /// static calls.
        /// </summary>
        public static bool IsPresent { get { return instance != null; } }
        public static CPSettingsManager Instance { get { return GetInstance(); } }
        
        /// <summary>
        /// On first use this builds a new GameObject named after the class, adds this component to
        /// it, and marks it DontDestroyOnLoad so the same instance carries over when scenes load.
        /// </summary>
        private static CPSettingsManager GetInstance()
        {
            if(instance == null)
            {
                instance = new GameObject(typeof(CPSettingsManager).Name).AddComponent<CPSettingsManager>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
		
        public static bool GetModuleStatus(DPGameSettingsModuleType type)
        {
            return GetInstance().GetModuleState(type);
        }
        
        public static void ShowSettings()
        {
            DPAnalytics.LogEventFlurry(CPAnalyticsEvents.CPSettingsPageEnter);
            // The window calls these bound callbacks when a toggle is flipped or a reset is
            // confirmed.
            CPSettingsUIManager.ShowWindow(GetInstance().OnSettingModuleHasChanged, GetInstance().OnResetProgressConfirmed);
        }
        
        public static void HideSettings()
        {
            CPSettingsUIManager.HideWindow();
        }
        
        public static bool ShouldShowCrossPromotion()
        {
            return DPGameSettingsController.ShouldShowCrossPromotion();
        }
        
        #endregion
        
        private bool GetModuleState(DPGameSettingsModuleType type)
        {
            switch(type)
            {
                case DPGameSettingsModuleType.ADS:
                    return DPGameSettingsController.GetModuleStatus(DPGameSettingsModuleType.ADS);
                case DPGameSettingsModuleType.MUSIC:
                    return DPGameSettingsController.GetModuleStatus(DPGameSettingsModuleType.MUSIC);
                case DPGameSettingsModuleType.SFX:
					return DPGameSettingsController.GetModuleStatus(DPGameSettingsModuleType.SFX);
                // Any other module type returns false, and the error is logged only in debug
                // builds.
                default:
                    if(Debug.isDebugBuild) { Debug.LogError(this + " - Type is not used as boolean: " + type); }
                    return false;
            }
        }
        
        private void OnSettingModuleHasChanged(DPGameSettingsModuleType type, bool newState)
        {
            if(type == DPGameSettingsModuleType.ADS)
            {
                Dictionary<string, string> flurryData = new Dictionary<string, string>();
                // The value is read from saved adsEnabled rather than newState, before the change
                // is forwarded below; Convert turns true into "1" and false into "0".
                flurryData.Add("OnOffStatus", Convert.ToInt32(DPGameSettings.Instance.SavedSettings.adsEnabled).ToString());
                DPAnalytics.LogEventFlurry(CPAnalyticsEvents.CPSettingsPagePromoSwitch, flurryData);
            }
            DPGameSettingsController.ChangeModuleState(type, newState);
        }
        
        private void OnResetProgressConfirmed()
        {
            DPAnalytics.LogEventFlurry(CPAnalyticsEvents.CPSettingsPageResetData);
            DPGameSettingsController.ResetGameProgress();
        }
    }
}
