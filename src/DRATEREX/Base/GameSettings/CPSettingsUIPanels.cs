/*
 * Fixed string keys for the shared panel list, which records which settings panels are shown;
 * SetupCustomToggle adds CustomUIPanel.
 */
using UnityEngine;

namespace DRATEREX.Base.GameSettings
{
    public class CPSettingsUIPanels
    {
		public const string SFXUIPanel = "sfx";
		public const string MusicUIPanel = "music";
		public const string ShowCrossPromotionUIPanel = "ads";
		public const string ResetGamePromotionUIPanel = "resetgame";
        public const string CustomUIPanel = "custom";
    }
}
