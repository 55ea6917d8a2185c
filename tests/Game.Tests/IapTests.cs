using System;
using System.Collections.Generic;
using System.Linq;
using DRATEREX.Base;
using DRATEREX.IAP;
using DRATEREX.IAP.Overlay;
using DRATEREX.IAP.Overlay.Unity;
using UnityEngine;
using Xunit;

/// <summary>The game's side of the overlay: what the listener heard.</summary>
public class IapTestListener : IIAPListener
{
    public readonly List<string> Heard = new List<string>();
    public void DoSetupCompleted() => Heard.Add("setup");
    public void DoToggleStoreUI(bool isOpen) => Heard.Add(isOpen ? "open" : "close");
    public void DoItemBought(string ID) => Heard.Add("bought " + ID);
}

/// <summary>
/// The overlay keeps its singletons in statics that outlive the engine's reset; each test starts them afresh,
/// with every scene registered and a listener set.
/// </summary>
public abstract class IapTest : BaseTest
{
    public const string Bundle = "com.zenletix.zenletixcandyfactory.fun.bundle01";
    public const string Chocolate = "com.zenletix.zenletixcandyfactory.fun.chocolatefactory";
    public const string Gumball = "com.zenletix.zenletixcandyfactory.fun.gumballfactory";

    protected readonly IapTestListener Listener = new IapTestListener();

    protected IapTest()
    {
        SetStatic(typeof(IAP), "_iapInputProcessor", null);
        SetStatic(typeof(IAP), "_logger", null);
        SetStatic(typeof(ObjectBuilder), "_instance", null);
        SetStatic(typeof(IAPModuleProxy), "_iapInitialized", false);
        SetStatic(typeof(IAPModuleProxy), "_onScreen", false);
        SetStatic(typeof(DPBaseProxy), "_instance", null);
        Scenes.RegisterAll();
        IAP.Listener = Listener;
        IAP.ToggleLog(true);
    }

    /// <summary>Launches the modules as the start does, and waits until the store is set up.</summary>
    protected void Launch()
    {
        DPBase.Instance.LaunchUtilitiesAndModules();
        Assert.True(EngineHost.RunUntil(() => Listener.Heard.Contains("setup"), 20f));
    }
}

public class IapTests : IapTest
{
    [Fact]
    public void Start_LoadsTheOverlay_ShowsTheBackendData_SetsUpTheStore_AndTellsTheListener()
    {
        Launch();
        Assert.True(Logged("DPIAP"));
    }
}
