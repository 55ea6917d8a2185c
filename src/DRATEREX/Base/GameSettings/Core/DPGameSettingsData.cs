/*
 * A serializable record of the on/off settings, all on by default, whose public fields are what
 * JsonUtility writes to and reads from storage.
 */
using UnityEngine;

namespace DRATEREX.Base.GameSettings.Core
{
    [System.Serializable]
    public class DPGameSettingsData
    {
		public bool sfxEnabled;
		public bool musicEnabled;
		public bool adsEnabled;

        public bool customEnabled;

		public bool restorePurchaseEnabled;
		public bool resetProgressEnabled;

        public DPGameSettingsData()
        {
            sfxEnabled = true;
            musicEnabled = true;
            adsEnabled = true;
            customEnabled = true;

			restorePurchaseEnabled = true;
			resetProgressEnabled = true;
        }

        /// <summary>
        /// Copies every field one by one, so a new setting field must be added here as well as in
        /// the default constructor.
        /// </summary>
        public DPGameSettingsData(DPGameSettingsData dataToCopyFrom)
        {
            sfxEnabled = dataToCopyFrom.sfxEnabled;
            musicEnabled = dataToCopyFrom.musicEnabled;
            adsEnabled = dataToCopyFrom.adsEnabled;
            customEnabled = dataToCopyFrom.customEnabled;


			restorePurchaseEnabled = dataToCopyFrom.restorePurchaseEnabled;
			resetProgressEnabled = dataToCopyFrom.resetProgressEnabled;
        }
    }
}
