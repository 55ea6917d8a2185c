/*
 * A static front end to the settings object that adds change notifications. Each change goes
 * through DPGameSettings.Instance and then raises the typed event, the untyped event, or both; an
 * event with no listeners is skipped. Changes to a single setting are always saved at once. The
 * custom toggle should be set up before the settings object is first created, because its default
 * state is read only when nothing is stored yet.
 */
using UnityEngine;
using UnityEngine.Events;
using DRATEREX.Base.GameSettings.Core;

namespace DRATEREX.Base.GameSettings
{
	public class DPGameSettingsController : MonoBehaviour
	{
		public static UnityAction OnSettingsGameResetProgress;
		public static UnityAction<DPGameSettingsModuleType> OnSettingsDataChangedWithType;
		public static UnityAction OnSettingsDataChanged;
		
		static bool customToggleDefaultState;

        public static bool CustomToggleDefaultState
        {
            get {
                return customToggleDefaultState;
            }
        }

		public static bool GetModuleStatus(DPGameSettingsModuleType type)
		{
			return DPGameSettings.Instance.GetModuleState(type);
		}

		public static void MuteAll(bool permanent)
		{
			DPGameSettings.Instance.MuteAllSounds(permanent);
			RaiseOnSettingsDataChanged();
			// Muting raises the general event once, then the typed event for music and again for
			// sound effects, since both changed.
			RaiseOnSettingsDataChanged(DPGameSettingsModuleType.MUSIC);
			RaiseOnSettingsDataChanged(DPGameSettingsModuleType.SFX);
		}

		public static void DisableUIPanel(string uiPanelName)
		{
			DPGameSettings.Instance.RemoveCPSettingsUIPanel(uiPanelName);
		}

		public static void EnableUIPanel( string uiPanelName)
		{
			DPGameSettings.Instance.AddCPSettingsUIPanel(uiPanelName);
		}

        /// <summary>
        /// Raises only the typed event, not OnSettingsDataChanged.
        /// </summary>
        public static void ChangeModuleState (DPGameSettingsModuleType type, bool state)
		{
			DPGameSettings.Instance.ChangeModuleState(type, state,true);
			RaiseOnSettingsDataChanged(type);
		}

		public static void ResetToDefaultSettings()
		{
			DPGameSettings.Instance.ResetToDefault();
        }

        public static bool ShouldShowCrossPromotion()
        {
            return DPGameSettings.Instance.SavedSettings.adsEnabled;

        }

		public static void ResetGameProgress()
		{
			// Listeners run before the settings are saved.
			if(OnSettingsGameResetProgress != null)
			{
				OnSettingsGameResetProgress.Invoke();
			}

			DPGameSettings.Instance.ResetGameProgress ();
		}



        public static void SetupCustomToggle (string customToggleTitle, bool defaultState)
        {
            // Set before the first Instance access below, so a settings object created there
            // already loads with this default when nothing is stored.
            customToggleDefaultState = defaultState;
			DPGameSettings.Instance.AddCPSettingsUIPanel(CPSettingsUIPanels.CustomUIPanel);
			DPGameSettings.Instance.customToggleTitle = customToggleTitle;
            // Writes the current custom state back with saving on, so a default taken from
            // defaultState is stored and later loads read it from storage instead of from
            // customToggleDefaultState.
            DPGameSettings.Instance.ChangeModuleState(DPGameSettingsModuleType.CUSTOM, DPGameSettings.Instance.GetModuleState(DPGameSettingsModuleType.CUSTOM), true);
            RaiseOnSettingsDataChanged(DPGameSettingsModuleType.CUSTOM);
        }

		private static void RaiseOnSettingsDataChanged(DPGameSettingsModuleType type)
		{
			if(OnSettingsDataChangedWithType != null)
			{
				OnSettingsDataChangedWithType.Invoke(type);
			}
		}

		private static void RaiseOnSettingsDataChanged()
		{
			if(OnSettingsDataChanged != null)
			{
				OnSettingsDataChanged.Invoke();
			}
		}
	}
}
