/*
 * What the controllers see of the overlay's views and of the services they drive; each is
 * implemented in Overlay.Unity.
 */
using System;
using System.Collections.Generic;
using DRATEREX.IAP.Overlay.Data;
using DRATEREX.IAP.Promises;

namespace DRATEREX.IAP.Overlay.UI
{
    /// <summary>
    /// Show/Hide control visibility and Enable/DisableInteraction control input, as separate calls,
    /// so a view can stay shown while not taking input.
    /// </summary>
    public interface IUIView
    {
        void Initialize();
        void Show();
        void Hide();
        void SetController(IUIController controller);
        void EnableInteraction();
        void DisableInteraction();
    }

    public interface IStarterUI : IUIView
    {
        IUIButton ShopButton { get; }
        void DisplayExclamationPoint();
        void HideExclamationPoint();
    }

    public interface IStoreUI : IUIView
    {
        bool OnScreen { get; }
        IUIButton CloseButton { get; }
        IUIButton RestoreButton { get; }
        /// <summary>
        /// Large and small items come from separate pools, one per ItemSize.
        /// </summary>
        UIItemPool UILargeItemsPool { get; }
        UIItemPool UISmallItemsPool { get; }
        /// <summary>
        /// Set-only and typed as the backend data's Color, whose channels run 0 to 255, not as
        /// Unity's colour.
        /// </summary>
        Color BackgroundColor { set; }
        void UpdateLayout();
        void ShowNoInternetIndicator();
        void HideNoInternetIndicator();
        void ShowMessagePopup(PopupMessage message);
        void ShowLoadingAnimation();
        void HideLoadingAnimation();
        void HideRestoreButton();
        void PlayVideo(string videoURL);
    }

    /// <summary>The parts shared by a store item's button, label, image and sticker.</summary>
    public interface IUIElement
    {
        void Initialize();
        void Show();
        void Hide();
    }

    public interface IUIButton : IUIElement
    {
        /// <summary>
        /// A settable delegate: assigning it replaces any handler set before, while += adds one.
        /// </summary>
        Action Click { get; set; }
        ButtonData ButtonData { get; set; }
    }

    public interface IUILabel : IUIElement
    {
        LabelData LabelData { get; set; }
    }

    public interface IUIImage : IUIElement
    {
        string ImageURL { get; set; }
        /// <summary>
        /// Held as object, the same type ImageData.ImageContent has and ISpriteLoader.Unload takes.
        /// </summary>
        object ImageContent { get; set; }
        void InformLoadStarted();
        void InformLoadEnded();
    }

    public interface IUISticker : IUIElement
    {
        StickerData StickerData { get; set; }
    }

    public interface IUIItem : IUIElement
    {
        string ID { get; set; }
        /// <summary>
        /// Get-only, unlike ID and Placement, so an item's size cannot change after it is made.
        /// </summary>
        ItemSize ItemSize { get; }
        /// <summary>
        /// An x, y pair, unlike the single int Placement of AccessPointConfig and of the analytics
        /// events.
        /// </summary>
        ItemPlacement Placement { get; set; }
        bool GreyedOut { get; set; }
        IUILabel Title { get; }
        IUILabel Description { get; }
        IUIButton BuyButton { get; }
        IUIButton VideoButton { get; }
        IUIImage Image { get; }
        IUISticker Sticker { get; }
        void Recycle();
    }

    public interface IUIItemInstantiator
    {
        IUIItem Instantiate();
    }

    public interface IIAPLockListener
    {
        void DoOnUnlockingSucceeded();
        void DoOnUnlockingFailed();
    }

    public interface IImageLoaderFlow
    {
        /// <summary>
        /// Two ways to load images for the same items: one reads the disk and the web, the other
        /// fetches web images in the background.
        /// </summary>
        void LoadFromDiskAndWebImagesFor(List<IUIItem> items);
        void LoadInBackgroundWebImagesFor(List<IUIItem> items);
        void UnloadImages();
    }

    public interface IScreenInfo
    {
        bool IsScreenCovered();
        bool IsLandscape();
    }

    public interface ILocker
    {
        /// <summary>
        /// The callback receives a bool, the age-verification result as its parameter names it.
        /// </summary>
        void OpenUnlockable(Action<bool> onAgeVerificationResult);
        void ForceClose();
    }

    public interface IPopup
    {
        void ShowMessage(PopupMessage message);
    }

    public interface ILanguageTranslator
    {
        IPromise<string> GetLocalizedText(string englishText);
    }

    /// <summary>
    /// Chooses the text of a popup shown through IStoreUI.ShowMessagePopup or IPopup.ShowMessage.
    /// </summary>
    public enum PopupMessage
    {
        LoadDataNoInternet,
        BuyItemNoInternet,
        RestoreFailed,
        SetupFailed,
        IAPDisabledOnDevice
    }
}
