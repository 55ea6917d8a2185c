/*
 * Reports the screen as never covered and takes orientation from UnityIAPUIHelper.IsLandscape.
 */
using DRATEREX.IAP.Overlay.UI;

namespace DRATEREX.IAP.Overlay.Unity
{
    public class ScreenInfo : IScreenInfo
    {
        public bool IsScreenCovered()
        {
            return false;
        }

        public bool IsLandscape()
        {
            return UnityIAPUIHelper.IsLandscape();
        }
    }
}
