/*
 * Merges the store's item list into backend item data and works out which items to show as owned.
 * Prices and ownership are copied by ID. Ownership then spreads through bundle contents. Finally,
 * bundles whose remaining unowned contents cost less than the bundle itself are also marked owned.
 * ParsePrice turns store price text into numbers for that comparison, and CheckDataIntegrity
 * rejects downloads whose access points lack images.
 */
namespace DRATEREX.IAP.Overlay
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text.RegularExpressions;

    using DRATEREX.IAP.Base;
    using DRATEREX.IAP.Overlay.Data;
    using DRATEREX.IAP.Promises;

    public static class DataSynchronizer
    {
        public static void SynchronizeData(List<BaseItemData> iapBaseData, IAPBackendData backendData)
        {
            IAP.Logger.Log("Synchronize data from IAP Base with backend data.");

            foreach (BackendItemData itemData in backendData.BackendItemDatas)
            {
                // Every backend item starts unowned, so items missing from the store list end up
                // unowned and keep their backend price; if the store list repeats an ID, the later
                // entry overwrites the earlier one.
                itemData.IsBought = false;
                foreach (BaseItemData iapItemData in iapBaseData)
                {
                    if (iapItemData.ID == itemData.ID)
                    {
                        itemData.Price = iapItemData.ItemPrice;
                        itemData.IsBought = iapItemData.IsBought;
                    }
                }
            }

            // Runs after the copy loop so every owned flag from the store is in place before it is
            // spread to bundle contents.
            foreach (BackendItemData itemData in backendData.BackendItemDatas)
            {
                if (itemData.IsBought)
                {
                    GreyOutItemIncludedInBundle(backendData, itemData.ID);
                }
            }

            // Must come after the spreading, because a bundle's value depends on which of its
            // contents are owned.
            GreyOutBundlesWithMostItemsBought(backendData);
        }

        private static void GreyOutItemIncludedInBundle(IAPBackendData backendData, string itemID)
        {
            BackendItemData itemData = backendData.GetItem(itemID);
            BuyItemsIncludedInBoughtBundle(itemData, backendData);
        }

        private static void BuyItemsIncludedInBoughtBundle(BackendItemData itemData, IAPBackendData backendData,
            List<string> checkedItems = null)
        {
            // One list is shared through the whole recursion from a top-level call, so an item
            // reached twice, or a bundle that contains itself, is visited only once.
            if (checkedItems == null)
            {
                checkedItems = new List<string>();
            }

            if (itemData.BundleIncludedItems != null)
            {
                foreach (string includedItemID in itemData.BundleIncludedItems)
                {
                    if (checkedItems.Contains(includedItemID))
                    {
                        // Avoids loop
                        continue;
                    }

                    BackendItemData includedItemData = backendData.GetItem(includedItemID);
                    includedItemData.IsBought = true;
                    checkedItems.Add(includedItemID);
                    BuyItemsIncludedInBoughtBundle(includedItemData, backendData, checkedItems);
                }
            }
        }

        private static void GreyOutBundlesWithMostItemsBought(IAPBackendData backendData)
        {
            foreach (BackendItemData itemData in backendData.BackendItemDatas)
            {
                // Checks if item is a bundle.
                if (itemData.BundleIncludedItems == null || itemData.BundleIncludedItems.Length == 0)
                {
                    continue;
                }

                // Checks if current item's price can be parsed.
                if (!ParsePrice(itemData.Price, out float itemPrice))
                {
                    continue;
                }

                var includedItemsPriceCumul = 0f;

                foreach (string includedItemID in itemData.BundleIncludedItems)
                {
                    // Checks if item is not bought and if its price can be parsed.
                    if (!backendData.GetItem(includedItemID)
                            .IsBought
                        && ParsePrice(backendData.GetItem(includedItemID)
                                .Price, out float includedItemPrice))
                    {
                        includedItemsPriceCumul += includedItemPrice;
                    }
                }

                // For example, a bundle priced 10 that contains an unowned item at 6 and an owned
                // item at 5 gives a total of 6, which is below 10, so the bundle is marked owned.
                // Contents whose price cannot be parsed add nothing to the total.
                if (includedItemsPriceCumul < itemPrice)
                {
                    itemData.IsBought = true;
                }
            }
        }

        public static bool ParsePrice(string price, out float priceValue)
        {
            var isValid = false;
            priceValue = 0f;

            if (!string.IsNullOrEmpty(price))
            {
                // Takes the first run of digits with an optional separator, so "$4,99" gives
                // "4,99", which is read as 4.99; null, empty or digit-free text returns false with
                // 0.
                Match number = Regex.Match(price, @"\d+\.?\,?\d*");

                isValid = float.TryParse(number.Value.Replace(",", "."), NumberStyles.Float,
                    CultureInfo.InvariantCulture, out priceValue);
            }

            return isValid;
        }

        public static bool CheckDataIntegrity(IAPBackendData data, out string errors)
        {
            errors = string.Empty;
            var valid = true;

            foreach (BackendItemData item in data.BackendItemDatas)
            {
                foreach (AccessPointConfig accessPointConfig in item.AccessPointConfigs)
                {
                    // Stops at the first access point without an image for each item, so each item
                    // adds at most one message; the messages are joined with no separator.
                    if (string.IsNullOrEmpty(accessPointConfig.ImagePath))
                    {
                        errors += "Image of " + item.ID + " is missing in access point " + accessPointConfig.ID;
                        valid = false;
                        break;
                    }
                }
            }

            return valid;
        }
    }
}
