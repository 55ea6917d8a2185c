/*
 * Checks the base platform's start-up, module launch and backend fetch against the backend server
 * that BaseTest maps in, with the test's own module put into the module proxy manager by
 * reflection. ListenAndRequestFetch asks for a fetch and stores each published part as a prefixed
 * string in parts, and the time of a failure in failedAt. A fetch is then judged by the order and
 * count of parts, the query string the server recorded and the engine time. PointBackendAt(null)
 * leaves the backend's host unmapped, so the tests can time the retries and the final failure.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using DRATEREX.Base;
using DRATEREX.Base.Core;
using DRATEREX.Base.EventAggregator;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BackendTests : BaseTest
{
    /// <summary>
    /// A module of the tests' own (the game's modules, cross-promotion and in-app purchase, come with later
    /// areas): DPBase's module proxy manager is given it in their place.
    /// </summary>
    private sealed class TestModule : IDPBaseModuleProxy
    {
        /// <summary>
        /// Loaded records that the manager asked the module to load; with InitialisedAtOnce the
        /// module also announces its initialisation from inside that same call.
        /// </summary>
        public bool Loaded, OnScreen, InitialisedAtOnce;
        public string Key = DPBaseModuleKeys.DPIAP;
        public string GetModuleKey() => Key;
        public bool IsModuleOnScreen() => OnScreen;
        public void LoadAndInitializeModule()
        {
            Loaded = true;
            if (InitialisedAtOnce) DPBaseEventAggregator.GetEvent<OnModuleInitializedEvent>().Publish(Key);
        }
    }

    /// <summary>
    /// Replaces the manager's private module list with the given modules, or with one default
    /// module keyed DPIAP when none is given, and returns the first for the test to steer.
    /// </summary>
    private static TestModule AddModule(params TestModule[] modules)
    {
        modules = modules.Length > 0 ? modules : new[] { new TestModule() };
        var manager = typeof(DPBase).GetField("moduleProxyManager", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(DPBase.Instance);
        typeof(DPBaseModuleProxyManager).GetField("moduleProxies", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(manager, new List<IDPBaseModuleProxy>(modules));
        return modules[0];
    }

    private readonly List<string> parts = new List<string>();
    private float failedAt;

    /// <summary>
    /// Subscribes before the request is published, so no part is missed; parts are kept in arrival
    /// order.
    /// </summary>
    private void ListenAndRequestFetch()
    {
        DPBaseEventAggregator.GetEvent<OnCPReceiveDataEvent>().Subscribe(part => parts.Add("cp " + part));
        DPBaseEventAggregator.GetEvent<OnIAPReceiveDataEvent>().Subscribe(part => parts.Add("iap " + part));
        DPBaseEventAggregator.GetEvent<OnInterstitialReceiveDataEvent>().Subscribe(part => parts.Add("interstitial " + part));
        DPBaseEventAggregator.GetEvent<OnDataFetchFailureEvent>().Subscribe(() => failedAt = Time.time);
        Assert.NotNull(DPBase.Instance); // made now: test mode, off, silences the logger
        // Switched back on only after the instance exists, since the retry and start-up checks
        // read the logger's lines.
        DPLogger.Enabled(true);
        DPBaseEventAggregator.GetEvent<OnDataReFetchRequestedEvent>().Publish();
    }

    [Fact]
    public void Start_LaunchesTheModules_AndOnceAllAreInitialised_FetchesTheBackendData()
    {
        Scenes.RegisterAll();
        var module = AddModule();
        var launched = false;
        string crossPromotionPart = null;
        DPBase.Instance.OnUtilitiesAndModulesLaunched += () => launched = true;
        DPBaseEventAggregator.GetEvent<OnCPReceiveDataEvent>().Subscribe(part => crossPromotionPart = (string)part);
        // The server is shared by every test and keeps their requests, so counts start from here.
        var asked = Server.Requests.Count;

        SceneManager.LoadScene(nameof(SceneType.Startup_Default));
        // One more second with no launch and no new request shows that the fetch waits for every
        // module to report itself initialised.
        Assert.True(EngineHost.RunUntil(() => module.Loaded, 1f));
        EngineHost.Run(1f);
        Assert.False(launched);
        Assert.Equal(asked, Server.Requests.Count);
        Assert.True(Logged("Starting permission request."));
        Assert.True(Logged("Flurry startSession"));

        DPBase.Instance.RuntimeCoreData.iapInformationData.enabled = false; // the factory screen asks no purchase module, as none started
        // The sole module's key completes the set; the launch fires before Publish returns.
        DPBaseEventAggregator.GetEvent<OnModuleInitializedEvent>().Publish(DPBaseModuleKeys.DPIAP);
        Assert.True(launched);
        Assert.True(EngineHost.RunUntil(() => crossPromotionPart != null, 1f));
        Assert.Contains("crosspromotionModules", crossPromotionPart);
    }

    [Fact]
    public void Start_AModuleInitialisedWhileTheModulesLoad_LaunchesOnceTheLaterOneIsToo()
    {
        var later = new TestModule { Key = DPBaseModuleKeys.DPCrosspromotion };
        AddModule(new TestModule { InitialisedAtOnce = true }, later);
        var launched = 0;
        DPBase.Instance.OnUtilitiesAndModulesLaunched += () => launched++;
        DPBase.Instance.LaunchUtilitiesAndModules();
        // The first module's report, made while the modules were still loading, still counts, so
        // only the later one's is missing and the launch happens exactly once.
        Assert.True(EngineHost.RunUntil(() => later.Loaded, 1f));
        Assert.Equal(0, launched);
        DPBaseEventAggregator.GetEvent<OnModuleInitializedEvent>().Publish(later.Key);
        Assert.Equal(1, launched);
    }

    [Fact]
    public void IsOnScreen_WhileAnyModuleShowsItself()
    {
        Assert.False(DPBase.IsOnScreen);
        var module = AddModule();
        Assert.False(DPBase.IsOnScreen);
        module.OnScreen = true;
        Assert.True(DPBase.IsOnScreen);
    }

    [Fact]
    public void Fetch_AsksForThisGameAndItsModules_PublishesEachModulesPart_AndFetchesAgainOnRequest()
    {
        DPBase.Instance.RuntimeCoreData.iapInformationData.dataFetchingArguments = new[] { "VariantB" };
        var asked = Server.Requests.Count;
        ListenAndRequestFetch();
        // One response gives the cross-promotion, purchase and interstitial parts in that order;
        // each fetch argument is sent lowered, VariantB as variantb.
        Assert.True(EngineHost.RunUntil(() => parts.Count == 3, 1f));
        Assert.Equal("/?bundle-identifier=com.example.candyfactory&release-platform=android&language=english" +
                     "&crosspromotion-api-version=1&iap-api-version=1&iap-arg=variantb&interstitial-api-version=1", Server.Requests[asked]);
        Assert.StartsWith("cp {\"crosspromotionModules\":[\"promotionModule\",\"newsModule\"],", parts[0]);
        Assert.StartsWith("iap {\"BackendItemDatas\":[", parts[1]);
        Assert.Equal("interstitial {}", parts[2]);

        DPBaseEventAggregator.GetEvent<OnDataReFetchRequestedEvent>().Publish();
        Assert.True(EngineHost.RunUntil(() => parts.Count == 6, 1f));
        Assert.Equal(asked + 2, Server.Requests.Count);
        Assert.Equal(0f, failedAt);
    }

    [Fact]
    public void Fetch_ForcedWhileFetching_DropsTheFirstRequest_AndPublishesOnce()
    {
        // The forced fetch starts while the first is under way; three parts, not six, and no retry
        // line show the first was dropped without counting as a failure.
        ListenAndRequestFetch();
        DPBaseDataFetcher.Instance.FetchData(isForced: true);
        EngineHost.Run(3f);
        Assert.Equal(3, parts.Count);
        Assert.False(Logged("Retrying"));
    }

    [Fact]
    public void Fetch_LowersTheAddressAlikeUnderEveryCulture()
    {
        DPBase.Instance.RuntimeCoreData.iapInformationData.dataFetchingArguments = new[] { "VariantI" };
        var asked = Server.Requests.Count;
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("tr-TR");
        try { ListenAndRequestFetch(); }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.True(EngineHost.RunUntil(() => parts.Count == 3, 1f));
        Assert.Contains("&iap-arg=varianti&", Server.Requests[asked]);
    }

    [Fact]
    public void Fetch_RetriesTwoSecondsApart_AndSucceedsOnALaterTry()
    {
        // Offline, each try fails at once; with tries two seconds apart the second retry is logged
        // within three seconds.
        PointBackendAt(null);
        ListenAndRequestFetch();
        EngineHost.Run(3f);
        Assert.Empty(parts);
        Assert.True(Logged("Retrying... #2"));

        PointBackendAt(Server.Address);
        Assert.True(EngineHost.RunUntil(() => parts.Count == 3, 2f));
        // Back online before the try due at 4 s (tries at 0, 2 and 4 s), which succeeds.
        Assert.InRange(Time.time, 4f, 4.2f);
        Assert.Equal(0f, failedAt);
    }

    [Fact]
    public void Fetch_PublishesAFailure_WhenSixRetriesTwoSecondsApartFail()
    {
        PointBackendAt(null);
        ListenAndRequestFetch();
        // The first try at 0 and six retries two seconds apart end at 6 × 2 = 12 s, when the
        // failure is published instead of a seventh retry.
        Assert.True(EngineHost.RunUntil(() => failedAt > 0f, 20f));
        Assert.InRange(failedAt, 12f, 12.5f);
        Assert.True(Logged("Retrying... #6"));
        Assert.False(Logged("Retrying... #7"));
        Assert.Empty(parts);
    }

    [Fact]
    public void Analytics_EventsAndTimedEventsReachTheService_OnlyWhileAnalyticsIsOn()
    {
        var parameters = new Dictionary<string, string> { { "item", "chocolate" } };
        void LogEvents()
        {
            DPAnalytics.LogEventFlurry("Shop");
            DPAnalytics.LogEventFlurry("Buy", parameters);
            DPAnalytics.StartTimedEventFlurry("Video", parameters);
            DPAnalytics.StopTimedEventFlurry("Video", parameters);
        }

        // With analytics off, Initialize and every call leave no service line; a later Initialize
        // with it on still starts the session.
        DPBase.Instance.RuntimeCoreData.analyticsInformationData.enabled = false;
        DPAnalytics.Initialize();
        LogEvents();
        Assert.False(Logged("Flurry"));

        DPBase.Instance.RuntimeCoreData.analyticsInformationData.enabled = true;
        DPAnalytics.Initialize();
        LogEvents();
        // Parameters follow the event name as key=value, and a timed start is marked (timed).
        Assert.Equal(new[]
        {
            "Flurry startSession: ", "Flurry setLogEnabled: False", "Flurry logEvent: Shop", "Flurry logEvent: Buy item=chocolate",
            "Flurry logEvent: Video (timed) item=chocolate", "Flurry endTimedEvent: Video item=chocolate"
        }, Log.FindAll(line => line.StartsWith("Flurry")));
    }
}
