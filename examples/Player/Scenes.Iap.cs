// The in-app purchase overlay's scene "IAPOverlay", loaded additively by the IAP module: its storage with
// the starter button and the landscape and portrait stores, built in code as the scene file holds them.
// All canvases draw over the screen (overlay canvases at the origin, sizes in screen pixels).
using ItemSize = DRATEREX.IAP.Overlay.Data.ItemSize;
using DRATEREX.IAP.Overlay.Unity;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The same name registers the builder and names the root object the builder creates.
    /// </summary>
    public const string IapScene = "IAPOverlay";

    static partial void RegisterIap()
    {
        EngineHost.AddScene(IapScene, BuildIapOverlay);
    }

    /// <summary>
    /// The storage object with the starter (its shop button waiting off screen on the right) and the two
    /// stores (a menu bar with close and restore buttons, the no-internet indicator and the loading circle; a
    /// scrolling canvas whose container holds one large and two small items and the instantiators that add
    /// more). The starter and the store of the screen's orientation are active when loaded, as the views find their
    /// parts then; the store's controller hides it. The other store stays inactive.
    /// </summary>
    public static void BuildIapOverlay()
    {
        var root = new GameObject(IapScene);
        // The three parts are built inside the chain, with the landscape store built before the
        // portrait one.
        root.AddComponent<UnityUIStorage>()
            .Set("_starter", IapStarter(root.transform))
            .Set("_storeLandscape", IapStore("StoreLandscape", root.transform, false))
            .Set("_storePortrait", IapStore("StorePortrait", root.transform, true));
    }

    private static UnityStarterUI IapStarter(Transform root)
    {
        var canvas = IapCanvas("Starter", root, 0);
        var entrance = IapRect("Entrance", canvas.transform, new Vector2(400, -300), Vector2.zero);
        var exit = IapRect("Exit", canvas.transform, new Vector2(600, -300), Vector2.zero);
        // The shop button starts at (600,-300), the exit target's position. The entrance target
        // sits 200 to the left of it, at (400,-300).
        var button = IapButton<OpenShopButton>("ShopButton", canvas.transform, new Vector2(600, -300), new Vector2(160, 120))
            .Set("_entranceTarget", entrance).Set("_exitTarget", exit);
        // The exclamation point sits at (60,50) from the button's centre, starts hidden, and is
        // handed to the starter.
        var exclamation = IapImage("ExclamationPoint", button.transform, new Vector2(60, 50), new Vector2(30, 30)).gameObject;
        exclamation.SetActive(false);
        var starter = canvas.gameObject.AddComponent<UnityStarterUI>().Set("_exclamationPoint", exclamation);
        // The click is wired at run time to the starter's ShopButton_Clicked, so the starter has
        // to exist before this line.
        button.GetComponent<Button>().onClick.AddListener(starter.ShopButton_Clicked);
        return starter;
    }

    private static UnityStoreUI IapStore(string name, Transform root, bool portrait)
    {
        var storeObject = new GameObject(name, typeof(RectTransform));
        storeObject.transform.SetParent(root);
        // Each store has its own camera as a child, at depth -10, so it renders before cameras of
        // higher depth.
        var camera = new GameObject("StoreCamera").AddComponent<Camera>();
        camera.transform.SetParent(storeObject.transform);
        camera.depth = -10;

        var scrolling = IapCanvas("ScrollingCanvas", storeObject.transform, 0);
        var scaler = scrolling.gameObject.AddComponent<CanvasScaler>();
        scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        // The UI is laid out for 1024x768. Portrait matches width (0) and landscape matches height
        // (1), so a 768x1024 portrait screen scales by 768/1024 = 0.75 and a 2048x1536 landscape
        // screen by 1536/768 = 2.
        scaler.referenceResolution = new Vector2(1024, 768);
        scaler.matchWidthOrHeight = portrait ? 0f : 1f;
        var background = IapImage("Background", scrolling.transform, Vector2.zero, new Vector2(1024, 768));
        // The viewport is 80 shorter than the 768 canvas and centred 40 lower, so it spans y -384
        // to 304. That leaves the band from 304 to 384 for the menu bar background, which sits at
        // 344 with height 80.
        var viewport = IapRect("Viewport", scrolling.transform, new Vector2(0, -40), new Vector2(1024, 688));
        var container = IapRect("Container", viewport, Vector2.zero, new Vector2(1024, 688));
        var scrollView = scrolling.gameObject.AddComponent<ScrollView>().Set("_isVertical", portrait).Set("_canvasScaler", scaler)
            .Set("_viewport", viewport).Set("_container", container).Set("_camera", camera);
        // The large item sits left at x -300, and the two small items sit at x 100, 150 above and
        // 150 below the centre.
        IapItem("LargeItem", container, ItemSize.Large, new Vector2(-300, 0));
        IapItem("SmallItem1", container, ItemSize.Small, new Vector2(100, 150));
        IapItem("SmallItem2", container, ItemSize.Small, new Vector2(100, -150));
        var prefabs = new GameObject("Prefabs", typeof(RectTransform));
        prefabs.transform.SetParent(storeObject.transform);
        // Prefabs is inactive, so the two template items built under it do not show while the
        // instantiators hold them.
        prefabs.SetActive(false);
        // Each instantiator lives on a zero-size rect inside the container and gets a template of
        // its own item size.
        var small = IapRect("SmallItems", container, Vector2.zero, Vector2.zero).gameObject.AddComponent<UIItemInstantiator>()
            .Set("_prefab", IapItem("SmallItemPrefab", prefabs.transform, ItemSize.Small, new Vector2(400, 0)));
        var large = IapRect("LargeItems", container, Vector2.zero, Vector2.zero).gameObject.AddComponent<UIItemInstantiator>()
            .Set("_prefab", IapItem("LargeItemPrefab", prefabs.transform, ItemSize.Large, new Vector2(400, 0)));

        // Sorting order 1 puts the menu bar canvas above the scrolling canvas's 0.
        var menu = IapCanvas("MenuBar", storeObject.transform, 1);
        var menuBackground = IapImage("MenuBarBackground", menu.transform, new Vector2(0, 344), new Vector2(1024, 80));
        // The store component is added before the buttons so that their click listeners can point
        // at its methods.
        var store = storeObject.AddComponent<UnityStoreUI>();
        var close = IapButton<CloseButton>("CloseButton", menu.transform, new Vector2(-450, 344), new Vector2(80, 60));
        close.GetComponent<Button>().onClick.AddListener(store.CloseButton_Clicked);
        // Of the two menu buttons, only restore gets a label; it reads Restore and is localised.
        var restore = IapButton<RestoreButton>("RestoreButton", menu.transform, new Vector2(420, 344), new Vector2(140, 60), "Restore", true);
        restore.GetComponent<Button>().onClick.AddListener(store.RestoreButton_Clicked);
        // The indicator starts inactive, and its localised label's English text serves as the key.
        var noInternet = new GameObject("NoInternetIndicator", typeof(RectTransform));
        noInternet.transform.SetParent(menu.transform);
        IapLabel("Label", noInternet.transform, "No internet connection", true);
        noInternet.AddComponent<NoInternetIndicator>();
        noInternet.SetActive(false);
        var loading = IapLoadingCircle("LoadingCircle", menu.transform, new Vector2(0, 0));

        // In landscape IsLandscape is true. The landscape store gets false != true, so it is
        // active, and the portrait store gets true != true, so it is inactive; in portrait it is
        // the other way round.
        storeObject.SetActive(portrait != DRATEREX.IAP.Overlay.Unity.UnityIAPUIHelper.IsLandscape());
        // The GraphicRaycasters read here are the ones IapCanvas adds to every canvas.
        return store.Set("_scrollingCanvas", scrolling.gameObject)
            .Set("_menuBarGraphicRaycaster", menu.GetComponent<GraphicRaycaster>())
            .Set("_scrollingViewGraphicRaycaster", scrolling.GetComponent<GraphicRaycaster>())
            .Set("_background", background).Set("_menuBarBackground", menuBackground).Set("_camera", camera)
            .Set("_scrollView", scrollView).Set("_scrollContentRect", container).Set("_loadingAnimation", loading)
            .Set("_smallItemInstantiator", small).Set("_largeItemInstantiator", large);
    }

    /// <summary>A store item: title, description, image (masked, with its loading circle), sticker, buy and video buttons.</summary>
    private static UnityUIItem IapItem(string name, Transform parent, ItemSize size, Vector2 position)
    {
        // Large items are 300x500 and small items 300x240, while the image, sticker and buttons
        // keep the same offsets in both sizes.
        var item = IapRect(name, parent, position, size == ItemSize.Large ? new Vector2(300, 500) : new Vector2(300, 240)).gameObject;
        var image = IapImage("Image", item.transform, new Vector2(0, 40), new Vector2(280, 140)).gameObject;
        var mask = image.AddComponent<ImageMask>();
        // The mask's material comes from the UI/SoftMask shader, which is looked up by name while
        // the item is built.
        mask.Material = new Material(Shader.Find("UI/SoftMask"));
        var unityImage = image.AddComponent<UnityImage>().Set("_loadingCircle", IapLoadingCircle("LoadingCircle", image.transform, Vector2.zero));
        var sticker = IapImage("Sticker", item.transform, new Vector2(110, 100), new Vector2(70, 40)).gameObject;
        IapLabel("Label", sticker.transform, "", false);
        var buy = IapButton<UnityButton>("BuyButton", item.transform, new Vector2(0, -90), new Vector2(160, 50), "", false);
        // The buy button and the video button each forward their clicks to their own Button_Click.
        buy.GetComponent<Button>().onClick.AddListener(buy.Button_Click);
        var video = IapButton<UnityButton>("VideoButton", item.transform, new Vector2(-110, 40), new Vector2(50, 50));
        video.GetComponent<Button>().onClick.AddListener(video.Button_Click);
        var largeVideoArea = new GameObject("LargeAreaVideoButton", typeof(RectTransform));
        largeVideoArea.transform.SetParent(item.transform);
        // _greyColor is mid grey, and the three-value Color constructor gives it an alpha of 1.
        return item.AddComponent<UnityUIItem>().Set("_itemSize", size)
            .Set("_title", IapLabel("Title", item.transform, "", false)).Set("_description", IapLabel("Description", item.transform, "", false))
            .Set("_button", buy).Set("_videoButton", video).Set("_largeAreaVideoButtonGO", largeVideoArea).Set("_image", unityImage)
            .Set("_sticker", sticker.AddComponent<UnitySticker>()).Set("_greyColor", new Color(0.5f, 0.5f, 0.5f));
    }

    private static Canvas IapCanvas(string name, Transform parent, int sortingOrder)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        var canvas = go.AddComponent<Canvas>();
        // Overlay mode draws the canvas over the screen, and among overlay canvases the higher
        // sortingOrder draws on top.
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        canvas.sortingOrder = sortingOrder;
        // The GraphicRaycaster lets the canvas's buttons receive clicks.
        go.AddComponent<GraphicRaycaster>();
        return canvas;
    }

    private static RectTransform IapRect(string name, Transform parent, Vector2 position, Vector2 size)
    {
        var rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        rect.SetParent(parent);
        // Setting localPosition also zeroes z. anchoredPosition then sets x and y relative to the
        // anchors, which start at the parent's centre.
        rect.localPosition = position;
        rect.anchoredPosition = position;
        rect.sizeDelta = size;
        return rect;
    }

    private static Image IapImage(string name, Transform parent, Vector2 position, Vector2 size) =>
        IapRect(name, parent, position, size).gameObject.AddComponent<Image>();

    private static T IapButton<T>(string name, Transform parent, Vector2 position, Vector2 size, string label = null, bool localised = false) where T : UnityButton
    {
        var image = IapImage(name, parent, position, size);
        // The Image is the button's target graphic and is also passed on as _buttonForground. A
        // null label adds no Label child.
        image.gameObject.AddComponent<Button>().targetGraphic = image;
        if (label != null) IapLabel("Label", image.transform, label, localised);
        return image.gameObject.AddComponent<T>().Set("_buttonForground", image);
    }

    /// <summary>A label; a localised one carries a LanguageSnippet, its text being the English key.</summary>
    private static UnityLabel IapLabel(string name, Transform parent, string text, bool localised)
    {
        var go = IapRect(name, parent, Vector2.zero, new Vector2(100, 30)).gameObject;
        var label = go.AddComponent<Text>();
        label.text = text;
        // Because the text is not a raycast target, a label does not catch clicks meant for the
        // button beneath it.
        label.raycastTarget = false;
        if (localised) go.AddComponent<LanguageSnippet>();
        return go.AddComponent<UnityLabel>();
    }

    private static LoadingCircle IapLoadingCircle(string name, Transform parent, Vector2 position)
    {
        var go = IapRect(name, parent, position, new Vector2(60, 60)).gameObject;
        var images = new Image[3];
        for (var i = 0; i < images.Length; i++)
        {
            // Three 10x10 dots sit at x -20, 0 and 20 inside the 60x60 circle.
            images[i] = IapImage("Dot" + i, go.transform, new Vector2(20 * i - 20, 0), new Vector2(10, 10));
            images[i].raycastTarget = false;
        }

        // Every loading circle is deactivated before its LoadingCircle is added, so callers get it
        // inactive.
        go.SetActive(false);
        return go.AddComponent<LoadingCircle>().Set("_images", images);
    }
}
