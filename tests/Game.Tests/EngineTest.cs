using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a reset engine and reads the log.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly List<string> Log = new List<string>();

    protected EngineTest()
    {
        EngineHost.Reset();
        // As at a new start of the application: no scene load is under way, the Halloween flag not yet read.
        typeof(SceneLoader).GetField("loading", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        DPRemoteSettings.IsHalloweenEventEnabled = false;
        GameScene.backFromCP = false;
        // ... the factory screen's listeners not yet subscribed, the store not yet set up, no locks switched off, nothing muted.
        typeof(CandyFactoryUI).GetField(nameof(CandyFactoryUI.OnHomeButtonClicked), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        CandyFactoryIAPListener.OnSetupCompleted = null; CandyFactoryIAPListener.OnItemBought = null; CandyFactoryIAPListener.OnToggleStoreUI = null;
        CandyFactoryIAPListener.IsSetup = CandyFactoryIAPListener.IsOpening = false;
        CandyFactoryIAPHelper.Instance.DsiableLocksTest = false;
        StartPurchaseModuleAfresh();
        ZenvoRix.SoundPlayer.ToggleSoundsMute(false); ZenvoRix.SoundPlayer.ToggleMusicMute(false);
        Application.logMessageReceived += (message, stack, type) => Log.Add(message);
        DPLogger.Enabled(true); // as at a new start of the application
    }

    /// <summary>The purchase module not yet started, and no worker results of an earlier start queued.</summary>
    protected static void StartPurchaseModuleAfresh()
    {
        const System.Reflection.BindingFlags Static = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
        ((Queue<Action>)typeof(DRATEREX.Base.DPBaseThreadManager).GetField("mainThreadActions", Static).GetValue(null)).Clear();
        foreach (var (type, field, value) in new (Type, string, object)[] {
            (typeof(DRATEREX.IAP.IAP), "_iapInputProcessor", null), (typeof(DRATEREX.IAP.Overlay.ObjectBuilder), "_instance", null),
            (typeof(DRATEREX.IAP.Overlay.Unity.IAPModuleProxy), "_iapInitialized", false), (typeof(DRATEREX.IAP.Overlay.Unity.IAPModuleProxy), "_onScreen", false),
            (typeof(DRATEREX.IAP.Overlay.Unity.DPBaseProxy), "_instance", null) })
            type.GetField(field, Static).SetValue(null, value);
    }

    protected bool Logged(string text) => Log.Exists(line => line.Contains(text));

    public void Dispose() => EngineHost.Reset();
}
