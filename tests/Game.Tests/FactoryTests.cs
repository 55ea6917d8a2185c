/*
 * Drives the game from its startup scene to the factory-select screen and checks that screen by
 * tapping its 3D objects, running frames, and reading animator states, sprites, sounds and the
 * scene loader. FactoryTest inherits IapTest's fresh start, so each test begins with the store not
 * set up, every scene registered and the listener in place. Start then loads the startup scene and
 * waits until the factory screen is shown and the store reports setup. Tests that need bought
 * items set a plan and an IapPaidStore before Start, because the store reads its billing service
 * while starting. FactoryRuleTests skip the screen and call the rules behind it directly.
 */
using System;
using System.Linq;
using DRATEREX.Base.TestMode;
using DRATEREX.IAP;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using ZenvoRix;
using Object = UnityEngine.Object;

/// <summary>The game started as the startup scene does, up to the factory screen with the store set up; taps on its 3D objects.</summary>
public abstract class FactoryTest : IapTest
{
    /// <summary>
    /// Switched off in every factory test before Start loads any scene.
    /// </summary>
    protected FactoryTest() { DPRaycaster.detectMove = false; }

    /// <summary>
    /// Waits up to 20 seconds for three things at once: the current scene is the factory select
    /// one, the scene loader object has gone, and the store has finished setting up. The assertion
    /// fails if any of them is still missing when time runs out.
    /// </summary>
    protected static void Start()
    {
        // Created before the first scene and kept across loads, so the screens' UI buttons still
        // get taps after the startup scene is left behind.
        Object.DontDestroyOnLoad(new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem), typeof(UnityEngine.EventSystems.StandaloneInputModule)));
        SceneManager.LoadScene(nameof(SceneType.Startup_Default)); // as the starter's, its event system stays
        Assert.True(EngineHost.RunUntil(() => GameScene.CurrentScene is FactorySelectScene && Object.FindObjectOfType<SceneLoader>() == null
            && CandyFactoryIAPListener.IsSetup, 20f));
    }

    /// <summary>
    /// Projects a world point through the main camera and taps that screen point, as a finger on
    /// the 3D object there would.
    /// </summary>
    protected static void Tap(Vector3 world) => ParentsLockTestKit.Tap(Camera.main.WorldToScreenPoint(world));
    /// <summary>
    /// GameObject.Find only sees active objects, so a hidden or missing target gives null and the
    /// call throws.
    /// </summary>
    protected static void Tap(string name) => Tap(GameObject.Find(name).transform.position);
    /// <summary>
    /// Reads the splash animator's base layer; any state other than Entered counts as the title.
    /// </summary>
    protected static string Splash => Object.FindObjectOfType<FactorySelectSplashScreen>().GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Entered") ? "Entered" : "Title";
    /// <summary>
    /// Single throws unless exactly one bubble button belongs to the scene.
    /// </summary>
    protected static FactorySelectButton Bubble(SceneType scene) => Object.FindObjectsOfType<FactorySelectButton>().Single(b => b.SceneType == scene);
    protected static string BubbleSprite(SceneType scene) => Bubble(scene).Bubble.GetComponent<SpriteRenderer>().sprite.name;
    /// <summary>
    /// Passing true also finds the button while it is inactive, which it is before entering and
    /// right after a tap on it.
    /// </summary>
    protected static Button HomeButton => Object.FindObjectOfType<CandyFactoryUI>().GetComponentInChildren<Button>(true);
    /// <summary>
    /// The starter shop button counts as shown while any OpenShopButton object exists.
    /// </summary>
    protected static bool StarterShown => Object.FindObjectOfType<DRATEREX.IAP.Overlay.Unity.OpenShopButton>() != null;
    protected static FactorySelectAnimal[] Animals => Object.FindObjectsOfType<FactorySelectAnimal>();
    protected static bool Waves(FactorySelectAnimal animal) => animal.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Wave");
}

public class FactoryTests : FactoryTest
{
    [Fact]
    public void TitleAndEnter_TheTitleInTheDevicesLanguage_EnterBringsTheBubblesAndLaterHome_HomeGoesBack_TheParentsPageSkipsTheTitle()
    {
        // Set before Start so the title texture is chosen from it; the rule tests below show
        // Norwegian maps to the German title.
        Application.systemLanguage = SystemLanguage.Norwegian;
        Start();
        Assert.Equal("German", Object.FindObjectOfType<MeshRenderer>().material.mainTexture.name);
        Assert.Equal("Title", Splash);
        Assert.False(HomeButton.gameObject.activeSelf);

        Tap("EnterButton");
        Assert.Equal("Entered", Splash);
        Assert.True(FactorySelectSounds.IsSoundPlaying("Popup1"));
        // Bubbles reach full size within one second of entering, but the home button only appears
        // during the second second.
        EngineHost.Run(1f);
        Assert.Equal(Vector3.one, Bubble(SceneType.winegum).Bubble.localScale);
        Assert.False(HomeButton.gameObject.activeSelf);
        EngineHost.Run(1f);
        Assert.True(HomeButton.gameObject.activeSelf);

        // The home button takes the screen back to the title and shrinks the bubbles to zero
        // again.
        ParentsLockTestKit.Tap(HomeButton);
        EngineHost.Run(1f);
        Assert.Equal("Title", Splash);
        Assert.Equal(Vector3.zero, Bubble(SceneType.winegum).Bubble.localScale);

        // Coming back from the parents' page, the flag makes the reloaded screen open already
        // entered, and the screen clears the flag once it has used it.
        GameScene.backFromCP = true;
        SceneLoader.LoadScene(SceneType.factoryselect);
        // Two frames first, so the load is under way before the test waits for its loader object
        // to disappear.
        EngineHost.Step(2);
        Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<SceneLoader>() == null, 5f));
        Assert.Equal("Entered", Splash);
        Assert.False(GameScene.backFromCP);
    }

    [Fact]
    public void ChooseAFactory_ABubbleLoadsItsMachine_ALockedOneOpensTheStoreAtItsAccessPoint_NothingWhileTheStoreOpens()
    {
        Start();
        Tap("EnterButton");
        EngineHost.Run(2f);

        // Nothing is bought with the default store, so the chocolate bubble is locked and its tap
        // opens the store at the chocolate factory's access point, which the overlay logs by name.
        Tap(Bubble(SceneType.chocolate).transform.position);
        Assert.True(EngineHost.RunUntil(() => CandyFactoryIAPListener.IsOpening, 5f));
        Assert.Contains("Map_ChocolateFactory", Log.Last(line => line.Contains("Map_")));
        // While the store is opening, taps on bubbles are ignored, even on the free winegum one.
        Tap(Bubble(SceneType.winegum).transform.position);
        Assert.False(SceneLoader.IsLoading());

        // Once the store is hidden and no longer opening, the free bubble loads its scene and
        // plays the selection sound.
        IAP.HideStoreUI();
        Assert.True(EngineHost.RunUntil(() => !CandyFactoryIAPListener.IsOpening, 5f));
        Tap(Bubble(SceneType.winegum).transform.position);
        Assert.True(SceneLoader.IsLoading());
        Assert.Equal("winegum", SceneLoader.GetLoadingScene());
        Assert.True(FactorySelectSounds.IsSoundPlaying("StartScreenSelectionButton"));
    }

    [Fact]
    public void ABubbleHiddenByTheTitle_TakesNoTap_OnceShownTheSameTapChoosesTheFactory()
    {
        Start();
        // The bubble's position is taken while the title still hides it; the same point is tapped
        // before and after entering.
        var place = Bubble(SceneType.winegum).transform.position;
        Tap(place);
        Assert.False(SceneLoader.IsLoading());

        Tap("EnterButton");
        EngineHost.Run(2f);
        Tap(place);
        Assert.Equal("winegum", SceneLoader.GetLoadingScene());
    }

    [Fact]
    public void LockedFactories_ShowTheLockUntilBought_AndTheStarterShopButtonUnlessEntered()
    {
        // The paid store owns only the chocolate factory, so of the three bubbles in order only
        // chewinggum shows the lock.
        Plan("AndroidAmazon");
        new IapPaidStore(Prices(), Chocolate);
        Start();
        EngineHost.Run(2f);
        Assert.Equal(new[] { "chocolateBubble", "Lock", "winegumBubble" }, Scenes.FactoryBubbleScenes.Select(BubbleSprite));
        // The starter shop button shows on the title, hides once entered, and shows again after
        // going home.
        Assert.True(StarterShown);

        Tap("EnterButton");
        EngineHost.Run(2f);
        Assert.False(StarterShown);

        // Buying the gumball factory through the overlay unlocks the chewinggum bubble without
        // reloading the scene.
        IAP.PurchaseItem(Gumball);
        Assert.True(EngineHost.RunUntil(() => BubbleSprite(SceneType.chewinggum) == "chewinggumBubble", 5f));

        ParentsLockTestKit.Tap(HomeButton);
        EngineHost.Run(2f);
        Assert.True(StarterShown);
    }

    [Fact]
    public void Trucks_DriveToTheBoughtFactoriesOnly_LoadTheirBoxes_TheRailLifts_TheConveyorMoves()
    {
        Start();
        // Each factory's loading object has its box as the first child; a box scaled to zero on
        // any frame counts as delivered.
        var boxes = Scenes.FactoryBubbleScenes.ToDictionary(scene => scene, scene => GameObject.Find(scene + "Loading").transform.GetChild(0));
        var emptied = Scenes.FactoryBubbleScenes.ToDictionary(scene => scene, scene => false);
        var conveyor = Object.FindObjectOfType<FactorySelectConveyorAnimation>().GetComponent<Renderer>().material;
        var offset = conveyor.mainTextureOffset;
        // Runs 1200 frames and checks every box after each one; with nothing bought, only the
        // winegum factory, last in the order, gets its box emptied.
        for (int i = 0; i < 40 * 30; i++)
        {
            EngineHost.Step();
            foreach (var scene in Scenes.FactoryBubbleScenes) emptied[scene] |= boxes[scene].localScale == Vector3.zero;
        }
        Assert.Equal(new[] { false, false, true }, emptied.Values);
        // Over the same frames the conveyor texture scrolls along x by more than 10 units.
        Assert.True(conveyor.mainTextureOffset.x > offset.x + 10);

        var rail = Object.FindObjectOfType<FactorySelectRail>();
        Assert.All(new Component[] { rail, Object.FindObjectOfType<FactorySelectAnimalManager>() }, trigger => Assert.True(trigger.GetComponent<Collider>().isTrigger
            && (trigger.GetComponent<Rigidbody>() != null || GameObject.Find("Truck").GetComponent<Rigidbody>() != null))); // the engine sends trigger messages only then
        // Trigger messages are sent by hand instead of waiting for the truck to reach the rail:
        // entering lifts it, leaving lowers it again.
        rail.SendMessage("OnTriggerEnter", GameObject.Find("Truck").GetComponent<Collider>());
        Assert.True(rail.GetComponent<Animation>().IsPlaying("RailMoveUp"));
        rail.SendMessage("OnTriggerExit", GameObject.Find("Truck").GetComponent<Collider>());
        Assert.True(rail.GetComponent<Animation>().IsPlaying("RailMoveDown"));
    }

    [Fact]
    public void Trucks_OnceTheBundleIsBought_DriveToEveryFactory()
    {
        Plan("AndroidAmazon");
        // Owning the bundle unlocks both paid factories, so within 2700 frames all three boxes are
        // emptied.
        new IapPaidStore(Prices(), Bundle);
        Start();
        var boxes = Scenes.FactoryBubbleScenes.Select(scene => GameObject.Find(scene + "Loading").transform.GetChild(0)).ToArray();
        var emptied = new bool[3];
        for (int i = 0; i < 90 * 30; i++)
        {
            EngineHost.Step();
            for (int b = 0; b < 3; b++) emptied[b] |= boxes[b].localScale == Vector3.zero;
        }
        Assert.Equal(new[] { true, true, true }, emptied);
    }

    [Fact]
    public void Animals_AsManyAsThePurchasesAllow_WaveWhenTapped_AndAllWhenTheTruckPasses()
    {
        Start();
        EngineHost.Run(1f);
        // With no purchases three animals are active; buying the bundle later raises that to five.
        var present = Animals.Where(animal => animal.gameObject.activeSelf).ToArray();
        Assert.Equal(3, present.Length);

        // Tapped one unit along -z from the animal; only that animal waves and plays its own hello
        // sound.
        Tap(present[0].transform.position + Vector3.back);
        EngineHost.Run(0.6f);
        Assert.True(Waves(present[0]));
        Assert.False(Waves(present[1]));
        Assert.True(FactorySelectSounds.IsSoundPlaying(present[0].name + "Hello"));

        // The truck passing the animal manager makes every present animal wave.
        Object.FindObjectOfType<FactorySelectAnimalManager>().SendMessage("OnTriggerEnter", GameObject.Find("Truck").GetComponent<Collider>());
        EngineHost.Run(0.6f);
        Assert.All(present, animal => Assert.True(Waves(animal)));

        // With locks switched off, the screen's bought handler is called directly with the bundle,
        // as a completed purchase would call it.
        CandyFactoryIAPHelper.Instance.DsiableLocksTest = true;
        CandyFactoryIAPListener.OnItemBought(Bundle);
        Assert.Equal(5, Animals.Count(animal => animal.gameObject.activeSelf));
    }

    [Fact]
    public void Halloween_TheSceneAndItsDressing_LightningEvery10s_TheBatFlies_TheSpiderIsScaredWhenTapped()
    {
        // With the Halloween flag on, Start ends in the Halloween variant of the factory screen,
        // with lightning and the flying bat.
        DPRemoteSettings.IsHalloweenEventEnabled = true;
        Start();
        Assert.Equal("factoryselectHalloween", SceneManager.GetActiveScene().name);
        Assert.True(GameObject.Find("Lightning").GetComponent<ParticleSystem>().isPlaying);
        var bat = GameObject.Find("Bat");
        Assert.True(bat.GetComponent<Animation>().isPlaying);
        Assert.True(bat.GetComponent<SoundPlayer>().IsSoundPlaying("S_BatSqueek"));
        Assert.StartsWith("BatFly", bat.GetComponentInChildren<SpriteRenderer>().sprite.name);

        var spider = GameObject.Find("Spider");
        // The spider appears within 8 seconds; two seconds later it is tapped while idling.
        Assert.True(EngineHost.RunUntil(() => spider.GetComponent<SoundPlayer>().IsSoundPlaying("S_SpiderAppear"), 8f));
        EngineHost.Run(2f);
        Tap(spider.transform.position);
        Assert.False(spider.GetComponent<Spider>().IsInvoking("HideSpider")); // a tap hides it now, not again later
        // A tap shows the first tap frame and plays the squeak, and within 3 seconds the spider is
        // back at z 0.
        Assert.Equal("Tap0", spider.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(spider.GetComponent<SoundPlayer>().IsSoundPlaying("S_SpiderSqueek"));
        EngineHost.Run(3f);
        Assert.Equal(0f, spider.transform.localPosition.z, 3);

        // Each strike is found by waiting for the lightning sound to stop and then start again.
        // The two strike times must be 10 seconds apart, compared to one decimal place.
        Func<bool> lightning = () => FactorySelectSounds.IsSoundPlaying("S_Lightning");
        var strikes = new float[2];
        for (int i = 0; i < 2; i++)
        {
            Assert.True(EngineHost.RunUntil(() => !lightning(), 2f) && EngineHost.RunUntil(lightning, 11f));
            strikes[i] = Time.time;
        }
        Assert.Equal(10f, strikes[1] - strikes[0], 1);
    }

    [Fact]
    public void Halloween_TheSpiderTappedWhileItWalksIn_HidesWithoutIdlingAfterwards()
    {
        DPRemoteSettings.IsHalloweenEventEnabled = true;
        Start();
        var spider = GameObject.Find("Spider");
        Assert.True(EngineHost.RunUntil(() => spider.GetComponent<SoundPlayer>().IsSoundPlaying("S_SpiderAppear"), 8f));
        // Tapped as soon as the appear sound starts, while the spider is still walking in.
        Tap(spider.transform.position);
        EngineHost.Run(3.1f); // past the end of its walk in, and hidden
        Assert.False(spider.GetComponent<Spider>().IsInvoking("HideSpider"));
        // After the walk in, no hide is pending and the spider is back at z 0, so it does not go
        // on to idle.
        Assert.Equal(0f, spider.transform.localPosition.z, 3);
    }

    [Fact]
    public void DebugButtons_WithTheDebugConsoleOn_SwitchTheLocksOffAndOn_AndToggleTheHalloweenFlag()
    {
        Start();
        // Before the debug console is enabled, a click where the first debug button sits leaves
        // the chocolate bubble locked.
        EngineHost.ClickGui(new Vector2(70, 220));
        EngineHost.Step();
        Assert.Equal("Lock", BubbleSprite(SceneType.chocolate));

        DPMobileDebugConsoleController.EnableDebugging();
        // With debugging on, the three buttons stacked 50 pixels apart switch the locks off,
        // switch them back on, and turn the Halloween flag on.
        EngineHost.ClickGui(new Vector2(70, 220));
        EngineHost.Step();
        Assert.Equal("chocolateBubble", BubbleSprite(SceneType.chocolate));
        EngineHost.ClickGui(new Vector2(70, 270));
        EngineHost.Step();
        Assert.Equal("Lock", BubbleSprite(SceneType.chocolate));
        EngineHost.ClickGui(new Vector2(70, 320));
        EngineHost.Step();
        Assert.True(DPRemoteSettings.IsHalloweenEventEnabled);
    }

    [Fact]
    public void HomeButton_ATapPressesItThroughTheEventSystem_AndNotThe3DObjectsBehindIt()
    {
        Start();
        var taps = 0;
        // Counts every touch the winegum bubble receives through the 3D raycaster.
        Bubble(SceneType.winegum).GetComponent<DPRaycastReceiver>().OnTouch += hit => taps++;
        var place = Camera.main.WorldToScreenPoint(Bubble(SceneType.winegum).transform.position);
        // Moves the button over the bubble's screen point, converting pixels to the canvas by
        // adding the canvas root's position and subtracting half the screen size.
        HomeButton.transform.position = new Vector3(place.x, place.y) + HomeButton.transform.root.position - new Vector3(Screen.width, Screen.height) / 2f;
        CandyFactoryUI.ShowWholeButton();
        // The event system takes the tap: the button hides and the bubble behind it sees nothing.
        ParentsLockTestKit.Tap(HomeButton);
        Assert.Equal(0, taps);
        Assert.False(HomeButton.gameObject.activeSelf);
        ParentsLockTestKit.Tap(place); // the button is hidden now: the tap reaches the bubble
        Assert.Equal(1, taps);
    }
}

/// <summary>The rules the factory screen rests on: the title's language, the bundles, the shop.</summary>
public class FactoryRuleTests : IapTest
{
    [Theory]
    [InlineData(SystemLanguage.German, "German")]
    [InlineData(SystemLanguage.Norwegian, "German")]
    [InlineData(SystemLanguage.French, "English")]
    public void TheTitle_ShowsTheDeviceLanguage_NorwegianAsGerman_AnUnknownOneInEnglish(SystemLanguage device, string title)
    {
        Application.systemLanguage = device;
        // Only the factory scene is loaded, under the name Title, without starting the game; its
        // title texture follows the device language.
        EngineHost.AddScene("Title", () => Scenes.FactoryScene(false));
        SceneManager.LoadScene("Title");
        Assert.Equal(title, Object.FindObjectOfType<MeshRenderer>().material.mainTexture.name);
    }

    [Fact]
    public void Ownership_TheStandInStoreSellsNothing_TheShopOpensAtTheFactorysAccessPoint()
    {
        var helper = CandyFactoryIAPHelper.Instance;
        Launch();
        // Without a paid store, the default store sells nothing: IAP is on, chewinggum and
        // chocolate are purchasable, winegum is free, and nothing counts as bought.
        Assert.True(helper.IsIAPEnabled());
        Assert.Equal(new[] { SceneType.chewinggum, SceneType.chocolate }, helper.GetPurchasableSceneTypes());
        Assert.False(helper.IsIAPType(SceneType.winegum));
        Assert.False(helper.IsSceneTypePurchased(SceneType.chocolate));
        Assert.Equal(0, helper.GetPurchasedCount());

        // The chewinggum scene opens the shop at the gumball factory's access point, which is
        // logged by name.
        helper.OpenIAPShop(SceneType.chewinggum);
        Assert.True(EngineHost.RunUntil(() => Listener.Heard.Contains("open"), 5f));
        Assert.Contains(Log, line => line.Contains("Map_GumballFactory"));
    }

    [Theory]
    [InlineData(new[] { Chocolate }, new[] { SceneType.chocolate })]
    [InlineData(new[] { Bundle }, new[] { SceneType.chewinggum, SceneType.chocolate })]
    public void Ownership_WithAPaidStore_AFactoryOrABundleOfBoth(string[] owned, SceneType[] bought)
    {
        // One owned chocolate factory gives one bought scene, the bundle gives both, and only with
        // both is everything purchased.
        Plan("AndroidAmazon");
        new IapPaidStore(Prices(), owned);
        Launch();
        Assert.Equal(bought, CandyFactoryIAPHelper.Instance.GetPurchasedSceneTypes());
        Assert.Equal(bought.Length == 2, CandyFactoryIAPHelper.Instance.HasAllPurchased());
    }
}
