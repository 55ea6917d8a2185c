/*
 * Exercises the purchase overlay and its store module through the game's own entry points, with a
 * listener that records what the game is told. IapTest resets the module's statics, registers
 * every scene, adds an event system and switches logging on before each test. Launch then starts
 * the modules and waits for store setup, and Restart carries the saved files across an engine
 * reset to act as a new start on the same device. IapPaidStore replaces the billing service so
 * prices, owned items, purchases and failures are fixed by the test; without it the default store
 * sells nothing. The last tests call promises, loaders and the data merge directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRATEREX.Base;
using DRATEREX.Base.Caching.Services;
using DRATEREX.Base.EventAggregator;
using DRATEREX.IAP;
using DRATEREX.IAP.Overlay;
using DRATEREX.IAP.Overlay.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The game's side of the overlay: what the listener heard.</summary>
public class IapTestListener : IIAPListener
{
    /// <summary>
    /// Tests compare the whole list, so each event is kept in the order the overlay sent it.
    /// </summary>
    public readonly List<string> Heard = new List<string>();
    public void DoSetupCompleted() => Heard.Add("setup");
    public void DoToggleStoreUI(bool isOpen) => Heard.Add(isOpen ? "open" : "close");
    public void DoItemBought(string ID) => Heard.Add("bought " + ID);
}

/// <summary>
/// A paid store of the tests' own, set as the device's billing service: it sells at the prices given, owns
/// what it was told is owned (with a receipt) and pays every purchase, unless told to fail with a reason.
/// </summary>
public class IapPaidStore : IStoreController, IExtensionProvider
{
    /// <summary>
    /// Captured when the module sets up the store; purchases are answered through it, so
    /// InitiatePurchase needs setup first.
    /// </summary>
    private IStoreListener listener;
    private readonly Dictionary<string, string> prices;
    private readonly HashSet<string> owned;
    /// <summary>
    /// When set, every purchase fails with this reason and nothing becomes owned; null lets
    /// purchases through.
    /// </summary>
    public PurchaseFailureReason? FailWith;
    public ProductCollection products { get; private set; }

    public IapPaidStore(Dictionary<string, string> prices, params string[] owned)
    {
        this.prices = prices;
        this.owned = new HashSet<string>(owned);
        // Constructing the store installs it, so this must happen before Launch or Start; the last
        // store built wins.
        EngineHost.BillingService = (l, builder) =>
        {
            listener = l;
            products = new ProductCollection(builder.products.Select(Product).ToArray());
            l.OnInitialized(this, this);
        };
    }

    /// <summary>
    /// Every product the module defines needs a price in the dictionary, or the lookup throws;
    /// owned products carry a receipt naming their id, the others none.
    /// </summary>
    private Product Product(ProductDefinition definition) =>
        new Product(definition, new ProductMetadata { localizedTitle = definition.id, localizedPriceString = prices[definition.id] }, true,
            owned.Contains(definition.id) ? "receipt " + definition.id : null);

    public void InitiatePurchase(string productId)
    {
        var product = products.WithID(productId);
        if (FailWith != null) { listener.OnPurchaseFailed(product, FailWith.Value); return; }
        // The item becomes owned before the purchase is reported, so the product passed on already
        // carries its receipt.
        owned.Add(productId);
        listener.ProcessPurchase(new PurchaseEventArgs(Product(product.definition)));
    }

    /// <summary>
    /// No extensions are offered; default is null for the interfaces asked for.
    /// </summary>
    public T GetExtension<T>() where T : IStoreExtension => default;
}

/// <summary>
/// The overlay keeps its singletons in statics that outlive the engine's reset; each test starts them afresh,
/// with every scene registered, an event system and a listener set.
/// </summary>
public abstract class IapTest : BaseTest
{
    public const string Bundle = "com.zenletix.zenletixcandyfactory.fun.bundle01";
    public const string Chocolate = "com.zenletix.zenletixcandyfactory.fun.chocolatefactory";
    public const string Gumball = "com.zenletix.zenletixcandyfactory.fun.gumballfactory";
    /// <summary>
    /// The popup text the tests expect after a failed setup, a restore before setup and an unpaid
    /// purchase.
    /// </summary>
    public const string ConnectionMessage = "We had an issue connecting to the internet, please check your connection and try again.";

    protected readonly IapTestListener Listener = new IapTestListener();

    protected IapTest()
    {
        ResetModule();
        IAP.ToggleLog(true);
    }

    /// <summary>
    /// The statics are cleared before the listener is set, and scenes and the event system are
    /// ready before any launch.
    /// </summary>
    private void ResetModule()
    {
        StartPurchaseModuleAfresh();
        SetStatic(typeof(DRATEREX.Base.Language.DPBaseLanguageManager), "instance", null); // made again in this start's language
        // Set on the fresh module, so events reach this test's listener and not an earlier one.
        IAP.Listener = Listener;
        Scenes.RegisterAll();
        ParentsLockTestKit.AddEventSystem();
    }

    /// <summary>Runs frames until the condition holds, giving the game's worker threads (the cache) time between frames.</summary>
    protected static bool RunUntil(Func<bool> condition, float seconds) =>
        EngineHost.RunUntil(() => { if (condition()) return true; System.Threading.Thread.Sleep(5); return false; }, seconds);

    /// <summary>A new start of the game on this device: the engine and the modules afresh, the files kept.</summary>
    protected void Restart()
    {
        Dictionary<string, byte[]> files;
        var tries = 0;
        do
        {
            RunUntil(() => false, 0.5f); // the cache is written on a worker thread: the copy is taken once it is whole
            // Every saved file is read into memory with its path relative to the data folder. If
            // the cache JSON does not yet end in a closing brace, the copy is taken again, at most
            // ten times.
            files = Directory.GetFiles(Application.persistentDataPath, "*", SearchOption.AllDirectories)
                .ToDictionary(file => Path.GetRelativePath(Application.persistentDataPath, file), File.ReadAllBytes);
        } while (files.TryGetValue(Path.Combine("DPIAP", "cachedBackendData.json"), out var cache)
                 && !System.Text.Encoding.UTF8.GetString(cache).TrimEnd().EndsWith("}") && ++tries < 10);
        // After the reset the copied files are written back, folders first, so the next start
        // finds the same disk.
        EngineHost.Reset();
        foreach (var file in files)
        {
            var path = Path.Combine(Application.persistentDataPath, file.Key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, file.Value);
        }

        // Subscribed again, as the base constructor does after its own reset. The event aggregator
        // and cacher registry are cleared so no handler or cache from the previous start survives.
        Application.logMessageReceived += (message, stack, type) => Log.Add(message);
        SetStatic(typeof(DPBaseEventAggregator), "_events", new Dictionary<Type, object>());
        SetStatic(typeof(DPBaseCacherRegistry), "instance", null);
        ResetModule();
        // The listener forgets the first start's events, so assertions see only the new start's.
        Listener.Heard.Clear();
    }

    /// <summary>The store's prices: the bundle costs less than its two factories.</summary>
    protected static Dictionary<string, string> Prices() =>
        new Dictionary<string, string> { { Bundle, "$3.99" }, { Chocolate, "$2.99" }, { Gumball, "$2.99" } };

    /// <summary>The build's store: "AndroidAmazon" sells without receipt checks (the checks need the store's keys).</summary>
    protected static void Plan(string plan) => DPBase.Instance.RuntimeCoreData.buildInformationData.planName = plan;

    /// <summary>Launches the modules as the start does (the game asking for the store at once, if given), and waits until the store is set up.</summary>
    protected void Launch(bool waitForSetup = true, string openAt = null)
    {
        DPBase.Instance.LaunchUtilitiesAndModules();
        if (openAt != null)
        {
            // The modules load once the base's language has (at once in English).
            Assert.True(EngineHost.RunUntil(() => typeof(IAP).GetField("_iapInputProcessor", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null) != null, 5f));
            // The store is asked for only once the IAP entry point has its input processor again,
            // which StartPurchaseModuleAfresh had cleared. Asking before setup is why the listener
            // hears open before setup in several tests.
            IAP.ShowStoreUI(openAt);
        }
        // Without waiting for setup, one second is run so the overlay can load and show what it
        // has.
        if (waitForSetup) Assert.True(RunUntil(() => Listener.Heard.Contains("setup"), 20f));
        else EngineHost.Run(1f);
    }

    /// <summary>
    /// The as-cast gives null if the storage returns another kind of store screen.
    /// </summary>
    protected static UnityStoreUI Store => UnityEngine.Object.FindObjectOfType<UnityUIStorage>().GetStoreUI(true) as UnityStoreUI;

    /// <summary>
    /// Items are found by slot name under the scrolling container; which item sits in a slot
    /// depends on the access point opened.
    /// </summary>
    protected static UnityUIItem Item(string name) => Store.transform.Find("ScrollingCanvas/Viewport/Container/" + name).GetComponent<UnityUIItem>();

    /// <summary>
    /// Null when no message popup exists.
    /// </summary>
    protected static string PopupText() => UnityEngine.Object.FindObjectOfType<DPGenericMessagePopUpUI>()?.messageText.text;

    protected static void TapBuy(UnityUIItem item) => ParentsLockTestKit.Tap(item.transform.Find("BuyButton").GetComponent<UnityEngine.UI.Button>());
}

public class IapTests : IapTest
{
    [Fact]
    public void Start_LoadsTheOverlay_ShowsTheBackendData_SetsUpTheStore_AndTellsTheListener()
    {
        Launch();
        // A plain launch tells the listener only that setup completed; the store does not open by
        // itself.
        Assert.Equal(new[] { "setup" }, Listener.Heard);
        Assert.False(Store.OnScreen);
        Assert.Equal(Bundle, Item("LargeItem").ID);
        Assert.NotNull(GameObject.Find("ExclamationPoint"));
        Assert.False(Store.transform.Find("MenuBar/RestoreButton").gameObject.activeSelf); // restored from receipts on Google Play
        // The backend data is cached to disk during start.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "DPIAP/cachedBackendData.json")));
    }

    [Fact]
    public void Start_AFailedStoreSetup_ShowsItsPopup_AndRetries()
    {
        var setups = 0;
        // Every setup fails, so the retries can be counted.
        EngineHost.BillingService = (listener, builder) => { setups++; listener.OnInitializeFailed(InitializationFailureReason.AppNotKnown); };
        // Opened at the start access point before setup, so the store is on screen while its setup
        // has failed.
        Launch(false, "Start");
        Assert.True(Store.OnScreen);
        Assert.Equal(1, setups);
        Assert.True(RunUntil(() => PopupText() == ConnectionMessage, 2f));
        // Four more seconds bring exactly one retry, and the listener never hears setup.
        EngineHost.Run(4f);
        Assert.Equal(2, setups);
        Assert.DoesNotContain("setup", Listener.Heard);
    }

    [Fact]
    public void Start_WithTheCacheUnwritable_StillSetsUpTheStore_AndRetriesTheSetupWhoseSaveFailed()
    {
        Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "DPIAP/cachedBackendData.json")); // a folder where the file goes
        Launch();
        // The save fails, and the setup whose save failed runs once more within 4.5 seconds, so it
        // is logged twice in all.
        EngineHost.Run(4.5f);
        Assert.Equal(2, Log.Count(line => line.Contains("Setup IAP Base.")));
    }

    [Fact]
    public void StoreSetup_AfterAFailure_ASecondSetupTriesAgain()
    {
        var setups = 0;
        EngineHost.BillingService = (listener, builder) => { setups++; listener.OnInitializeFailed(InitializationFailureReason.AppNotKnown); };
        // Sets up with a one-item database of its own, without the overlay. After a failure,
        // calling Setup again goes back to the billing service.
        var database = new DRATEREX.IAP.Base.IAPItemDatabase();
        database.AddItem(new DRATEREX.IAP.Base.BaseItemData(Chocolate, string.Empty, 1, Chocolate));
        var setup = new DRATEREX.IAP.Base.SetupAction(DRATEREX.Deploy.Runtime.BuildChecker.GetPlatform(), database);
        setup.Setup();
        EngineHost.Run(0.1f);
        setup.Setup();
        EngineHost.Run(0.1f);
        Assert.Equal(2, setups);
    }

    [Fact]
    public void Ownership_AnswersFromTheStoreOnceSetUp_AndFromTheDiskBefore()
    {
        // Before any launch nothing is owned.
        Assert.False(IAP.HasPurchasedItem(Chocolate));
        Plan("AndroidAmazon");
        new IapPaidStore(Prices(), Chocolate);
        Launch();
        Assert.True(IAP.HasPurchasedItem(Chocolate));
        Assert.False(IAP.HasPurchasedItem(Gumball));

        // After Restart the modules are not launched again, so the answers come from the saved
        // files.
        Restart();
        Assert.True(IAP.HasPurchasedItem(Chocolate));
        Assert.False(IAP.HasPurchasedItem(Bundle));
    }

    [Fact]
    public void Persistence_TheItemsAndTheBackendDataSurviveARestart_AndAlteredItemsAreDetected()
    {
        Plan("AndroidAmazon");
        new IapPaidStore(Prices(), Gumball);
        Launch();

        Restart();
        PointBackendAt(null);
        // Started again with no backend and the store opened at the gumball access point before
        // setup; the saved items still fill the large slot and grey it.
        Launch(false, "Map_GumballFactory");
        Assert.True(RunUntil(() => Item("LargeItem").ID == Gumball, 5f));
        Assert.True(Item("LargeItem").GreyedOut);
        Assert.True(IAP.HasPurchasedItem(Gumball));

        var file = Path.Combine(Application.persistentDataPath, "DPIAP/itemDatabase.dat");
        // Marks every unbought item as bought in the saved database. On the next start this is
        // detected: the bundle is not owned and the game asks to quit.
        File.WriteAllText(file, File.ReadAllText(file).Replace("\"IsBought\": false", "\"IsBought\": true"));
        Restart();
        Assert.False(IAP.HasPurchasedItem(Bundle));
        Assert.True(EngineHost.QuitRequested);
    }
}

public class IapStoreTests : IapTest
{
    private static Vector2 ShopButton => ParentsLockTestKit.ScreenOf(UnityEngine.Object.FindObjectOfType<OpenShopButton>());

    [Fact]
    public void StarterButton_AskedBeforeTheOverlayLoaded_ComesInOnceItHas_AndGoesOutOnRequest()
    {
        DPBase.Instance.LaunchUtilitiesAndModules();
        // Asked for right after the modules launch, before the overlay has loaded; two seconds
        // later the button is in place at (912, 84).
        IAP.ShowStarterUI();
        EngineHost.Run(2f);
        Assert.Equal(new Vector2(912, 84), ShopButton);

        IAP.HideStarterUI();
        // The button is gone within 1.1 seconds of the hide request.
        EngineHost.Run(1.1f);
        Assert.Null(UnityEngine.Object.FindObjectOfType<OpenShopButton>());
    }

    [Fact]
    public void OpenAndClose_FromTheStarterButton_ShowsThatAccessPointsItemsInOrder_OwnedOnesGreyed_WithTheirImages()
    {
        Plan("AndroidAmazon");
        new IapPaidStore(Prices(), Chocolate);
        Launch();
        IAP.ShowStarterUI();
        EngineHost.Run(1.1f);
        IAPModuleProxy.SetModuleOnScreen(true); // as when another overlay is on screen
        // With another overlay on screen, showing the store does nothing; the flag is cleared
        // before the real tap.
        IAP.ShowStoreUI("Start");
        Assert.False(Store.OnScreen);
        IAPModuleProxy.SetModuleOnScreen(false);

        // The starter button opens the store, and the listener hears open after setup.
        ParentsLockTestKit.Tap(ShopButton);
        Assert.True(Store.OnScreen);
        Assert.Equal(new[] { "setup", "open" }, Listener.Heard);
        var items = new[] { Item("LargeItem"), Item("SmallItem1"), Item("SmallItem2") };
        Assert.Equal(new[] { Bundle, Chocolate, Gumball }, items.Select(item => item.ID));
        // With only chocolate owned, the bundle and the chocolate item are greyed and the gumball
        // item is not; the data merge test gives the same bundle outcome at these prices.
        Assert.Equal(new[] { true, true, false }, items.Select(item => item.GreyedOut));
        Assert.True(RunUntil(() => items.All(item => item.Image.ImageContent != null), 3f));

        EngineHost.Run(1f);
        ParentsLockTestKit.Tap("CloseButton");
        Assert.False(Store.OnScreen);
        // Closing unloads the item images, so each sprite is left without its texture.
        Assert.All(items, item => Assert.True(((Sprite)item.Image.ImageContent).texture == null));
        Assert.Equal(new[] { "setup", "open", "close" }, Listener.Heard);
        EngineHost.Run(1.1f);
        // The starter button comes back after the store closes.
        Assert.Equal(new Vector2(912, 84), ShopButton);
    }
}

public class IapPurchaseTests : IapTest
{
    /// <summary>
    /// Thirty years before the current year, old enough to pass the parents lock.
    /// </summary>
    private static readonly int AdultYear = DateTime.Today.Year - 30;

    private static void BuyPassingTheLock(UnityUIItem item)
    {
        TapBuy(item);
        Assert.True(DPParentsLock.DPParentsLockManager.IsActiveAndVisible);
        // While the lock is on screen every raycaster of the store is off, so taps cannot reach
        // the store behind it.
        Assert.False(Store.GetComponentsInChildren<UnityEngine.UI.GraphicRaycaster>().Any(raycaster => raycaster.enabled));
        ParentsLockTestKit.EnterYear(AdultYear);
        EngineHost.Run(1.1f);
    }

    [Fact]
    public void Buy_ThroughTheParentsLock_TheStandInStoreDoesNotPay_TheItemStaysLocked_AndTheFailureIsShown()
    {
        // Opened before setup with the default store, so the listener hears open before setup, the
        // purchase fails with the connection popup and nothing becomes owned.
        Launch(true, "Map_GumballFactory");
        BuyPassingTheLock(Item("LargeItem"));
        Assert.Equal(ConnectionMessage, PopupText());
        Assert.False(Item("LargeItem").GreyedOut);
        Assert.False(IAP.HasPurchasedItem(Gumball));
        Assert.Equal(new[] { "open", "setup" }, Listener.Heard);
    }

    [Fact]
    public void Buy_WithAPaidStore_TheBundleAndItsItemsAreOwned_Greyed_AndSaved_ACancelShowsNothing()
    {
        Plan("AndroidAmazon");
        // A cancelled purchase shows no popup and leaves the item buyable.
        var store = new IapPaidStore(Prices()) { FailWith = PurchaseFailureReason.UserCancelled };
        Launch(true, "Map_GumballFactory");
        BuyPassingTheLock(Item("LargeItem"));
        Assert.Null(PopupText());
        Assert.False(Item("LargeItem").GreyedOut);

        store.FailWith = null;
        // At the gumball access point the bundle sits in the first small slot and the large slot
        // holds the gumball factory, which the bundle includes, so both grey after buying it.
        Assert.Equal(Bundle, Item("SmallItem1").ID);
        BuyPassingTheLock(Item("SmallItem1"));
        Assert.Null(PopupText());
        Assert.True(Item("SmallItem1").GreyedOut && Item("LargeItem").GreyedOut);
        Assert.Equal(new[] { "open", "setup", "bought " + Bundle }, Listener.Heard);
        // The bought bundle is still owned after a new start.
        Restart();
        Assert.True(IAP.HasPurchasedItem(Bundle));
    }

    [Fact]
    public void Restore_BeforeTheStoreIsSetUp_ShowsRestoreFailed_AfterwardsAsksTheStore()
    {
        // The platform is switched to iOS before launch; the test then taps the store's restore
        // button.
        DPBase.Instance.RuntimeCoreData.buildInformationData.platform = "iOS";
        PointBackendAt(null);
        Launch(false, "Start");
        // A restore before setup shows the connection popup, which OK closes.
        ParentsLockTestKit.Tap("RestoreButton");
        Assert.Equal(ConnectionMessage, PopupText());
        ParentsLockTestKit.Tap("OkButton");

        // Once a backend is reachable the store sets up within 10 seconds, and a restore shows no
        // popup; with nothing bought, the bundle stays unowned.
        PointBackendAt(Server.Address);
        Assert.True(RunUntil(() => Listener.Heard.Contains("setup"), 10f));
        ParentsLockTestKit.Tap("RestoreButton");
        Assert.Null(PopupText());
        Assert.False(IAP.HasPurchasedItem(Bundle));
    }
}

public class IapRulesTests : IapTest
{
    [Fact]
    public void Offline_TheStoreShowsTheNoInternetIndicator_ItsLoadingCircle_AndALocalisedPopup_AndToggleLogSilencesTheLog()
    {
        Application.systemLanguage = SystemLanguage.German;
        // A German device language and a language manager made again, so the popup text comes out
        // in German.
        SetStatic(typeof(DRATEREX.Base.Language.DPBaseLanguageManager), "instance", null);
        PointBackendAt(null);
        // With logging off before launch, nothing from the IAP logger reaches the log.
        IAP.ToggleLog(false);
        Launch(false, "Start");
        Assert.True(RunUntil(() => PopupText() != null, 12f));
        Assert.StartsWith("Wir hatten ein Problem mit der Internetverbindung.", PopupText());
        Assert.NotNull(GameObject.Find("NoInternetIndicator"));
        Assert.True(Store.transform.Find("MenuBar/LoadingCircle").gameObject.activeSelf);
        Assert.False(Logged("IAPLogger"));

        IAP.ToggleLog(true);
        // Switched back on, the next attempt to download the backend data within 4.5 seconds is
        // logged.
        EngineHost.Run(4.5f);
        Assert.True(Logged("Download backend iap data from internet"));
        // Cleared again so the German manager does not carry into later tests.
        SetStatic(typeof(DRATEREX.Base.Language.DPBaseLanguageManager), "instance", null);
    }

    [Fact]
    public void Promises_HandlersOnASettledOneRunAtOnce_AThrowRejects_ARejectionReachesTheCatch_AllKeepsTheOrder()
    {
        var seen = new List<string>();
        var settled = new DRATEREX.IAP.Promises.Promise<int>();
        settled.Resolve(2);
        // A second Resolve on a settled promise is ignored, so the handlers see 2.
        settled.Resolve(3);
        // Trace: then 2 is recorded and 2 is passed on, times 10 gives 20, which throws; the next
        // Then is skipped and Catch gets the message. All of it runs at once because the promise
        // is already settled.
        settled.Then(v => seen.Add("then " + v)).Then(v => v * 10)
            .Then(v => { if (v == 20) throw new InvalidOperationException("twenty"); })
            .Then(v => seen.Add("skipped")).Catch(e => seen.Add("caught " + e.Message));
        var inner = new DRATEREX.IAP.Promises.Promise();
        // A Then that returns a promise waits for it, so after inner stays pending until inner
        // resolves.
        settled.Then(v => (DRATEREX.IAP.Promises.IPromise)inner).Then(() => seen.Add("after inner"));
        var message = new DRATEREX.IAP.Promises.Promise<string>();
        var ok = new DRATEREX.IAP.Promises.Promise<string>();
        DRATEREX.IAP.Promises.Promise<string>.All(message, ok).Then(all => seen.Add(string.Join(",", all)));
        // ok resolves first, yet the result reads message,OK in argument order, and only once both
        // have resolved.
        ok.Resolve("OK");
        Assert.Equal(new[] { "then 2", "caught twenty" }, seen);

        inner.Resolve();
        message.Resolve("message");
        Assert.Equal(new[] { "then 2", "caught twenty", "after inner", "message,OK" }, seen);
    }

    [Fact]
    public void InternetLoad_AFetchAlreadySettled_AnswersEveryForcedRefresh()
    {
        DPBaseProxy.Instance.DoModuleInitialized();
        // The module is marked initialized and the backend data published before any load, so the
        // fetch is already settled.
        DPBaseEventAggregator.GetEvent<OnIAPReceiveDataEvent>().Publish(DRATEREX.IAP.Overlay.Data.IAPSerializer.ConvertToJson(Backend("")));
        var loader = new IAPDataLoader();
        var answers = new List<DRATEREX.IAP.Overlay.Data.LoadingError>();
        // Both forced refreshes are answered from the settled fetch, without error.
        loader.LoadFromInternet(DPBaseProxy.Instance, true).Then(result => answers.Add(result.LoadingError));
        loader.LoadFromInternet(DPBaseProxy.Instance, true).Then(result => answers.Add(result.LoadingError));
        Assert.Equal(new[] { DRATEREX.IAP.Overlay.Data.LoadingError.None, DRATEREX.IAP.Overlay.Data.LoadingError.None }, answers);
    }

    /// <summary>
    /// Records only whether a load is in progress, so the test can see when loading ends.
    /// </summary>
    private class TestImage : DRATEREX.IAP.Overlay.UI.IUIImage
    {
        public string ImageURL { get; set; }
        public object ImageContent { get; set; }
        public bool Loading;
        public void InformLoadStarted() => Loading = true;
        public void InformLoadEnded() => Loading = false;
        public void Initialize() { }
        public void Show() { }
        public void Hide() { }
    }

    /// <summary>Downloads when the test settles Web; the disk fails each URL once, then serves it.</summary>
    private class TestSpriteLoader : DRATEREX.IAP.Overlay.ISpriteLoader, DRATEREX.IAP.Overlay.ITimer
    {
        public readonly DRATEREX.IAP.Promises.Promise Web = new DRATEREX.IAP.Promises.Promise();
        private readonly List<string> _diskFailed = new List<string>();
        /// <summary>
        /// Always reported cached, so the loader goes to disk.
        /// </summary>
        public bool IsCached(string imageURL) => true;
        public DRATEREX.IAP.Promises.IPromise<DRATEREX.IAP.Overlay.Data.ImageData> LoadSpriteFromDisk(string imageURL)
        {
            var promise = new DRATEREX.IAP.Promises.Promise<DRATEREX.IAP.Overlay.Data.ImageData>();
            // For each URL, the first disk load rejects with an IOException and later ones resolve
            // with content "sprite".
            if (_diskFailed.Contains(imageURL)) promise.Resolve(new DRATEREX.IAP.Overlay.Data.ImageData("sprite", imageURL));
            else { _diskFailed.Add(imageURL); promise.Reject(new IOException("unreadable")); }
            return promise;
        }
        /// <summary>
        /// Every web load shares one promise, so one Resolve ends every download at once.
        /// </summary>
        public DRATEREX.IAP.Promises.IPromise LoadSpriteFromWeb(string imageURL) => Web;
        public void Unload(object imageContent) { }
        /// <summary>
        /// Calls back at once instead of waiting.
        /// </summary>
        public int WaitSeconds(float seconds, Action onTimeOver) { onTimeOver(); return 0; }
        public void Stop(int id) { }
    }

    [Fact]
    public void ItemImages_AFailedDiskLoadDoesNotBlockTheNext_AndOneDownloadEndsEveryItemWaitingOnItsURL()
    {
        var sprites = new TestSpriteLoader();
        var loader = new DRATEREX.IAP.Overlay.UI.ItemImageLoader(sprites, sprites);
        // The first disk load for a.png fails. After the download settles, a second image with the
        // same URL is served from disk, so the failure did not block it.
        loader.LoadFromDiskFor(new TestImage { ImageURL = "a.png" });
        sprites.Web.Resolve();
        var again = new TestImage { ImageURL = "a.png" };
        loader.LoadFromDiskFor(again);
        Assert.Equal("sprite", again.ImageContent);

        sprites = new TestSpriteLoader();
        loader = new DRATEREX.IAP.Overlay.UI.ItemImageLoader(sprites, sprites);
        var items = new[] { new TestImage { ImageURL = "b.png" }, new TestImage { ImageURL = "b.png" } };
        // Two images wait on the same URL; a single resolve of the download ends loading for both.
        foreach (var item in items) loader.LoadFromWebFor(item, false);
        sprites.Web.Resolve();
        Assert.All(items, item => Assert.False(item.Loading));
    }

    [Fact]
    public void Button_WithoutALabel_TakesItsData()
    {
        var button = new GameObject("Button").AddComponent<UnityButton>();
        // The private foreground image is given by reflection before Initialize runs.
        typeof(UnityButton).GetField("_buttonForground", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(button, button.gameObject.AddComponent<UnityEngine.UI.Image>());
        button.Initialize();
        // Data without a label; LabelData must return the same object on each read.
        button.ButtonData = new DRATEREX.IAP.Overlay.Data.ButtonData();
        Assert.Same(button.ButtonData.LabelData, button.ButtonData.LabelData);
    }

    /// <summary>
    /// The bundle includes both factories; only its price varies between tests.
    /// </summary>
    private static DRATEREX.IAP.Overlay.Data.IAPBackendData Backend(string bundlePrice) => new DRATEREX.IAP.Overlay.Data.IAPBackendData
    {
        BackendItemDatas = new[]
        {
            new DRATEREX.IAP.Overlay.Data.BackendItemData { ID = Bundle, Price = bundlePrice, BundleIncludedItems = new[] { Chocolate, Gumball } },
            new DRATEREX.IAP.Overlay.Data.BackendItemData { ID = Chocolate }, new DRATEREX.IAP.Overlay.Data.BackendItemData { ID = Gumball }
        }
    };

    /// <summary>
    /// A non-consumable store item with the given price and bought state.
    /// </summary>
    private static DRATEREX.IAP.Base.BaseItemData StoreItem(string id, string price, bool bought)
    {
        var item = new DRATEREX.IAP.Base.BaseItemData(id, price, ProductType.NonConsumable, id);
        item.SetItemBought(bought);
        return item;
    }

    [Fact]
    public void DataMerge_TakesTheStoresPricesAndOwnership_ABoughtBundleOwnsItsItems_ABundleCheaperThanItsUnownedItemsIsOwned()
    {
        var bundleBought = Backend("");
        // The store's price strings are taken as they are, whatever their format, and a bought
        // bundle marks both included items bought.
        DataSynchronizer.SynchronizeData(new List<DRATEREX.IAP.Base.BaseItemData>
            { StoreItem(Bundle, "$3.99", true), StoreItem(Chocolate, "$2.99", false), StoreItem(Gumball, "2,99 €", false) }, bundleBought);
        Assert.Equal(new[] { "$3.99", "$2.99", "2,99 €" }, bundleBought.BackendItemDatas.Select(item => item.Price));
        Assert.All(bundleBought.BackendItemDatas, item => Assert.True(item.IsBought));

        // Chocolate owned, gumball not, and the bundle unbought at the given price.
        bool[] Owned(string bundlePrice)
        {
            var data = Backend("");
            DataSynchronizer.SynchronizeData(new List<DRATEREX.IAP.Base.BaseItemData>
                { StoreItem(Bundle, bundlePrice, false), StoreItem(Chocolate, "$2.99", true), StoreItem(Gumball, "$2.99", false) }, data);
            return data.BackendItemDatas.Select(item => item.IsBought).ToArray();
        }
        // At $3.99 the bundle counts as owned, at $2.50 or with no price it does not; chocolate
        // stays owned and gumball unowned in every case.
        Assert.Equal(new[] { true, true, false }, Owned("$3.99"));
        Assert.Equal(new[] { false, true, false }, Owned("$2.50"));
        Assert.Equal(new[] { false, true, false }, Owned(""));
    }
}
