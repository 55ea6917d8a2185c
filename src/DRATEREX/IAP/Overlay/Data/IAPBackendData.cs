/*
 * The overlay's backend data ("iapData" of the backend document, and the cached copy): the items
 * sold, each with its look at every access point that offers it. Colours are on a 0-255 scale.
 */
using System;
using System.Linq;

namespace DRATEREX.IAP.Overlay.Data
{
    public class IAPBackendData
    {
        public BackendItemData[] BackendItemDatas = new BackendItemData[0];
        public ABTesting ABTestingID;
        public int BackendVersion { get; set; }
        public bool ExclamationPointDisplayed;
        public Color BackgroundColor = new Color();

        public BackendItemData GetItem(string id) => BackendItemDatas.FirstOrDefault(item => item.ID == id);
    }

    public class BackendItemData
    {
        public string ID;
        public ItemType ItemType;
        public string Price { get; set; }
        public bool IsBought { get; set; }
        /// <summary>The items a bundle holds; null or empty when the item is no bundle.</summary>
        public string[] BundleIncludedItems;
        public AccessPointConfig[] AccessPointConfigs = new AccessPointConfig[0];

        /// <summary>Null when the item is not offered at that access point.</summary>
        public AccessPointConfig GetAccessPointConfig(string accessPointID) =>
            AccessPointConfigs.FirstOrDefault(config => config.ID == accessPointID);
    }

    public class AccessPointConfig
    {
        public string ID;
        public string ImagePath;
        public ItemSize ItemSize;
        public int Placement;
        public ButtonData BuyButtonData = new ButtonData();
        public LabelData Title = new LabelData();
        public LabelData Description = new LabelData();
        public StickerData Sticker = new StickerData();
    }

    public class ButtonData
    {
        public Color BackgroundColor = new Color();
        public LabelData LabelData = new LabelData();
    }

    public class LabelData
    {
        public string Text = string.Empty;
        public Color TextColor = new Color();
    }

    public class StickerData
    {
        public Color BackgroudColor = new Color();
        public LabelData LabelData = new LabelData();
        public bool IsEnable;
    }

    /// <summary>A colour with channels from 0 to 255.</summary>
    public class Color
    {
        public float r, g, b;

        public Color() { }

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
        }
    }

    public class ItemPlacement
    {
        public int x, y;

        public ItemPlacement() { }

        public ItemPlacement(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public enum ItemSize { Small, Large }

    /// <summary>The store's product types, in the same order.</summary>
    public enum ItemType { Consumable, NonConsumable, Subscription }

    public enum ABTesting { None, Original }

    public enum LoadingError { None, CacheError, DifferentCacheVersion, CannotConnect }

    public class ImageData
    {
        public ImageData(object imageContent, string imageURL)
        {
            ImageContent = imageContent;
            ImageURL = imageURL;
        }

        public string ImageURL { get; }
        public object ImageContent { get; }
    }

    public class BackendDataLoadingResult
    {
        public BackendDataLoadingResult(IAPBackendData backendData, LoadingError loadingError)
        {
            BackendData = backendData;
            LoadingError = loadingError;
        }

        public IAPBackendData BackendData { get; }
        public LoadingError LoadingError { get; }
    }
}
