/*
 * Drives the cross-promotion modules end to end on a stepped engine host. The constructor clears
 * saved settings and the cached backend state before every test. Each test then launches the base
 * platform or loads the startup scene, taps named canvas parts and checks the results: scene
 * loads, texts, animator states, web view URLs, volumes, saved settings and log lines.
 * CrossPromotionTestKit finds each module's canvas from the module type's name and an orientation
 * child, so every Part, Tap and Shown lookup depends on those hierarchy paths. Launch must finish
 * before any check on module UI, because it waits for the modules and their images to load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CpsConnector;
using DPParentsLock;
using DRATEREX.Base;
using DRATEREX.Base.Caching;
using DRATEREX.Base.EventAggregator;
using DRATEREX.Base.FullSerializer;
using DRATEREX.Base.GameSettings;
using DRATEREX.Base.GameSettings.Core;
using DRATEREX.Base.Language;
using DRATEREX.CrossPromotion;
using DRATEREX.CrossPromotion.Data;
using DRATEREX.CrossPromotion.Settings.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The cross-promotion modules' screens, as the player sees and taps them.</summary>
public static class CrossPromotionTestKit
{
    /// <summary>
    /// Finds the root object by the enum member's name, then its orientation child. Landscape is
    /// the default; pass "Portrait" on a portrait screen, where the landscape canvas is inactive.
    /// </summary>
    public static Transform Canvas(CPModuleType module, string orientation = "Landscape") => GameObject.Find(module.ToString()).transform.Find(orientation);

    /// <summary>
    /// The path is relative to the orientation child, for example "PromoButton/PopUp/Text". A wrong
    /// path makes Find return null, and the GetComponent call then throws.
    /// </summary>
    public static T Part<T>(CPModuleType module, string path) where T : Component => Canvas(module).Find(path).GetComponent<T>();

    /// <summary>
    /// Goes through the parents-lock kit's Tap, the same helper the About-us test uses directly on
    /// transforms.
    /// </summary>
    public static void Tap(CPModuleType module, string path) => ParentsLockTestKit.Tap(Part<Button>(module, path));

    /// <summary>
    /// Returns whichever UniWebView is in the scene, so read it just after the tap that opens a
    /// page.
    /// </summary>
    public static UniWebView WebView => UnityEngine.Object.FindObjectOfType<UniWebView>();

    /// <summary>
    /// Answers the lock with a year thirty before the current one; every caller then expects the
    /// locked action to go ahead.
    /// </summary>
    public static void PassParentsLock() => ParentsLockTestKit.EnterYear(DateTime.Today.Year - 30);

    /// <summary>
    /// Presses and releases Escape with one engine step after each change. The back handler sees a
    /// down frame and then an up frame, and the key is not left held for later steps.
    /// </summary>
    public static void PressBack()
    {
        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.Step();
        EngineHost.SetKey(KeyCode.Escape, false);
        EngineHost.Step();
    }

    /// <summary>The cross-promotion part of the backend's document.</summary>
    public static string BackendPart()
    {
        // Reads the backend server's embedded JSON resource and re-serialises only its
        // crosspromotionData object. That is the exact text the online test expects in CacheFile.
        using (var reader = new StreamReader(typeof(Backend.BackendServer).Assembly.GetManifestResourceStream("Backend.backend-data.json")))
            return fsJsonParser.Parse(reader.ReadToEnd()).AsDictionary["crosspromotionData"].ToString();
    }

    /// <summary>
    /// Tests write this file to seed offline data and read it back to prove online data was cached.
    /// </summary>
    public static string CacheFile => Application.persistentDataPath + "/CPBackendData.json";
}

/// <summary>
/// xUnit builds a new instance for each test, so the constructor's resets run before every test.
/// </summary>
public class CrossPromotionTests : BaseTest
{
    /// <summary>
    /// Scene names in load order since construction; the load-order checks filter out the IAP
    /// scene.
    /// </summary>
    private readonly List<string> loads = new List<string>();

    public CrossPromotionTests()
    {
        StartSettingsAfresh();
        // Clears the static parsed JSON through reflection and marks data as not local, so state
        // from an earlier test can't count as loaded data.
        CPBackendData.IsLocalBackendData = false;
        SetStatic(typeof(CPBackendData), "cpJsonData", null);
        CPLoader.SetIsModuleOnScreen = false;
        Scenes.RegisterAll();
        ParentsLockTestKit.AddEventSystem();
        // Records each loaded scene's name for the load-order assertions.
        SceneManager.sceneLoaded += (scene, mode) => loads.Add(scene.name);
    }

    /// <summary>The base platform launches its modules, as the startup scene has it, until the cached or (online) the backend's data is in.</summary>
    private void Launch(bool online = true)
    {
        // Offline sets a null backend address, so data can only come from a seeded cache file.
        PointBackendAt(online ? Server.Address : null);
        DPBase.Instance.LaunchUtilitiesAndModules();
        DPLogger.Enabled(true);
        // First waits, for up to two engine-seconds, until the manager exists and reports every
        // module loaded.
        Assert.True(EngineHost.RunUntil(() => CPManager.instance != null && CPManager.IsAllModuleLoaded(), 2f));
        // The image wait runs only when data can arrive: online, or offline with a cache file.
        // Online, it also waits for IsLocalBackendData to read false.
        if (online || File.Exists(CrossPromotionTestKit.CacheFile))
            Assert.True(EngineHost.RunUntil(() => CPDataManager.ImagesHasBeenLoaded && (!online || !CPBackendData.IsLocalBackendData), 5f));
        // Two more steps let the modules apply the data to their UI before the test asserts.
        EngineHost.Step(2);
    }

    /// <summary>
    /// Uses activeInHierarchy, so a part counts as hidden when any parent is inactive.
    /// </summary>
    private static bool Shown(CPModuleType module, string path) => CrossPromotionTestKit.Canvas(module).Find(path).gameObject.activeInHierarchy;

    /// <summary>
    /// Compares the current state on the Animator's base layer (index 0) with the enum member's
    /// name.
    /// </summary>
    private static bool Playing(CPModuleType module, CPAnimations state) =>
        GameObject.Find(module.ToString()).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state.ToString());

    [Fact]
    public void Start_LoadsCPMainAndItsModules_AndItsLanguage_FillsFromTheCachedData_AndReportsInitialised()
    {
        // With German as the system language, the SFX button reads "An", not an English label.
        Application.systemLanguage = SystemLanguage.German;
        // Seeds the cache with the host name swapped. The URL check at the end then proves the
        // cached data was used, not the server's.
        File.WriteAllText(CrossPromotionTestKit.CacheFile, CrossPromotionTestKit.BackendPart().Replace("promo.sample-studio", "promo.cached"));
        // Puts image bytes in the cacher under promo.png, so the offline promo button can get its
        // sprite without a download.
        DPBaseCacher.Instance.WriteToCache("CrossPromotion", "promo.png", Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg=="));
        // Subscribes before launch so the module-initialised event can't be missed.
        var initialised = new List<string>();
        DPBaseEventAggregator.GetEvent<OnModuleInitializedEvent>().Subscribe(initialised.Add);

        Launch(online: false);

        // Order matters: CPMain first, then the four module scenes.
        Assert.Equal(new[] { "CPMain", "CPAboutUs", "CpSettings", "CPPromo", "CPNews" }, loads.Where(scene => scene != Scenes.IapScene));
        Assert.Contains("DPCrosspromotion", initialised);
        Assert.True(CPManager.IsModuleLanguageLoaded());
        Assert.Equal("An", CrossPromotionTestKit.Part<Text>(CPModuleType.CpSettings, "SettingsPanel/Content/SFX/Button/ButtonText").text);
        Assert.NotNull(CrossPromotionTestKit.Part<Image>(CPModuleType.CPPromo, "PromoButton").sprite);
        CrossPromotionTestKit.Tap(CPModuleType.CPPromo, "PromoButton");
        // The cached host shows up in the opened URL.
        Assert.Equal("https://promo.cached.example/", CrossPromotionTestKit.WebView.CurrentUrl);
    }

    [Fact]
    public void BackendData_IsCached_ItsImagesFetchedAndCached_AndEachModuleShowsItsTextsImagesAndLinks()
    {
        Launch();

        // The cache file must equal the server's cross-promotion part text for text.
        Assert.Equal(CrossPromotionTestKit.BackendPart(), File.ReadAllText(CrossPromotionTestKit.CacheFile));
        // Matches by name prefix, so any suffix the cacher adds to stored files still passes.
        var cached = Directory.GetFiles(Application.persistentDataPath + "/DPBaseCacher", "*", SearchOption.AllDirectories).Select(Path.GetFileName).ToList();
        Assert.Contains(cached, name => name.StartsWith("promo.png"));
        Assert.Contains(cached, name => name.StartsWith("header.png"));
        Assert.NotNull(CrossPromotionTestKit.Part<Image>(CPModuleType.CPPromo, "PromoButton").sprite);
        Assert.Equal("New games!", CrossPromotionTestKit.Part<Text>(CPModuleType.CPPromo, "PromoButton/PopUp/Text").text);
        // With the backend's hide flags, the promo pop-up shows and the news pop-up stays hidden;
        // PopUps_AreHiddenWhenTheBackendSaysHide swaps both.
        Assert.True(Shown(CPModuleType.CPPromo, "PromoButton/PopUp"));
        Assert.Equal("News", CrossPromotionTestKit.Part<Text>(CPModuleType.CPNews, "NewsButton/Bubble/Text").text);
        Assert.False(Shown(CPModuleType.CPNews, "PopUp"));
        Assert.Equal("About us", CrossPromotionTestKit.Part<Text>(CPModuleType.CPAboutUs, "AboutUsPanel/HeaderText").text);
        Assert.NotNull(CrossPromotionTestKit.Part<Image>(CPModuleType.CPAboutUs, "AboutUsPanel/Header").sprite);
        Assert.Equal("Sign up", CrossPromotionTestKit.Part<Text>(CPModuleType.CPAboutUs, "AboutUsPanel/NewsletterBlock/NewsletterBlockButton/ButtonText").text);
        // Unity names an instantiated copy "(Clone)", so this proves the data created at least one
        // social button.
        Assert.NotNull(CrossPromotionTestKit.Canvas(CPModuleType.CPAboutUs).Find("AboutUsPanel/SocialButtons/SocialButton(Clone)"));
    }

    [Fact]
    public void Buttons_AnimateInAndOut_ShowAndHideAtOnce_AndTheAdsSettingHidesThem()
    {
        Launch();
        var modules = new[] { CPModuleType.CPPromo, CPModuleType.CPNews };
        // Each action must bring both promo and news animators to its state within two steps. The
        // pairs run in order, so each one starts from the state the previous one left.
        foreach (var (act, state) in new (Action, CPAnimations)[] { (CPController.AnimateCrossPromotionIn, CPAnimations.AnimateIn), (CPController.AnimateCrossPromotionOut, CPAnimations.AnimateOut),
                     (CPController.HideCrossPromotionInstant, CPAnimations.Hide), (CPController.ShowCrossPromotionInstant, CPAnimations.Show) })
        {
            act();
            EngineHost.Step(2);
            Assert.All(modules, module => Assert.True(Playing(module, state)));
        }
        // About-us is expected in Show after all four calls.
        Assert.True(Playing(CPModuleType.CPAboutUs, CPAnimations.Show));
        Assert.Same(GameObject.Find("CPPromo").GetComponent<Animator>(), GameObject.Find("CPPromo").GetComponent<CPAnimationModule>().GetAnimator());

        // Turning the ADS setting off puts both buttons in Hide at once, with no step in between.
        DPGameSettingsController.ChangeModuleState(DPGameSettingsModuleType.ADS, false);
        Assert.All(modules, module => Assert.True(Playing(module, CPAnimations.Hide)));
    }

    /// <summary>
    /// Passes if PlayAnimation throws nothing on a lone CPAnimationModule that has no Animator or
    /// module beside it.
    /// </summary>
    [Fact]
    public void AnimationModule_WithoutAModuleBeside_IgnoresAPlayRequest() =>
        new GameObject("Animated").AddComponent<CPAnimationModule>().PlayAnimation(CPAnimations.Show);

    [Fact]
    public void PromoPage_ShowsTheWebViewAndItsLoadingOverlay_SilencesTheGame_PageTapsGoThroughTheParentsLock_AndBackCloses()
    {
        Launch();
        CrossPromotionTestKit.Tap(CPModuleType.CPPromo, "PromoButton");
        var webView = CrossPromotionTestKit.WebView;
        Assert.Equal("https://promo.sample-studio.example/", webView.CurrentUrl);
        // Opening the page shows the loading overlay and sets music and sound to zero.
        Assert.True(CPWebViewLoadingOverlay.Instance.IsVisible);
        Assert.Equal(0f, AudioVolumeControl.getMusicVolume());
        Assert.Equal(0f, AudioVolumeControl.getSoundVolume());

        // Simulates a successful load. The overlay outlasts it and is gone only after the
        // 3.1-second run.
        webView.PageLoaded(true);
        Assert.True(webView.IsShown);
        EngineHost.Run(3.1f);
        Assert.False(CPWebViewLoadingOverlay.Instance.IsVisible);

        // The uniwebview scheme's host names the tap type and the query carries bundle, tile,
        // category and store URL. The page hides while the parents lock asks.
        webView.PageNavigated("uniwebview://CrossPromoNormalBuyTap?BundleIdentifier=com.example.game2&TileID=3&CategoryID=1&Url=https://store.example/app/2");
        Assert.False(webView.IsShown);
        Assert.True(DPParentsLockManager.IsActiveAndVisible);
        CrossPromotionTestKit.PassParentsLock();
        // After the lock, the store URL opens and the event is logged with the query fields in
        // order, without the Url.
        Assert.True(Logged("OpenURL: https://store.example/app/2"));
        Assert.True(Logged("Flurry logEvent: CrossPromo_NormalBuyTap BundleIdentifier=com.example.game2 TileID=3 CategoryID=1"));
        Assert.True(webView.IsShown);

        EngineHost.Run(1.5f);
        // Back closes the page, music returns to 1 and the SFX setting stays on.
        CrossPromotionTestKit.PressBack();
        Assert.False(webView.IsShown);
        Assert.Equal(1f, AudioVolumeControl.getMusicVolume());
        Assert.True(DPGameSettingsController.GetModuleStatus(DPGameSettingsModuleType.SFX));
    }

    [Fact]
    public void PromoPage_LeftBeforeItsLoadingOverlayHides_KeepsTheUsersSoundChoices()
    {
        Launch();
        CPSettingsManager.ShowSettings();
        // Music is switched off in settings before the page opens.
        CrossPromotionTestKit.Tap(CPModuleType.CpSettings, "SettingsPanel/Content/MUSIC/Button");
        CrossPromotionTestKit.Tap(CPModuleType.CpSettings, "SettingsPanel/SettingsBack");
        CrossPromotionTestKit.Tap(CPModuleType.CPPromo, "PromoButton");
        CrossPromotionTestKit.WebView.PageLoaded(true);
        // Back comes before the overlay's hide time, then 4 seconds run past it. Volumes must come
        // back as the user left them, sound 1 and music 0, not both 1.
        CrossPromotionTestKit.PressBack();
        EngineHost.Run(4f);

        Assert.False(CPWebViewLoadingOverlay.Instance.IsVisible);
        Assert.Equal((1f, 0f), (AudioVolumeControl.getSoundVolume(), AudioVolumeControl.getMusicVolume()));
        // The saved settings JSON keeps the same choices.
        Assert.Contains("\"sfxEnabled\":true,\"musicEnabled\":false", PlayerPrefs.GetString("settings"));
    }

    [Fact]
    public void NewsPage_OpensTheNewsWebView_AndLogsTheVideoTaps()
    {
        Launch();
        CrossPromotionTestKit.Tap(CPModuleType.CPNews, "NewsButton");
        var webView = CrossPromotionTestKit.WebView;
        Assert.Equal("https://news.sample-studio.example/", webView.CurrentUrl);
        webView.PageLoaded(true);
        // A video tap inside the news page is logged with its tile ID, and the page stays shown.
        webView.PageNavigated("uniwebview://NewsPageVideoTap?TileID=7");

        Assert.True(webView.IsShown);
        Assert.True(Logged("Flurry logEvent: NewsPage_Enter"));
        Assert.True(Logged("Flurry logEvent: NewsPage_VideoTap TileID=7"));
    }

    /// <summary>The game started as the startup scene does, up to the factory screen with the modules' data in and the store's starter shown.</summary>
    private static void StartToTheFactoryScreen()
    {
        // Runs the real startup flow instead of Launch.
        SceneManager.LoadScene(nameof(SceneType.Startup_Default));
        // Waits up to 20 seconds for factoryselect with modules, images and the store listener all
        // ready.
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == nameof(SceneType.factoryselect) && CPManager.IsAllModuleLoaded()
            && CPDataManager.ImagesHasBeenLoaded && CandyFactoryIAPListener.IsSetup, 20f));
        ParentsLockTestKit.AddEventSystem(); // the game's is the starter's, kept across loads
        EngineHost.Run(2f);
    }

    /// <summary>
    /// Both sizes are landscape, at 4:3 and 16:10.
    /// </summary>
    [Theory]
    [InlineData(1024, 768)]
    [InlineData(1280, 800)]
    public void AboutUs_FromTheStart_BehindTheParentsLock_EachButtonTakesItsTap_TheLinksSocialButtonsAndSettingsOpen_AndItsButtonCloses(int width, int height)
    {
        (Screen.width, Screen.height) = (width, height);
        StartToTheFactoryScreen();
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<DRATEREX.IAP.Overlay.Unity.OpenShopButton>());
        // The first tap only raises the lock; the panel opens after the lock is passed.
        CrossPromotionTestKit.Tap(CPModuleType.CPAboutUs, "AboutUsButton");
        Assert.False(Shown(CPModuleType.CPAboutUs, "AboutUsPanel"));
        CrossPromotionTestKit.PassParentsLock();
        Assert.True(Shown(CPModuleType.CPAboutUs, "AboutUsPanel"));
        EngineHost.Run(1.1f);

        var panel = CrossPromotionTestKit.Canvas(CPModuleType.CPAboutUs).Find("AboutUsPanel");
        // Inactive children are skipped, so only the shown social buttons count.
        var socials = panel.Find("SocialButtons").Cast<Transform>().Where(button => button.gameObject.activeSelf).ToList();
        Assert.Equal(2, socials.Count);
        // Five fixed links by path, then the two active social buttons zipped with their URLs in
        // sibling order.
        foreach (var (button, url) in new[] { ("PrivacyPolicy", "https://sample-studio.example/privacy"), ("Support", "https://support.sample-studio.example/"),
                     ("NewsletterBlock/NewsletterBlockButton", "https://newsletter.sample-studio.example/"), ("RateUsBlock/RateUsBlockButton", "https://store.example/app/candyfactory"),
                     ("LearnMore", "https://sample-studio.example/") }.Select(link => (panel.Find(link.Item1), link.Item2))
                     .Concat(socials.Zip(new[] { "https://social.example/samplestudio", "https://video.example/samplestudio" })))
        {
            ParentsLockTestKit.Tap(button);
            // Compares the newest OpenURL line. A tap that logged nothing would leave the previous
            // button's URL there, and the check fails.
            Assert.Equal("OpenURL: " + url, Log.Last(line => line.StartsWith("OpenURL")));
        }

        // The panel's Settings button opens the settings UI, and its back button closes it again.
        CrossPromotionTestKit.Tap(CPModuleType.CPAboutUs, "AboutUsPanel/Settings");
        Assert.True(CPSettingsUIManager.Visible);
        CrossPromotionTestKit.Tap(CPModuleType.CpSettings, "SettingsPanel/SettingsBack");
        Assert.False(CPSettingsUIManager.Visible);
        // Tapping the About-us button again closes the panel without the lock.
        CrossPromotionTestKit.Tap(CPModuleType.CPAboutUs, "AboutUsButton");
        Assert.False(Shown(CPModuleType.CPAboutUs, "AboutUsPanel"));
    }

    [Fact]
    public void Modules_TakeThePortraitCanvasOnAPortraitScreen_AndALoadingThatTimesOutEndsInTheConnectionProblemPopUp()
    {
        // A portrait size and orientation before launch make the modules pick their Portrait
        // canvases.
        Screen.width = 768;
        Screen.height = 1024;
        Screen.orientation = ScreenOrientation.Portrait;
        Launch();
        Assert.True(CrossPromotionTestKit.Canvas(CPModuleType.CPNews, "Portrait").gameObject.activeSelf);
        Assert.False(CrossPromotionTestKit.Canvas(CPModuleType.CPNews).gameObject.activeSelf);

        ParentsLockTestKit.Tap(CrossPromotionTestKit.Canvas(CPModuleType.CPNews, "Portrait").Find("NewsButton").GetComponent<Button>());
        // The loading overlay also switches to its portrait child.
        Assert.True(CPWebViewLoadingOverlay.Instance.IsVisible && CPWebViewLoadingOverlay.Instance.transform.Find("Portrait").gameObject.activeSelf);
        // No page load is ever signalled. After 10.5 seconds one reload attempt is logged and no
        // pop-up shows; after 21 more seconds the connection pop-up shows.
        EngineHost.Run(10.5f);
        Assert.True(Logged("Website reload attempt: 1"));
        Assert.False(DPGenericMessagePopUp.IsActiveAndVisible);
        EngineHost.Run(21f);
        Assert.True(DPGenericMessagePopUp.IsActiveAndVisible);
        Assert.Equal("We had an issue connecting to the internet, please check your connection and try again.",
            UnityEngine.Object.FindObjectOfType<DPGenericMessagePopUpUI>().messageText.text);
    }

    [Fact]
    public void ParentsPageConnector_ReadsAndSavesTheOptions_MutingTheGame_AndOpensAndClosesItsPages()
    {
        Launch();
        // Reaches the game's connector through the CpsConnectorImplement type.
        CpsConnectorImplement connector = new CsCandyFactoryConnector();
        connector.SetSoundEnabled(false);
        connector.SetMusicEnabled(false);
        connector.SetShowPromotion(false);
        Assert.False(connector.GetSoundEnabled() || connector.GetMusicEnabled() || connector.GetShowPromotion());
        Assert.Equal((0f, 0f), (AudioVolumeControl.getSoundVolume(), AudioVolumeControl.getMusicVolume()));
        // Turning promotion off saves adsEnabled false and hides the promo button, like the ADS
        // row does.
        Assert.Contains("\"sfxEnabled\":false,\"musicEnabled\":false,\"adsEnabled\":false", PlayerPrefs.GetString("settings"));
        Assert.True(Playing(CPModuleType.CPPromo, CPAnimations.Hide));
        // Turning music back on restores music volume to 1.
        connector.SetMusicEnabled(true);
        Assert.Equal(1f, AudioVolumeControl.getMusicVolume());

        // The parents page loads as its own scene; closing it returns to factoryselect.
        connector.OpenParentsPageLandscape();
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == nameof(SceneType.CsParentsPageLandscape), 3f));
        EngineHost.Run(1f);
        connector.CloseParentsPage();
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == nameof(SceneType.factoryselect), 3f));

        // The key is empty by default; setting the build plan name to the one below changes the
        // returned key to the fixed string shown.
        Assert.Equal("", connector.GetOtherFlurryKey());
        DPBase.Instance.RuntimeCoreData.buildInformationData.planName = "AndroidHuawei";
        Assert.Equal("YOUR_HUAWEI_FLURRY_KEY", connector.GetOtherFlurryKey());
    }

    [Fact]
    public void SettingsPanel_ShowsTheRegisteredRows_ARowTapSavesAndRaisesTheChange_ResetAsksFirst_AndBackCloses()
    {
        var changes = new List<DPGameSettingsModuleType>();
        var resets = 0;
        // Counts reset events raised by the confirmation panel's Yes.
        DPGameSettingsController.OnSettingsGameResetProgress += () => resets++;
        SceneManager.LoadScene(nameof(SceneType.Startup_Default));
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == nameof(SceneType.factoryselect) && CPManager.IsAllModuleLoaded(), 2f));
        ParentsLockTestKit.AddEventSystem(); // the game's is the starter's, kept across loads
        // Subscribed after startup, so only the music tap below is recorded.
        DPGameSettingsController.OnSettingsDataChangedWithType += changes.Add;

        CPSettingsManager.ShowSettings();
        var rows = CrossPromotionTestKit.Canvas(CPModuleType.CpSettings).Find("SettingsPanel/Content");
        // Only active rows count, in sibling order.
        Assert.Equal(new[] { "SFX", "MUSIC", "ADS", "RESETGAME" }, rows.Cast<Transform>().Where(row => row.gameObject.activeInHierarchy).Select(row => row.name));
        CrossPromotionTestKit.Tap(CPModuleType.CpSettings, "SettingsPanel/Content/MUSIC/Button");
        Assert.Equal(new[] { DPGameSettingsModuleType.MUSIC }, changes);
        Assert.Contains("\"musicEnabled\":false", PlayerPrefs.GetString("settings"));
        Assert.Equal(0f, AudioVolumeControl.getMusicVolume());
        // The button text follows the new state.
        Assert.Equal("Off", CrossPromotionTestKit.Part<Text>(CPModuleType.CpSettings, "SettingsPanel/Content/MUSIC/Button/ButtonText").text);

        // Reset asks first: no event until Yes, which then closes the confirmation panel.
        CrossPromotionTestKit.Tap(CPModuleType.CpSettings, "SettingsPanel/Content/RESETGAME/Button");
        Assert.Equal(0, resets);
        CrossPromotionTestKit.Tap(CPModuleType.CpSettings, "ConfirmationPanel/Yes");
        Assert.Equal(1, resets);
        Assert.False(Shown(CPModuleType.CpSettings, "ConfirmationPanel"));
        CrossPromotionTestKit.Tap(CPModuleType.CpSettings, "SettingsPanel/SettingsBack");
        Assert.False(CPSettingsUIManager.Visible);
        // A confirmed reset also logs its analytics event.
        Assert.True(Logged("Flurry logEvent: Settings_ResetData"));
    }

    [Fact]
    public void SettingsPanel_TurnsMultiTouchOffWhileOpen_AndBackOnWhenClosed()
    {
        Launch();
        CPSettingsManager.ShowSettings();
        // Multi-touch stays off while the panel is open and comes back on when it closes.
        Assert.False(Input.multiTouchEnabled);
        CrossPromotionTestKit.Tap(CPModuleType.CpSettings, "SettingsPanel/SettingsBack");
        Assert.True(Input.multiTouchEnabled);
    }

    [Fact]
    public void SavedSoundSettings_ApplyAtStart()
    {
        // Settings saved before startup take effect within one step of loading the scene.
        PlayerPrefs.SetString("settings", "{\"sfxEnabled\":false,\"musicEnabled\":true,\"adsEnabled\":true}");
        SceneManager.LoadScene(nameof(SceneType.Startup_Default));
        EngineHost.Step();
        Assert.Equal((0f, 1f), (AudioVolumeControl.getSoundVolume(), AudioVolumeControl.getMusicVolume()));
    }

    [Fact]
    public void Data_MissingKeysLeaveTheirDefaults_AndBrokenDataIsReportedNotLoaded()
    {
        // No backend address, so only the strings below supply data.
        PointBackendAt(null);
        // Keys that are present are set. Missing aboutUs and newsPage still become objects with
        // null fields, while the missing settingsModules list stays null.
        var data = (CPData)CPData.Deserialize(typeof(CPData), "{\"promoPage\":{\"promoPageUrl\":\"https://promo.example/\"},\"crosspromotionModules\":[\"newsModule\"]}");
        Assert.Equal("https://promo.example/", data.promoPage.promoPageUrl);
        Assert.Null(data.promoPage.popUpMsg);
        Assert.NotNull(data.aboutUs);
        Assert.Null(data.newsPage.newsPageURL);
        Assert.Null(data.settingsModules);
        Assert.Equal(new[] { "newsModule" }, data.crosspromotionModules);

        // Loads CPMain additively so that CPDataManager.Instance exists.
        SceneManager.LoadScene("CPMain", LoadSceneMode.Additive);
        var finished = new List<bool>();
        CPDataManager.Instance.OnParseDataFinished += finished.Add;
        // Truncated JSON raises the finished event once with false, loads no data and logs the
        // parser error.
        CPDataManager.Instance.InitializeUsingRemoteData("{\"promoPage\":");
        EngineHost.Step(2);
        Assert.Equal(new[] { false }, finished);
        Assert.False(CPDataManager.HasDataBeenLoaded);
        Assert.True(Logged("Something went wrong with JSON Parser"));
    }

    [Fact]
    public void PopUps_AreHiddenWhenTheBackendSaysHide()
    {
        // Swaps every hide value through a temporary x: false becomes x, true becomes false, then
        // x becomes true. Without x, the second replace would undo the first.
        File.WriteAllText(CrossPromotionTestKit.CacheFile, CrossPromotionTestKit.BackendPart().Replace("\"hide\":false", "\"hide\":x").Replace("\"hide\":true", "\"hide\":false").Replace("\"hide\":x", "\"hide\":true"));
        Launch(online: false);
        // Reverses the online defaults: the promo pop-up is hidden and the news pop-up shown.
        Assert.False(Shown(CPModuleType.CPPromo, "PromoButton/PopUp"));
        Assert.True(Shown(CPModuleType.CPNews, "PopUp"));
    }

    [Fact]
    public void NetworkOverlayMode_LoadsOnlyAboutUsAndSettings_AndTheAboutUsButtonOpensTheSettings()
    {
        // In this overlay mode, launch loads only CPMain, about-us and settings.
        DPBase.Instance.RuntimeCoreData.crossPromotionInformationData.OverlayMode = OverlayMode.pandaNetwork;
        Launch(online: false);
        Assert.Equal(new[] { "CPMain", "CPAboutUs", "CpSettings" }, loads.Where(scene => scene != Scenes.IapScene));

        // After the lock, the about-us button opens settings and leaves its own panel closed.
        CrossPromotionTestKit.Tap(CPModuleType.CPAboutUs, "AboutUsButton");
        CrossPromotionTestKit.PassParentsLock();
        Assert.True(CPSettingsUIManager.Visible);
        Assert.False(Shown(CPModuleType.CPAboutUs, "AboutUsPanel"));
    }
}
