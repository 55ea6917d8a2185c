/*
 * Gives every test of the base platform a fresh start, and checks the platform's events, tasks,
 * logger, cache, serializer and threading. BaseTest's constructor clears the platform's static
 * state by reflection, registers the test-mode controls as a prefab and maps the backend's host to
 * the shared backend server. The web requests read that mapping from an environment variable on
 * each request, so PointBackendAt can take the device offline, or bring it back, in the middle of
 * a test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Backend;
using DRATEREX.Base;
using DRATEREX.Base.Caching;
using DRATEREX.Base.Caching.Services;
using DRATEREX.Base.EventAggregator;
using DRATEREX.Base.FullSerializer;
using DRATEREX.Base.GameSettings;
using DRATEREX.Base.GameSettings.Core;
using DRATEREX.Base.Language;
using DRATEREX.Base.TestMode.Services;
using UnityEngine;
using Xunit;

/// <summary>
/// The base platform keeps state in statics that outlive a scene and the engine's reset; each test starts them
/// afresh, with the test-mode controls among the resources and the backend's host mapped to the backend stand-in.
/// </summary>
public abstract class BaseTest : EngineTest
{
    /// <summary>
    /// Started once and shared, with its record of requests, by every derived test class.
    /// </summary>
    protected static readonly BackendServer Server = BackendServer.Start();

    protected BaseTest()
    {
        // A new event table drops every subscription made by earlier tests; with the cacher
        // registry and analytics cleared, their next use starts them again.
        SetStatic(typeof(DPBaseEventAggregator), "_events", new Dictionary<Type, object>());
        SetStatic(typeof(DPBaseCacherRegistry), "instance", null);
        SetStatic(typeof(DPAnalytics), "isInitialized", false);
        EngineHost.AddPrefab(nameof(DPBaseTestModeControls), Scenes.BuildTestModeControls);
        PointBackendAt(Server.Address);
    }

    /// <summary>Maps the backend's host to an address; none leaves the device offline.</summary>
    protected static void PointBackendAt(string address) =>
        Environment.SetEnvironmentVariable("STANDIN_HOSTS", address == null ? "" : BackendServer.HostName + "=" + address);

    /// <summary>The language and settings singletons made again on first use, with no settings listeners and no module panels.</summary>
    protected static void StartSettingsAfresh()
    {
        SetStatic(typeof(DPBaseLanguageManager), "instance", null);
        SetStatic(typeof(DPGameSettings), "instance", null);
        DPGameSettings.UIModulePanelList = new List<string>();
        DPGameSettingsController.OnSettingsDataChanged = null;
        DPGameSettingsController.OnSettingsDataChangedWithType = null;
        DPGameSettingsController.OnSettingsGameResetProgress = null;
    }

    /// <summary>
    /// Only non-public static fields are found; for any other name GetField gives null and the call
    /// throws.
    /// </summary>
    protected static void SetStatic(Type type, string field, object value) =>
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
}

public class BaseTests : BaseTest
{
    [Fact]
    public void EventsReachSubscribers_TasksRunCoroutines_AndTheLoggerObeysItsSwitch()
    {
        var modules = new List<string>();
        var failures = 0;
        // Publish reaches subscribers before it returns, so the checks follow at once.
        DPBaseEventAggregator.GetEvent<OnModuleInitializedEvent>().Subscribe(modules.Add);
        DPBaseEventAggregator.GetEvent<OnDataFetchFailureEvent>().Subscribe(() => failures++);
        DPBaseEventAggregator.GetEvent<OnModuleInitializedEvent>().Publish("DPIAP");
        DPBaseEventAggregator.GetEvent<OnDataFetchFailureEvent>().Publish();
        Assert.Equal(new[] { "DPIAP" }, modules);
        Assert.Equal(1, failures);

        var times = new List<float>();
        var ticks = 0;
        var stops = new List<bool>();
        IEnumerator Timed() { times.Add(Time.time); yield return new WaitForSeconds(1f); times.Add(Time.time); }
        IEnumerator Endless() { while (true) { ticks++; yield return null; } }
        var timed = new DPBaseTask(Timed());
        var endless = new DPBaseTask(Endless());
        // Finished passes whether the task was stopped: false for the task that ran to its end
        // within the 1.5 s, then true for the one stopped by hand.
        timed.Finished += stops.Add;
        endless.Finished += stops.Add;
        EngineHost.Run(1.5f);
        endless.Stop();
        var ticksAtStop = ticks;
        // Three more frames with no new tick show that Stop ends the coroutine at once.
        EngineHost.Step(3);
        Assert.InRange(times[1] - times[0], 0.99f, 1.05f);
        Assert.Equal(new[] { false, true }, stops);
        Assert.Equal(ticksAtStop, ticks);
        Assert.False(timed.Running || endless.Running);

        DPLogger.Log("Tag", "while on");
        // While on, lines read tag, colon, message; once off, warnings are dropped too.
        DPLogger.Enabled(false);
        DPLogger.LogWarning("Tag", "while off");
        Assert.True(Logged("Tag: while on"));
        Assert.False(Logged("while off"));
    }

    [Fact]
    public void Cache_WritesReadsAndReportsFilesPerModule()
    {
        var cacher = DPBaseCacher.Instance;
        Assert.True(cacher.WriteToCache("CrossPromotion", "logo.png", new byte[] { 1, 2, 3 }));
        Assert.True(cacher.IsCached("CrossPromotion", "logo.png"));
        Assert.False(cacher.IsCached("DPIAP", "logo.png"));

        byte[] read = null;
        // The read returns true at once and hands the bytes over on a later frame, hence RunUntil;
        // for a file not cached it returns false.
        Assert.True(cacher.ReadFromCache("CrossPromotion", "logo.png", bytes => read = bytes));
        Assert.False(cacher.ReadFromCache("DPIAP", "logo.png", bytes => throw new Exception("not cached")));
        Assert.True(EngineHost.RunUntil(() => read != null, 1f));
        Assert.Equal(new byte[] { 1, 2, 3 }, read);
    }

    [Fact]
    public void Cache_AtStartDropsEntriesOlderThanTwoWeeks_AndRegistersFilesItFinds()
    {
        string Cached(string file) => Path.Combine(Application.persistentDataPath, "DPBaseCacher", "CrossPromotion", file + ".dpc");
        Directory.CreateDirectory(Path.GetDirectoryName(Cached("x")));
        foreach (var file in new[] { "old", "recent", "unregistered" }) File.WriteAllBytes(Cached(file), new byte[] { 7 });
        PlayerPrefs.SetString(typeof(DPBaseCacherRegistry).ToString(), "{\"CrossPromotion\":{" +
            "\"old\":\"" + DateTime.Now.AddDays(-15).ToString("o") + "\",\"recent\":\"" + DateTime.Now.AddDays(-13).ToString("o") + "\"}}");

        // Made only now, after the constructor cleared the registry, so it reads this setup: 15
        // days is past the two-week limit and goes with its file, 13 stays, and a file with no
        // entry is taken in.
        var cacher = DPBaseCacher.Instance;
        Assert.False(cacher.IsCached("CrossPromotion", "old"));
        Assert.False(File.Exists(Cached("old")));
        Assert.True(cacher.IsCached("CrossPromotion", "recent"));
        Assert.True(cacher.IsCached("CrossPromotion", "unregistered"));
    }

    [Fact]
    public void Serializer_FillsAnExistingObject_KeepingValuesItHasNoKeyFor()
    {
        var data = new DPBaseRuntimeCoreData();
        data.buildInformationData.planName = "kept";
        var json = "{\"buildInformationData\":{\"platform\":\"iOS\"},\"iapInformationData\":{\"enabled\":true,\"dataFetchingArguments\":[\"a\"]}}";
        // Deserializing by ref fills the given object, so planName, which the JSON lacks, keeps
        // its value and adsInformationData stays at false.
        Assert.True(new fsSerializer().TryDeserialize(fsJsonParser.Parse(json), ref data).Succeeded);
        Assert.Equal(("kept", "iOS"), (data.buildInformationData.planName, data.buildInformationData.platform));
        Assert.True(data.iapInformationData.enabled);
        Assert.Equal(new[] { "a" }, data.iapInformationData.dataFetchingArguments);
        Assert.False(data.adsInformationData.enabled);
    }

    [Fact]
    public void ThreadManager_RunsWorkOnAWorker_AndBringsResultsAndFailuresBackToTheMainThread()
    {
        var main = Thread.CurrentThread.ManagedThreadId;
        int worker = 0, result = 0;
        DPBaseThreadManager.RunAsync(() =>
        {
            worker = Thread.CurrentThread.ManagedThreadId;
            DPBaseThreadManager.QueueOnMainThread(() => result = Thread.CurrentThread.ManagedThreadId);
        });
        DPBaseThreadManager.RunAsync(() => throw new InvalidOperationException("worker failed"));
        // Up to 500 frames about 2 ms apart wait for both the queued action, which runs within a
        // frame step on the test's own thread, and the logged worker failure.
        for (var i = 0; i < 500 && (result == 0 || !Logged("worker failed")); i++) { Thread.Sleep(2); EngineHost.Step(); }
        Assert.NotEqual(main, worker);
        Assert.Equal(main, result);
        Assert.True(Logged("worker failed"));
    }
}
