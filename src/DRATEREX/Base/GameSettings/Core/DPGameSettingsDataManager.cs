/*
 * Reads and writes all settings as one JSON string under a single PlayerPrefs key, and falls back
 * to defaults when nothing is stored yet.
 */
using UnityEngine;
using DRATEREX.Base.GameSettings.Core;

namespace DRATEREX.Base.GameSettings.Core
{
	public class DPGameSettingsDataManager
	{
		/// <summary>
		/// If this key is renamed, settings stored under the old key are no longer found and
		/// defaults load instead.
		/// </summary>
		const string settingsKey = "settings";

        public DPGameSettingsDataManager()
        {
            
        }

		public static DPGameSettingsData LoadLocalSavedSettings ()
		{

			if (PlayerPrefs.HasKey (settingsKey))
			{
				string jsonString = PlayerPrefs.GetString (settingsKey);
                return JsonUtility.FromJson<DPGameSettingsData> (jsonString);
			}
			else
			{
                DPGameSettingsData data = new DPGameSettingsData();
                // With no stored data, the custom option starts from the state last given to
                // SetupCustomToggle, or false if that has not run.
                data.customEnabled = DPGameSettingsController.CustomToggleDefaultState;
                return data;
			}
				
		}

		public static void SaveGameSettings(object savedSettings)
		{
			
			PlayerPrefs.SetString(settingsKey, JsonUtility.ToJson(savedSettings));
			// Writes to disk now rather than waiting for the application to quit.
			PlayerPrefs.Save();
		}
	}
}
