/*
 * Supplies game-specific answers to the parents-page and promo connector: game ID, settings
 * toggles, analytics keys and scene navigation. Promotion, sound and music state are read from and
 * written to the game settings modules. The sound and music setters also mute or unmute the sound
 * player to match. Closing the parents or promo page sets GameScene.backFromCP before loading the
 * factory selection scene. The purchase and custom toggles are kept only in static fields.
 */
using UnityEngine;
using CpsConnector;
using DRATEREX.Deploy.Runtime;
using DRATEREX.Base.GameSettings;
using DRATEREX.Base.GameSettings.Core;

public class CsCandyFactoryConnector : CpsConnectorImplement
{
    public System.Action OnEnableTestMode;

    private static bool showPromotion = true;
    private static bool soundEnabled = true;
    private static bool musicEnabled = true;
    private static bool inAppPurchaseEnabled = true;

    private static bool customToggleEnabled = true;
    #region Implementation of ICpsConnector

    public int GetGameId()
    {
        return 47;
    }

    public bool GetShowPromotion()
    {
        // Promotion visibility is the state of the ADS settings module.
        return DPGameSettingsController.GetModuleStatus(DPGameSettingsModuleType.ADS);
    }

    public void SetShowPromotion(bool on)
    {
        DPGameSettingsController.ChangeModuleState(DPGameSettingsModuleType.ADS, on);
    }

    public bool HasSoundSettings()
    {
        return true;
    }

    public bool GetSoundEnabled()
    {
        return DPGameSettingsController.GetModuleStatus(DPGameSettingsModuleType.SFX);
    }

    public void SetSoundEnabled(bool on)
    {
        DPGameSettingsController.ChangeModuleState(DPGameSettingsModuleType.SFX, on);
        // Mute takes the inverse of the enabled flag, so enabling sound unmutes it.
        ZenvoRix.SoundPlayer.ToggleSoundsMute(!on);
    }

    public bool GetMusicEnabled()
    {
        return DPGameSettingsController.GetModuleStatus(DPGameSettingsModuleType.MUSIC);
    }

    public void SetMusicEnabled(bool on)
    {
        DPGameSettingsController.ChangeModuleState(DPGameSettingsModuleType.MUSIC, on);
        ZenvoRix.SoundPlayer.ToggleMusicMute(!on);
    }

    public void CloseParentsPage()
    {
        // The flag is set before the load starts, so it is already true when the factory selection
        // scene loads.
        GameScene.backFromCP = true;
        SceneLoader.LoadScene(SceneType.factoryselect);
    }

    public void OpenParentsPageLandscape()
    {
        SceneLoader.LoadScene(SceneType.CsParentsPageLandscape);
    }

    public void OpenParentsPagePortrait()
    {
        SceneLoader.LoadScene(SceneType.CsParentsPagePortrait);
    }

    public void ClosePromoPage()
    {
        GameScene.backFromCP = true;
        SceneLoader.LoadScene(SceneType.factoryselect);
    }

    public void OpenPromoPage()
    {
        SceneLoader.LoadScene(SceneType.CsPromoPage);
    }

    public bool IsOnScreenPromoPage()
    {
        return true;
    }

    public string GetGooglePlayFlurryKey()
    {
        return "YOUR_GOOGLE_PLAY_FLURRY_KEY";
    }

    public string GetIOSFlurryKey()
    {
        return "YOUR_IOS_FLURRY_KEY";
    }

    public string GetSamsungFlurryKey()
    {
        return string.Empty;
    }

    public string GetAmazonFlurryKey()
    {
        return "YOUR_AMAZON_FLURRY_KEY";
    }

    public string GetOfficeFlurryKey()
    {
        return string.Empty;
    }

    public string GetToysRUsFlurryKey()
    {
        return string.Empty;
    }

    /// <summary>
    /// Only the AndroidHuawei build plan gets a key; every other plan returns an empty string.
    /// </summary>
    public string GetOtherFlurryKey()
    {
        string key = string.Empty;
        if (BuildChecker.GetPlan() == "AndroidHuawei") {
            key = "YOUR_HUAWEI_FLURRY_KEY";
        }
        return key;
    }

    /// <summary>
    /// Does nothing when no handler is subscribed.
    /// </summary>
    public void EnableTestMode()
    {
        if (OnEnableTestMode != null){
            OnEnableTestMode();
        }
    }

    public bool GetInAppPurchaseEnabled()
    {
        return inAppPurchaseEnabled;
    }

    /// <summary>
    /// The field is static, so every connector instance shares it and it resets to true when the
    /// process restarts.
    /// </summary>
    public void SetInAppPurchaseEnabled(bool on)
    {
        inAppPurchaseEnabled = on;
    }

    public bool HasCustomToggle()
    {
        return false;
    }

    public bool GetCustomToggleEnabled()
    {
        return customToggleEnabled;
    }

    public void SetCustomToggleEnabled(bool on)
    {
        customToggleEnabled = on;
    }

    public bool IsApplicationBusy()
    {
        return false;
    }

    #endregion
}
