/*
 * Keeps one lazily created settings object that loads the stored player settings when it is first
 * built and writes them back on request. Callers read and change the on/off states for music,
 * sound effects, cross-promotion and the custom option through a type switch. Changes made with
 * the permanent flag are saved straight away; others stay in memory until the next save. A static
 * list of panel names, shared by every instance, records which settings panels should be shown,
 * and no name is added twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DRATEREX.Base.GameSettings.Core
{
    public class DPGameSettings
    {
        /// <summary>
        /// Created on first use of Instance, and never created by IsPresent.
        /// </summary>
        private static DPGameSettings instance;
        /// <summary>
        /// The constructor replaces this initial value with the stored data, so the field always
        /// ends up holding what LoadLocalSavedSettings returned.
        /// </summary>
        private DPGameSettingsData savedSettings = new DPGameSettingsData();
        public string customToggleTitle = "Custom title not set";


        /// <summary>
        /// Lets callers check for the object without triggering its construction and the
        /// PlayerPrefs load that comes with it.
        /// </summary>
        public static bool IsPresent
        {
            get { return instance != null; }
        }

        public static DPGameSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DPGameSettings();
                }
                return instance;
            }
        }

        public DPGameSettingsData SavedSettings
        {
            get { return savedSettings; }
        }

        /// <summary>
        /// Static, so one panel list is shared by every DPGameSettings object and outlives them;
        /// the setter swaps in a whole new list.
        /// </summary>
        static List<string> uiModulePanelList = new List<string>();
        public static List<string> UIModulePanelList
        {
            get {
                return uiModulePanelList;
            } set {
                uiModulePanelList = value;
            }
        }

        public DPGameSettings()
        {
            savedSettings = DPGameSettingsDataManager.LoadLocalSavedSettings();
            ApplySoundSettings();
        }

        public void AddCPSettingsUIPanel(string uiPanelName)
        {
            // uiPanelName is dereferenced before the check, so it must not be null; a name already
            // in the list leaves the list unchanged.
            if (!UIModulePanelList.Contains(uiPanelName.ToString()))
            {
                UIModulePanelList.Add(uiPanelName);
            }
        }

        public void RemoveCPSettingsUIPanel(string uiPanelName)
        {
            if (UIModulePanelList.Contains(uiPanelName))
            {
                UIModulePanelList.Remove(uiPanelName);
            }
        }

        public void ResetGameProgress()
        {
            SaveSettings();
        }

        public void ResetToDefault()
        {
            savedSettings = DPGameSettingsDataManager.LoadLocalSavedSettings();
            ApplySoundSettings();
        }

        public bool GetModuleState(DPGameSettingsModuleType type)
        {
            DPGameSettingsData data = DPGameSettingsDataManager.LoadLocalSavedSettings();
            switch (type)
            {
                case DPGameSettingsModuleType.ADS: return savedSettings.adsEnabled;
                case DPGameSettingsModuleType.MUSIC: return savedSettings.musicEnabled;
                case DPGameSettingsModuleType.SFX: return savedSettings.sfxEnabled;
				case DPGameSettingsModuleType.CUSTOM: return savedSettings.customEnabled;
                default: DPLogger.LogError(typeof(DPGameSettings).Name, this + " - Type is not used as boolean: " + type.ToString()); return false;
            }
        }

        /// <summary>
        /// A type with no case here changes nothing, but permament still saves the current state.
        /// Without permament the change stays in memory and is stored only if a later save writes
        /// it.
        /// </summary>
        public void ChangeModuleState(DPGameSettingsModuleType type, bool state, bool permament)
        {

            switch (type)
            {
                case DPGameSettingsModuleType.MUSIC: savedSettings.musicEnabled = state; break;
                case DPGameSettingsModuleType.SFX: savedSettings.sfxEnabled = state; break;
                case DPGameSettingsModuleType.ADS: savedSettings.adsEnabled = state; break;
				case DPGameSettingsModuleType.CUSTOM: savedSettings.customEnabled = state; break;
            }
            ApplySoundSettings();
            if (permament)
            {
                SaveSettings();
            }
        }

        public void MuteAllSounds(bool permament)
        {
            // Only the sound settings change; ads and custom keep their values.
            SavedSettings.sfxEnabled = false;
            SavedSettings.musicEnabled = false;
            ApplySoundSettings();
            if (permament)
            {
                SaveSettings();
            }
        }

        /// <summary>
        /// The game's sounds and music follow the sound-effects and music settings.
        /// </summary>
        private void ApplySoundSettings()
        {
            ZenvoRix.SoundPlayer.ToggleSoundsMute(!savedSettings.sfxEnabled);
            ZenvoRix.SoundPlayer.ToggleMusicMute(!savedSettings.musicEnabled);
        }

        private void SaveSettings()
        {
            DPGameSettingsDataManager.SaveGameSettings(savedSettings);
        }
    }
}
