/*
 * Holds static settings: a fixed orientation exposed read-only, and a landscape check recomputed
 * from the screen size on every read.
 */
using UnityEngine;

namespace DRATEREX.CrossPromotion
{
    public static class CPModuleSettings
    {
        #region GLOBAL_SETTINGS
        static ScreenOrientation orientationToForce = ScreenOrientation.LandscapeLeft;

        public static ScreenOrientation OrientationToForce { get { return orientationToForce; } }

        static bool isLandscapeModeOn = false;

        public static bool IsLandscapeModeOn
        {
            get
            {
                // Width must strictly exceed height, so a square 1080 by 1080 screen reports
                // false; the field is overwritten on each get.
                if (Screen.width > Screen.height)
                {
                    isLandscapeModeOn = true;
                }
                else
                {
                    isLandscapeModeOn = false;
                }
                return isLandscapeModeOn;
            }
        }
    }

    #endregion
}
