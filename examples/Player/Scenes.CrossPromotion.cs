// The cross-promotion scenes (CPMain and its module scenes CPAboutUs, CpSettings, CPPromo, CPNews), the web
// view's loading overlay prefab and the parents-page plug-in's scenes, built as their scene files hold them.
using DRATEREX.Base.GameSettings.Core;
using DRATEREX.CrossPromotion;
using DRATEREX.CrossPromotion.Settings.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void RegisterCrossPromotion()
    {
        EngineHost.AddScene("CPMain", BuildCrossPromotionMain);
        EngineHost.AddScene(nameof(CPModuleType.CPAboutUs), BuildCrossPromotionAboutUs);
        EngineHost.AddScene(nameof(CPModuleType.CpSettings), BuildCrossPromotionSettings);
        EngineHost.AddScene(nameof(CPModuleType.CPPromo), BuildCrossPromotionPromo);
        EngineHost.AddScene(nameof(CPModuleType.CPNews), BuildCrossPromotionNews);
        EngineHost.AddPrefab(nameof(CPWebViewLoadingOverlay), BuildCrossPromotionLoadingOverlay);
        // The parents-page plug-in's own scenes: its pages are the plug-in's, not built here.
        EngineHost.AddScene(nameof(SceneType.CsParentsPageLandscape), () => { });
        EngineHost.AddScene(nameof(SceneType.CsParentsPagePortrait), () => { });
        EngineHost.AddScene(nameof(SceneType.CsPromoPage), () => { });
    }

    /// <summary>CPMain: the manager and the animation manager on one object, with the overlay's camera.</summary>
    public static void BuildCrossPromotionMain()
    {
        var go = new GameObject("CPManager");
        var camera = new GameObject("CPCamera").AddComponent<Camera>();
        camera.transform.SetParent(go.transform);
        camera.depth = 90;
        go.AddComponent<CPAnimationManager>();
        go.AddComponent<CPManager>().Set("cpCamera", camera);
    }

    /// <summary>
    /// A module's root: the module with its orientation selector, its animation module with the animator
    /// (controller "name_AC", hidden at first) and a landscape and a portrait canvas, both inactive until the
    /// selector picks one. Each canvas is filled by the given builder.
    /// </summary>
    private static T CrossPromoModule<T>(string name, System.Action<GameObject> fillCanvas) where T : CPModule
    {
        var root = new GameObject(name);
        GameObject Canvas(string orientation)
        {
            var canvas = CrossPromoUI(orientation, root.transform, Vector2.zero);
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<GraphicRaycaster>();
            fillCanvas(canvas);
            canvas.SetActive(false);
            return canvas;
        }
        root.AddComponent<CPModuleOrientationSelector>().Set("landscape", Canvas("Landscape")).Set("portrait", Canvas("Portrait"));
        var animator = root.AddComponent<Animator>();
        animator.runtimeAnimatorController = EngineHost.CreateAnimatorController(nameof(CPAnimations.Hide));
        animator.runtimeAnimatorController.name = name + "_AC";
        // The animator type names the module's controller; the settings module's has no type.
        System.Enum.TryParse(typeof(CPAnimationModule).GetNestedType("CPAnimationType", System.Reflection.BindingFlags.NonPublic), animator.runtimeAnimatorController.name, out var animatorType);
        root.AddComponent<CPAnimationModule>().Set("animatorsList", new System.Collections.Generic.List<Animator> { animator }).Set("animatorType", animatorType);
        return root.AddComponent<T>();
    }

    private static GameObject CrossPromoUI(string name, Transform parent, Vector2 at)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        go.transform.localPosition = at;
        return go;
    }

    /// <summary>A label or a picture: neither takes taps, so that the buttons under them do.</summary>
    private static T CrossPromoGraphic<T>(string name, Transform parent) where T : Graphic
    {
        var graphic = CrossPromoUI(name, parent, Vector2.zero).AddComponent<T>();
        graphic.raycastTarget = false;
        return graphic;
    }

    private static Text CrossPromoText(string name, Transform parent) => CrossPromoGraphic<Text>(name, parent);

    private static Image CrossPromoImage(string name, Transform parent) => CrossPromoGraphic<Image>(name, parent);

    /// <summary>A button at a point of its canvas, its click wired as the scene file wires it.</summary>
    private static Button CrossPromoButton(string name, Transform parent, Vector2 at, UnityAction onClick)
    {
        var go = CrossPromoUI(name, parent, at);
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// CPAboutUs: the about-us button and, on each canvas, the about-us panel (closed) with the link buttons,
    /// the social button template in a row that lays out its clones, the optional newsletter and rate-us blocks
    /// (off until the backend names them), the settings button and the texts and images the data fills. The
    /// panel's buttons stand in two rows clear of the about-us button (which closes the panel), the other
    /// modules' buttons, the home button and the store's starter button.
    /// </summary>
    public static void BuildCrossPromotionAboutUs()
    {
        CPAboutUsManager manager = null;
        var panels = new System.Collections.Generic.List<GameObject>();
        manager = CrossPromoModule<CPAboutUsManager>(nameof(CPModuleType.CPAboutUs), canvas =>
        {
            var t = canvas.transform;
            CrossPromoButton("AboutUsButton", t, new Vector2(-450, -330), () => manager.AboutUsButtonLogic());
            var panel = CrossPromoUI("AboutUsPanel", t, Vector2.zero);
            panels.Add(panel);
            var p = panel.transform;
            CrossPromoButton("PrivacyPolicy", p, new Vector2(-330, -180), () => manager.OpenWebsitePrivacyPolicy());
            CrossPromoButton("Support", p, new Vector2(-210, -180), () => manager.OpenWebsiteSupport());
            CrossPromoButton("Settings", p, new Vector2(270, -180), () => manager.OnSettingsButtonPressed());
            CrossPromoButton("Info", p, new Vector2(-330, -40), () => manager.OpenInfoButtonPanel());
            CrossPromoButton("LearnMore", p, new Vector2(150, -180), () => manager.OpenWebsiteLearnMoreAboutZenleTix());
            var socialButtons = CrossPromoUI("SocialButtons", p, new Vector2(40, -40));
            ((RectTransform)socialButtons.transform).sizeDelta = new Vector2(600, 100);
            socialButtons.AddComponent<HorizontalLayoutGroup>().spacing = 20;
            var social = CrossPromoButton("SocialButton", socialButtons.transform, Vector2.zero, null);
            var socialButton = social.gameObject.AddComponent<CpAboutUsSocialMediaButton>().Set("icon", social.GetComponent<Image>());
            social.onClick.AddListener(socialButton.OpenSocialMediaWebsite);
            social.gameObject.SetActive(false);
            T Block<T>(string name, Vector2 at, UnityAction open) where T : CPAbaoutUSBlockVisual, new()
            {
                var block = CrossPromoUI(name, p, at);
                var visual = new T { BlockObject = block, bgImage = CrossPromoImage("Background", block.transform), frontImage = CrossPromoImage("Front", block.transform) };
                var button = CrossPromoButton(name + "Button", block.transform, Vector2.zero, open);
                visual.buttonText = CrossPromoText("ButtonText", button.transform);
                visual.buttonColor = button.GetComponent<Image>();
                block.SetActive(false);
                return visual;
            }
            var newsletter = Block<CPVisualNewsletterBlock>("NewsletterBlock", new Vector2(-90, -180), () => manager.OpenWebsiteNewsletter());
            newsletter.newsletterTitle = CrossPromoText("Title", newsletter.BlockObject.transform);
            newsletter.newsletterDescription = CrossPromoText("Description", newsletter.BlockObject.transform);
            var rateUs = Block<CPDataRateUsBlock>("RateUsBlock", new Vector2(30, -180), () => manager.OpenWebsiteRateUs());
            rateUs.rateUsTitle = CrossPromoText("Title", rateUs.BlockObject.transform);
            rateUs.rateDescription = CrossPromoText("Description", rateUs.BlockObject.transform);
            canvas.AddComponent<CPAboutUsDataManager>()
                .Set("headerImage", CrossPromoImage("Header", p)).Set("headerBGColor", CrossPromoImage("HeaderBackground", p))
                .Set("headerImageText", CrossPromoText("HeaderText", p)).Set("informationCommitText", CrossPromoText("Information", p))
                .Set("connectWithPandaBlock", new CPAboutUSConnectWithPandaBlockVisual
                {
                    privacyPolicyText = CrossPromoText("PrivacyPolicyText", p), supportText = CrossPromoText("SupportText", p),
                    informationText = CrossPromoText("InformationText", p), conectWithPandaTitle = CrossPromoText("ConnectTitle", p),
                    conectWithPandaDescription = CrossPromoText("ConnectDescription", p), panelForSocialMediaButtons = socialButtons.transform,
                    defaultSocialMediaButton = social.gameObject
                })
                .Set("learnMoreAboutPandaBlock", new CPAbaoutUSLearnMoreAboutZenleTixBlockVisual
                {
                    learnMoreAboutUsTitle = CrossPromoText("LearnMoreTitle", p), learnMoreAboutUsDescription = CrossPromoText("LearnMoreDescription", p),
                    learnMoreAboutUsButtonTxt = CrossPromoText("LearnMoreButtonText", p)
                })
                .Set("newsletterBlock", newsletter).Set("rateUsBlock", rateUs)
                .Set("footer", new CPAbaoutUSFooterVisual { footerText = CrossPromoText("Footer", p), footerBGColor = CrossPromoImage("FooterBackground", p) });
            panel.SetActive(false);
        });
        manager.Set("aboutUsPanel", panels[0]).Set("aboutUsPanel_P", panels[1]);
    }

    /// <summary>
    /// CpSettings: on each canvas the settings panel with its rows (sound effects, music, cross-promotion, custom,
    /// reset game) in a scroll view, the back button, and the reset confirmation panel (closed).
    /// </summary>
    public static void BuildCrossPromotionSettings()
    {
        CPSettingsUIManager manager = null;
        var parts = new System.Collections.Generic.List<object>();
        manager = CrossPromoModule<CPSettingsUIManager>(nameof(CPModuleType.CpSettings), canvas =>
        {
            var panel = CrossPromoUI("SettingsPanel", canvas.transform, Vector2.zero);
            var scroll = panel.AddComponent<ScrollRect>();
            scroll.content = CrossPromoUI("Content", panel.transform, Vector2.zero).GetComponent<RectTransform>();
            CrossPromoButton("SettingsBack", panel.transform, new Vector2(300, 250), () => manager.OnBackButtonPressed());
            var row = 0;
            foreach (var type in new[] { DPGameSettingsModuleType.SFX, DPGameSettingsModuleType.MUSIC, DPGameSettingsModuleType.ADS, DPGameSettingsModuleType.CUSTOM, DPGameSettingsModuleType.RESETGAME })
            {
                var module = CrossPromoUI(type.ToString(), scroll.content, new Vector2(0, 250 - 120 * row++)).AddComponent<CPSettingsUIModule>();
                module.Set("onModuleImage", CrossPromoImage("On", module.transform)).Set("offModuleImage", CrossPromoImage("Off", module.transform))
                    .Set("moduleTitleText", CrossPromoText("Title", module.transform));
                var button = CrossPromoButton("Button", module.transform, Vector2.zero, null);
                if (type == DPGameSettingsModuleType.RESETGAME) button.onClick.AddListener(() => manager.OnResetProgressButtonPressed());
                else button.onClick.AddListener(module.OnButtonPressed);
                module.Set("moduleType", type).Set("moduleButton", button.GetComponent<RectTransform>())
                    .Set("moduleButtonText", CrossPromoText("ButtonText", button.transform));
            }
            var confirmation = CrossPromoUI("ConfirmationPanel", canvas.transform, Vector2.zero);
            CrossPromoButton("Yes", confirmation.transform, new Vector2(300, 100), () => manager.OnConfirmationWindowButtonPressed(true));
            CrossPromoButton("No", confirmation.transform, new Vector2(300, -20), () => manager.OnConfirmationWindowButtonPressed(false));
            confirmation.SetActive(false);
            parts.Add(panel);
            parts.Add(confirmation);
            parts.Add(scroll);
        });
        manager.Set("settingsPanelLandscape", parts[0]).Set("confirmationPanelLandscape", parts[1]).Set("settingsScrollRectLandscape", parts[2])
            .Set("settingsPanelPortrait", parts[3]).Set("confirmationPanelPortrait", parts[4]).Set("settingsScrollRectPortrait", parts[5]);
    }

    /// <summary>CPPromo: the promo button with its picture and pop-up, and the promo page's web view.</summary>
    public static void BuildCrossPromotionPromo()
    {
        CPPromoManager manager = null;
        manager = CrossPromoModule<CPPromoManager>(nameof(CPModuleType.CPPromo), canvas =>
        {
            var button = CrossPromoButton("PromoButton", canvas.transform, new Vector2(450, 330), () => manager.OnOpenModule());
            var popUp = CrossPromoUI("PopUp", button.transform, new Vector2(0, -60));
            canvas.AddComponent<CPPromoDataManager>().Set("promoBGImage", button.GetComponent<Image>())
                .Set("promoPopUpImage", popUp.AddComponent<Image>()).Set("popUpObjectToHide", popUp).Set("popUpText", CrossPromoText("Text", popUp.transform));
        });
        manager.Set("cpPromoUniWebView", manager.gameObject.AddComponent<CPPromoUniWebView>());
    }

    /// <summary>CPNews: the news button with its picture, speech bubble and pop-up, and the news page's web view.</summary>
    public static void BuildCrossPromotionNews()
    {
        CPNewsManager manager = null;
        manager = CrossPromoModule<CPNewsManager>(nameof(CPModuleType.CPNews), canvas =>
        {
            var button = CrossPromoButton("NewsButton", canvas.transform, new Vector2(450, 200), () => manager.OnOpenModule());
            var bubble = CrossPromoUI("Bubble", button.transform, new Vector2(-100, 0));
            var popUp = CrossPromoUI("PopUp", canvas.transform, new Vector2(450, 80));
            CrossPromoButton("NewsPopUpClose", popUp.transform, Vector2.zero, () => { manager.OnClosePopUpMessage(); popUp.SetActive(false); });
            canvas.AddComponent<CPNewsDataManager>().Set("newsBGImage", button.GetComponent<Image>())
                .Set("newsPopUpImage", popUp.AddComponent<Image>()).Set("bubbleSpeechText", CrossPromoText("Text", bubble.transform))
                .Set("bubbleSpeechObjectToHide", bubble).Set("popUpObjectToHide", popUp).Set("popUpText", CrossPromoText("Text", popUp.transform));
        });
        manager.Set("cpUniWebNewsView", manager.gameObject.AddComponent<CPNewsUniWebView>());
    }

    /// <summary>
    /// The web view's loading overlay (Resources): a canvas with a landscape and a portrait part, the loading
    /// picture, and the connection-problem pop-up with its close and home buttons.
    /// </summary>
    public static GameObject BuildCrossPromotionLoadingOverlay()
    {
        var root = new GameObject(nameof(CPWebViewLoadingOverlay), typeof(RectTransform));
        root.AddComponent<Canvas>().sortingOrder = 100;
        root.AddComponent<GraphicRaycaster>();
        var landscape = CrossPromoUI("Landscape", root.transform, Vector2.zero);
        var portrait = CrossPromoUI("Portrait", root.transform, Vector2.zero);
        var loading = CrossPromoImage("Loading", root.transform).gameObject;
        var popUp = CrossPromoUI("ConnectionProblem", root.transform, Vector2.zero);
        var overlay = root.AddComponent<CPWebViewLoadingOverlay>();
        CrossPromoButton("ConnectionProblemClose", popUp.transform, new Vector2(0, -100), overlay.CloseConectionProblemPopUp);
        CrossPromoButton("ConnectionProblemHome", popUp.transform, new Vector2(-450, 330), overlay.HomeButtonLogic);
        overlay.Set("landscape", landscape).Set("portrait", portrait).Set("popUpPanel", popUp).Set("loadingSprite", loading);
        return root;
    }
}
