// Stand-in for the parents-page plug-in's connector type (CpsConnector.CpsConnectorImplement): the plug-in shows
// the parents' and promo pages in its own scenes and, through this type, asks the game for its id, its options
// (show promotion, sound, music, in-app purchase, custom toggle) and its analytics keys, saves changed options,
// and opens and closes its pages. The game implements it; the plug-in, not rebuilt here, calls it.
namespace CpsConnector
{
    public interface CpsConnectorImplement
    {
        int GetGameId();
        bool GetShowPromotion();
        void SetShowPromotion(bool on);
        bool HasSoundSettings();
        bool GetSoundEnabled();
        void SetSoundEnabled(bool on);
        bool GetMusicEnabled();
        void SetMusicEnabled(bool on);
        void CloseParentsPage();
        void OpenParentsPageLandscape();
        void OpenParentsPagePortrait();
        void ClosePromoPage();
        void OpenPromoPage();
        bool IsOnScreenPromoPage();
        string GetGooglePlayFlurryKey();
        string GetIOSFlurryKey();
        string GetSamsungFlurryKey();
        string GetAmazonFlurryKey();
        string GetOfficeFlurryKey();
        string GetToysRUsFlurryKey();
        string GetOtherFlurryKey();
        void EnableTestMode();
        bool GetInAppPurchaseEnabled();
        void SetInAppPurchaseEnabled(bool on);
        bool HasCustomToggle();
        bool GetCustomToggleEnabled();
        void SetCustomToggleEnabled(bool on);
        bool IsApplicationBusy();
    }
}
