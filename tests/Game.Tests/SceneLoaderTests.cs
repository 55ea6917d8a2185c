/*
 * Drives the scene loader through the test engine host and checks four things: that a load covers
 * the screen, passes through the loader scene and an empty scene, notifies the new scene's root,
 * and then removes itself. The constructor registers the game's scenes and adds three stub scenes
 * whose builder stores the new Root in a shared field. It also records every scene name
 * SceneManager reports as loaded, so each test can inspect loads and root afterwards. Loaded waits
 * for the loader to finish and be destroyed before it compares the active scene, so most tests use
 * it as their final wait.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Xunit;

public class SceneLoaderTests : EngineTest
{
    /// <summary>A scene root as a game scene holds it; it notes what the loader tells it.</summary>
    private class Root : GameScene
    {
        /// <summary>
        /// Filled in the order the loader calls the two overrides; the tests expect "loaded" before
        /// "out".
        /// </summary>
        public readonly List<string> Calls = new List<string>();
        public override void SceneLoaded() { Calls.Add("loaded"); base.SceneLoaded(); }
        public override void LoadingScreenAnimatedOut() { Calls.Add("out"); base.LoadingScreenAnimatedOut(); }
    }

    /// <summary>
    /// Appended by the sceneLoaded handler added in the constructor; tests compare the whole list,
    /// so any extra or missing load fails the comparison.
    /// </summary>
    private readonly List<string> loads = new List<string>();
    /// <summary>
    /// Reassigned by each stub scene's builder, so it refers to the root of the most recently built
    /// stub scene.
    /// </summary>
    private Root root;

    public SceneLoaderTests()
    {
        Scenes.RegisterAll();
        foreach (var scene in new[] { "loaderTest", "resultscreen", "resultscreenHalloween" })
            EngineHost.AddScene(scene, () => root = new GameObject(scene).AddComponent<Root>());
        SceneManager.sceneLoaded += (scene, mode) => loads.Add(scene.name);
    }

    /// <summary>
    /// The true argument includes inactive children, so the button is found even while it is
    /// hidden.
    /// </summary>
    private static GameObject HomeButton => Object.FindObjectOfType<CandyFactoryUI>().GetComponentInChildren<Button>(true).gameObject;

    /// <summary>
    /// Waits up to 10 seconds of engine time until no load is running and the loader object is
    /// gone; a false result can mean either a timeout or a different active scene.
    /// </summary>
    private static bool Loaded(string scene) =>
        EngineHost.RunUntil(() => !SceneLoader.IsLoading() && Object.FindObjectOfType<SceneLoader>() == null, 10f)
        && SceneManager.GetActiveScene().name == scene;

    [Fact]
    public void LoadScene_CoversTheScreen_LoadsEmptyThenTheScene_TellsItsRoot_AndGoes()
    {
        CandyFactoryUI.ShowWholeButton();
        SceneLoader.LoadScene("loaderTest");
        Assert.False(HomeButton.activeSelf);

        EngineHost.Step(2);
        var loader = Object.FindObjectOfType<SceneLoader>();
        Assert.NotNull(loader);
        // A second request made while the first load is still running; the expected load list
        // shows that it is never carried out.
        SceneLoader.LoadScene(SceneType.resultscreen);

        Assert.True(Loaded("loaderTest"));
        Assert.Equal(new[] { "sceneLoader", "empty", "loaderTest" }, loads);
        Assert.Equal(new[] { "loaded", "out" }, root.Calls);
        Assert.True(HomeButton.activeSelf);
        // Unity's overloaded == reports a destroyed object as null, which a plain reference check
        // would not.
        Assert.True(loader == null);
    }

    [Fact]
    public void TheStartupScene_HandsOnToTheFactoryScreenThroughTheLoader()
    {
        EngineHost.LoadFirstScene();

        Assert.True(EngineHost.RunUntil(() => loads.Contains("factoryselect"), 30f));
        Assert.True(Loaded("factoryselect"));
        // The in-app purchase overlay loads additively when its module first starts.
        Assert.Equal(new[] { "DPStarter", "SceneSelect", "Startup_Default", "sceneLoader", "CPMain", "CPAboutUs", "CpSettings", "CPPromo", "CPNews", "empty", "factoryselect" }, loads.Where(scene => scene != Scenes.IapScene));
    }

    [Theory]
    [InlineData(SceneType.factoryselect, "factoryselectHalloween")]
    [InlineData(SceneType.resultscreen, "resultscreenHalloween")]
    [InlineData(SceneType.chocolate, "chocolate")]
    public void WithTheHalloweenFlag_TheFactoryAndResultScreensLoadTheirHalloweenScenes(SceneType type, string scene)
    {
        // Set before the load so that the scene choice sees it; chocolate has no Halloween scene
        // and loads under its own name.
        DPRemoteSettings.IsHalloweenEventEnabled = true;
        SceneLoader.LoadScene(type);
        Assert.True(Loaded(scene));
    }

    [Fact]
    public void TheLoaderWaitsForTheScenesAtlasesAndTheExternalCheck_BeforeItGoes()
    {
        EngineHost.AddScene("atlases", () => { root = new GameObject("atlases").AddComponent<Root>(); root.gameObject.AddComponent<tk2dTextureLoader>(); });
        var ready = false;
        // The loader checks this delegate before finishing, and the 3-second run shows that the
        // load stays pending while it returns false.
        SceneLoader.externalLoadCompleteCheck = () => ready;
        // The static hook is cleared in finally, so a failing assertion cannot leave it set for
        // later tests.
        try
        {
            SceneLoader.LoadScene("atlases");
            EngineHost.Run(3f);
            Assert.True(SceneLoader.IsLoading());
            Assert.Empty(root.Calls);

            ready = true;
            Assert.True(Loaded("atlases"));
            Assert.Equal(new[] { "loaded", "out" }, root.Calls);
        }
        finally { SceneLoader.externalLoadCompleteCheck = null; }
    }

    [Fact]
    public void HomeButton_RaisesItsEvent_AndTakesTheGameBackToTheFactoryScreen()
    {
        SceneLoader.LoadScene(SceneType.chocolate);
        Assert.True(Loaded("chocolate"));
        var clicks = 0;
        Action clicked = () => clicks++;
        CandyFactoryUI.OnHomeButtonClicked += clicked;
        try
        {
            HomeButton.GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current));
            Assert.Equal(1, clicks);
            Assert.False(HomeButton.activeSelf);
            Assert.True(Loaded("factoryselect"));

            // On the factory screen a click only tells the listeners: the screen goes back to its splash
            // (the purchase module is off here, as it is not launched).
            DRATEREX.Base.DPBase.Instance.RuntimeCoreData.iapInformationData.enabled = false;
            // The first click hid the button, so it is shown again before the second click.
            CandyFactoryUI.ShowWholeButton();
            HomeButton.GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current));
            Assert.Equal(2, clicks);
            // Five frames give any load time to start; the assertion shows that none does.
            EngineHost.Step(5);
            Assert.False(SceneLoader.IsLoading());
        }
        finally { CandyFactoryUI.OnHomeButtonClicked -= clicked; }
    }
}
