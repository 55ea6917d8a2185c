/*
 * Runs the game's first scene through the test engine host and checks the starter. It covers the
 * intro video or its fallback logo, the additive load of the next scene in build order, and the
 * choice of the seasonal startup scene from the saved and remote flags. It also covers the release
 * fade that unloads the starter and the rule that a second starter quits. Start hooks the
 * sceneLoaded handler and then loads the first scene, so tests call it only after registering
 * their scenes and settings. Load times are read from loads[1].
 */
using System.Collections.Generic;
using DRATEREX.Starter2;
using DRATEREX.Starter2.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class StartTests : EngineTest
{
    /// <summary>
    /// loads[0] is the first scene itself, so loads[1] is the first scene that the starter loads.
    /// </summary>
    private readonly List<(string name, LoadSceneMode mode, float time)> loads = new List<(string, LoadSceneMode, float)>();

    private void Start()
    {
        SceneManager.sceneLoaded += (scene, mode) => loads.Add((scene.name, mode, Time.time));
        EngineHost.LoadFirstScene();
    }

    private static bool ImageShown(string name) => GameObject.Find(name).GetComponent<Image>().enabled;

    [Fact]
    public void Intro_PlaysTheVideoThenLoadsTheNextSceneInBuildOrderAdditively()
    {
        Scenes.RegisterAll();
        Start();
        var video = Object.FindObjectOfType<VideoPlayer>();
        EngineHost.Step(2);
        Assert.True(video.isPlaying);
        Assert.False(ImageShown("LogoImage"));

        Assert.True(EngineHost.RunUntil(() => loads.Count > 1, 20f));
        Assert.Equal(("SceneSelect", LoadSceneMode.Additive), (loads[1].name, loads[1].mode));
        // The next scene loads once the intro has played, no more than half a second after
        // IntroSeconds.
        Assert.InRange(loads[1].time, Scenes.IntroSeconds, Scenes.IntroSeconds + 0.5f);
        Assert.True(Logged("Build platform"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Intro_ShowsTheLogo_WhenTheVideoFailsOrTheDeviceIsTooOld(bool videoFails)
    {
        EngineHost.AddScene(nameof(DPStarter), () =>
        {
            Scenes.BuildStarter();
            // With no clip, the test expects the video error to be logged and the logo to be shown
            // instead.
            if (videoFails) Object.FindObjectOfType<VideoPlayer>().clip = null;
        });
        EngineHost.AddScene("Next", () => { });
        // Setting the Android SDK level to 18 gives the too-old-device case of this theory.
        if (!videoFails) new AndroidJavaClass("android.os.Build$VERSION").SetStatic("SDK_INT", 18);
        Start();

        EngineHost.Run(0.5f);
        Assert.True(ImageShown("LogoImage"));
        Assert.Equal(videoFails, Logged("VideoPlayer has reported an error"));
        Assert.True(EngineHost.RunUntil(() => loads.Count > 1, 20f));
        // On the logo path, the next scene loads between 5.2 and 5.8 seconds in, and the logo is
        // hidden again afterwards.
        Assert.InRange(loads[1].time, 5.2f, 5.8f);
        Assert.False(ImageShown("LogoImage"));
    }

    [Theory]
    [InlineData(null, null, "Startup_Default")]
    [InlineData(1, null, "Startup_Halloween")]
    [InlineData(1, false, "Startup_Default")]
    [InlineData(0, true, "Startup_Halloween")]
    public void SceneSelect_LoadsTheSeasonalStartupScene(int? saved, bool? remote, string expected)
    {
        // With neither flag set, the default scene is chosen, and a saved 1 alone gives Halloween.
        // A remote value, when present, overrides the saved one: a saved 1 with remote false gives
        // Default, and a saved 0 with remote true gives Halloween. The chosen flag is then saved
        // back.
        if (saved.HasValue) PlayerPrefs.SetInt("IsHalloweenEventEnabled", saved.Value);
        if (remote.HasValue) EngineHost.SetRemoteSetting("IsHalloweenEventEnabled", remote.Value);
        Scenes.RegisterAll();
        Start();

        Assert.True(EngineHost.RunUntil(() => GameScene.CurrentScene is StarterScene, 20f));
        Assert.Equal(expected, SceneManager.GetActiveScene().name);
        Assert.Equal(expected == "Startup_Halloween" ? 1 : 0, PlayerPrefs.GetInt("IsHalloweenEventEnabled"));
    }

    [Fact]
    public void RemoteSettings_AnUpdateAfterStartChangesTheSavedFlag()
    {
        DPRemoteSettings.Initialize();
        Assert.False(DPRemoteSettings.IsHalloweenEventEnabled);

        EngineHost.SetRemoteSetting("IsHalloweenEventEnabled", true);
        // ForceUpdate delivers the new remote value after initialization, and the flag is both
        // reported as enabled and saved as 1.
        RemoteSettings.ForceUpdate();

        Assert.True(DPRemoteSettings.IsHalloweenEventEnabled);
        Assert.Equal(1, PlayerPrefs.GetInt("IsHalloweenEventEnabled"));
    }

    [Fact]
    public void Release_TheStartupSceneFadesOutAndUnloadsTheStarter()
    {
        EngineHost.AddScene(nameof(DPStarter), Scenes.BuildStarter);
        EngineHost.AddScene(nameof(SceneType.Startup_Default), Scenes.BuildStartup);
        EngineHost.AddPrefab(nameof(DRATEREX.Base.TestMode.Services.DPBaseTestModeControls), Scenes.BuildTestModeControls);
        Start();
        var events = new List<(string, float)>();
        DPStarter.Instance.OnReleaseStart += () => events.Add(("start", Time.time));
        DPStarter.Instance.OnReleaseComplete += () => events.Add(("complete", Time.time));

        Assert.True(EngineHost.RunUntil(() => events.Count == 2, 20f));
        Assert.Equal("start", events[0].Item1);
        // The release fade takes between 1.55 and 1.7 seconds from start to complete and leaves
        // the background fully transparent.
        Assert.InRange(events[1].Item2 - events[0].Item2, 1.55f, 1.7f);
        Assert.Equal(0f, GameObject.Find("Background").GetComponent<CanvasRenderer>().GetAlpha(), 3);
        EngineHost.Step(2);
        // Two frames after the release completes, the starter scene is unloaded and its Player
        // object is gone, while an EventSystem remains.
        Assert.False(SceneManager.GetSceneByName(nameof(DPStarter)).isLoaded);
        Assert.Null(GameObject.Find("Player"));
        Assert.NotNull(Object.FindObjectOfType<UnityEngine.EventSystems.EventSystem>());
    }

    [Fact]
    public void Release_WaitsUntilTheNextSceneIsLoaded_AndIsPendingOnlyOnce()
    {
        EngineHost.AddScene(nameof(DPStarter), Scenes.BuildStarter);
        EngineHost.AddScene("Next", () => { });
        Start();
        var started = 0f;
        DPStarter.Instance.OnReleaseStart += () => started = Time.time;

        EngineHost.Step(1);
        DPStarter.Instance.Release();
        // The second call is refused with a log message, and the release starts only once the next
        // scene has loaded.
        DPStarter.Instance.Release();

        Assert.True(EngineHost.RunUntil(() => started > 0f, 20f));
        Assert.True(Logged("Release is already pending."));
        Assert.True(started >= loads[1].time);
    }

    [Fact]
    public void SecondStarter_QuitsInsteadOfRunning()
    {
        Scenes.RegisterAll();
        Start();
        var first = DPStarter.Instance;

        // Loading build index 0 again, additively, creates a second starter; that starter requests
        // quit and leaves the first as the instance.
        SceneManager.LoadScene(0, LoadSceneMode.Additive);

        Assert.True(EngineHost.QuitRequested);
        Assert.Same(first, DPStarter.Instance);
    }
}
