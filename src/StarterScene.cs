/*
 * Enables the reset-promotion settings panel, installs the IAP listener and launches base modules
 * before base.Start, then releases any present starter and loads factory selection.
 */
using UnityEngine;
using DRATEREX.Starter2;

public class StarterScene : GameScene {

    protected override void Start()
    {
        DRATEREX.Base.GameSettings.DPGameSettingsController.EnableUIPanel(DRATEREX.Base.GameSettings.CPSettingsUIPanels.ResetGamePromotionUIPanel);
        DRATEREX.IAP.IAP.Listener = new CandyFactoryIAPListener();
        DRATEREX.Base.DPBase.Instance.LaunchUtilitiesAndModules();
        base.Start();
        if (DPStarter.IsPresent) DPStarter.Instance.Release();
        SceneLoader.LoadScene(SceneType.factoryselect);
    }
}
