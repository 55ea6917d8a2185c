/*
 * Turns backend item data into on-screen items for one access point. It keeps the items configured
 * for that access point, sorts them by Placement and pulls a large or small pooled UI item for
 * each. It then computes grid positions for the orientation and fills and shows every item. Both
 * pools are recycled first, so items from an earlier fetch are dropped. Any exception is logged
 * and rethrown as DataFetchingException.
 */
using System;
using System.Collections.Generic;
using DRATEREX.IAP.Overlay.Data;
using DRATEREX.IAP.Overlay.UI;

namespace DRATEREX.IAP.Overlay.UI
{
    public static class UIItemDataFetcher
    {
        public static void FetchData(IAPBackendData iapBackendData, IStoreUI ui, string accessPoint,
            Action<IUIItem> buy, Action<IUIItem, string> playVideo, IScreenInfo screenInfo)
        {
            try
            {
                ui.BackgroundColor = iapBackendData.BackgroundColor;

                var iapItems = GetItemsToConsider(iapBackendData.BackendItemDatas, accessPoint);
                SortIAPItemsBasedOnPlacement(iapItems, accessPoint);
                var uiItems = SpawnItemsFromData(iapItems, ui, accessPoint);
                
                PlaceItems(uiItems, screenInfo.IsLandscape());

                // iapItems and uiItems line up index by index because SpawnItemsFromData pulls
                // exactly one UI item per data item, in order.
                for (var i = 0; i < iapItems.Count; i++)
                {
                    FetchDataInUIItem(iapItems[i], accessPoint, buy, playVideo, uiItems[i]);
                    uiItems[i].Show();
                }
            }
            catch (System.Exception ex)
            {
                IAP.Logger.Log("An error happened when trying to fetch IAP data in one of the ui item. \n" + ex.Message + "\n" + ex.StackTrace);
                throw new Exceptions.DataFetchingException();
            }
        }
        
        /// <summary>
        /// A null access point config means the item is not offered at this access point and is
        /// left out.
        /// </summary>
        private static List<BackendItemData> GetItemsToConsider(BackendItemData[] itemsData, string accessPointID)
        {
            var list = new List<BackendItemData>();
            
            foreach (var backendItemData in itemsData)
            {
                var accessPointData = backendItemData.GetAccessPointConfig(accessPointID);
                if (accessPointData != null)
                {
                    list.Add(backendItemData);
                }
            }

            return list;
        }

        /// <summary>
        /// List.Sort is not stable, so items with equal Placement may come out in either order.
        /// </summary>
        private static void SortIAPItemsBasedOnPlacement(List<BackendItemData> iapItems, string accessPointId)
        {
			iapItems.Sort((a, b) => IAPItemsPlacementSortingMethod(a, b, accessPointId));
        }

        private static List<IUIItem> SpawnItemsFromData(List<BackendItemData> itemsData, IStoreUI ui, string accessPoint)
        {
            var itemsSpawned = new List<IUIItem>();
            ui.UILargeItemsPool.RecycleAll();
            ui.UISmallItemsPool.RecycleAll();
            
            foreach (var itemData in itemsData)
            {
                IUIItem item;
                // Any size other than Large takes an item from the small pool.
                var itemSize = itemData.GetAccessPointConfig(accessPoint).ItemSize;

                if (itemSize == ItemSize.Large)
                {
                    item = ui.UILargeItemsPool.PullOut();
                }
                else
                {
                    item = ui.UISmallItemsPool.PullOut();
                }

                itemsSpawned.Add(item);
            }


            return itemsSpawned;
        }
        
        /// <summary>
        /// Landscape fills columns of two rows: a large item takes a whole column and small items
        /// stack two per column. For example, Small, Small, Large, Small, Large gives (0,0), (0,1),
        /// (1,0), (2,0), (3,0); the last Large skips row 1 of column 2. Portrait stacks everything
        /// in column 0, with a large item taking two rows: Large, Small, Large gives (0,0), (0,2),
        /// (0,3). In landscape, items of any other size get no placement.
        /// </summary>
        public static void PlaceItems(IEnumerable<IUIItem> items, bool isLandscape)
        {
            int x = 0;
            int y = 0;

            foreach (var item in items)
            {
                if (isLandscape)
                {
                    if (item.ItemSize == ItemSize.Large)
                    {
                        if (y > 0)
                        {
                            x++;
                            y = 0;
                        }

                        item.Placement = new ItemPlacement(x, y);
                        x += 1;
                    }
                    else if (item.ItemSize == ItemSize.Small)
                    {
                        item.Placement = new ItemPlacement(x, y);
                        y += 1;

                        if (y == 2)
                        {
                            x += 1;
                            y = 0;
                        }
                    }
                }
                else
                {
                    item.Placement = new ItemPlacement(x, y);
                    if (item.ItemSize == ItemSize.Large)
                    {
                        y += 2;
                    }
                    else
                    {
                        y += 1;
                    }
                }
            }
        }
        
        /// <summary>
        /// The click handler is replaced on every fetch and captures this UI item. When the price
        /// is empty, the button keeps whatever ButtonData it already had.
        /// </summary>
        public static void FetchDataInUIItem(BackendItemData data, string accessPointID, Action<IUIItem> buy,
            Action<IUIItem, string> playVideo, IUIItem item)
        {
            var accessPointConfig = data.GetAccessPointConfig(accessPointID);

            item.ID = data.ID;
            item.BuyButton.Click = () => { buy(item); };
            if (!string.IsNullOrEmpty(data.Price))
            {
                item.BuyButton.ButtonData = new ButtonData()
                {
                    BackgroundColor = accessPointConfig.BuyButtonData.BackgroundColor,
                    LabelData = new LabelData()
                    {
                        Text = data.Price,
                        TextColor = accessPointConfig.BuyButtonData.LabelData.TextColor,
                    }
                };
            }
            
            item.Description.LabelData = accessPointConfig.Description;
            item.Title.LabelData = accessPointConfig.Title;
            item.Image.ImageURL = accessPointConfig.ImagePath;
            item.Sticker.StickerData = accessPointConfig.Sticker;
            item.GreyedOut = data.IsBought;
        }
        
        /// <summary>
        /// Orders items by their configured Placement, ascending. Both items must have a config for
        /// the access point, which GetItemsToConsider guarantees.
        /// </summary>
        private static int IAPItemsPlacementSortingMethod(BackendItemData itemA, BackendItemData itemB, string accessPoint)
        {
            var accessPointA = itemA.GetAccessPointConfig(accessPoint);
            var accessPointB = itemB.GetAccessPointConfig(accessPoint);
            return accessPointA.Placement.CompareTo(accessPointB.Placement);
        }
    }
}
