/*
 * Drives the store overlay. Backend data arrives from the cache, from a download or from IAP
 * setup, and is pushed into the UI for the current access point. Images then start loading: from
 * disk and web when the store is or will be on screen, in the background otherwise. A purchase
 * records the clicked item and opens the IAPLock, which later calls back DoOnUnlockingSucceeded or
 * DoOnUnlockingFailed. _iapData must be set before FetchData or the analytics helpers run.
 * _didShowNoInternetPopup allows one connection or setup popup per opening and is reset by Close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRATEREX.IAP.Base;
using DRATEREX.IAP.Overlay.Data;
using DRATEREX.IAP.Overlay.UI.Exception;

namespace DRATEREX.IAP.Overlay.UI
{
	public class StoreUIController : IUIController, IIAPLockListener
	{
		private readonly IStoreUI _ui;
		private readonly IImageLoaderFlow _imageLoaderFlow;
		private readonly IAPLock _iapLock;
		private readonly IScreenInfo _screenInfo;
		
		/// <summary>
		/// Access point used by TransferData until Open replaces it, so data that arrives before
		/// the first Open is laid out for this value.
		/// </summary>
		private string _accessPointID = "Start";
		private IAPBackendData _iapData;
		/// <summary>
		/// Once cached data has been shown, later connection failures show only the indicator and
		/// no popup, since the store already has content.
		/// </summary>
		private bool _alreadyGotDataFromCache;
		private bool _didShowNoInternetPopup;
		
		public System.Action OnShopClosed;
		public System.Action OnRestoringItems;
		public System.Action<string> OnBuyingItem;
		private IUIItem _itemClicked;
		
		/// <summary>
		/// The UI is initialized, then hidden until Open shows it, before it is handed to the lock. The lock's UIView and listener
		/// setters throw LockedOpenException while the lock is open. The loading animation stays
		/// until DoBackendDataDownloaded hides it.
		/// </summary>
		public StoreUIController(IStoreUI ui, IImageLoaderFlow imageLoaderFlow, IAPLock iapLock, IScreenInfo screenInfo)
		{
			_ui = ui;
			_ui.Initialize();
			_ui.SetController(this);
			_ui.Hide();

			_iapLock = iapLock;
			_iapLock.UIView = _ui;
			_iapLock.IAPLockListener = this;
			
			_imageLoaderFlow = imageLoaderFlow;

			_screenInfo = screenInfo;
			
			_ui.ShowLoadingAnimation();
		}

		public void HideRestoreButton()
		{
			_ui.HideRestoreButton();
		}
		
		public void DoCachedBackendDataLoaded(IAPBackendData data)
		{
			_alreadyGotDataFromCache = true;
			TransferData(data);
		}

		/// <summary>
		/// The indicator is always shown. The popup needs all three conditions: no cached data, no
		/// popup yet since the last Close, and the UI on screen.
		/// </summary>
		public void DoCannotConnectBackendServer()
		{
			ShowNoInternetIndicator();
			if (!_alreadyGotDataFromCache && !_didShowNoInternetPopup && _ui.OnScreen)
			{
				IAP.Logger.Log("Could not connect to backend. Display popup.");
				ShowMessagePopup(PopupMessage.LoadDataNoInternet);
				
				_didShowNoInternetPopup = true;
			}
		}
		
		public void DoBackendDataDownloaded(IAPBackendData data)
		{
			HideNoInternetIndicator();
			_ui.HideLoadingAnimation();
			TransferData(data);
		}

		/// <summary>
		/// Rebuilds the items with the last known access point and then asks the UI to relayout.
		/// </summary>
		public void TransferData(IAPBackendData data)
		{
			IAP.Logger.Log("Transfer Data to UI.");
			_iapData = data;
			FetchData(_accessPointID);
			_ui.UpdateLayout();
		}

		/// <summary>
		/// willBeOnScreen lets Open choose the on-screen loading path before _ui.Show() makes
		/// OnScreen true.
		/// </summary>
		private void FetchData(string accessPoint, bool willBeOnScreen = false)
		{
			UIItemDataFetcher.FetchData(_iapData, _ui, accessPoint, Purchase, PlayVideo, _screenInfo);

			if (willBeOnScreen || _ui.OnScreen)
			{
				_imageLoaderFlow.LoadFromDiskAndWebImagesFor(GetPool_UIItemsInUse());
			}
			else
			{
				_imageLoaderFlow.LoadInBackgroundWebImagesFor(GetPool_UIItemsInUse());
			}
		}

		/// <summary>
		/// Only pulled items are included, large ones first and then small ones.
		/// </summary>
		private List<IUIItem> GetPool_UIItemsInUse()
		{
			var items = new List<IUIItem>(_ui.UILargeItemsPool.InUse());
			items.AddRange(_ui.UISmallItemsPool.InUse());
			return items;
		}
		
		private void ShowNoInternetIndicator()
		{
			_ui.ShowNoInternetIndicator();
		}

		private void HideNoInternetIndicator()
		{
			_ui.HideNoInternetIndicator();
		}
		
		private void ShowMessagePopup(PopupMessage message)
		{
			_ui.ShowMessagePopup(message);
		}

		private void PlayVideo(IUIItem item, string videoPath)
		{
			LogPlayVideoAnalyticEvent(item);
			_ui.PlayVideo(videoPath);
		}

		/// <summary>
		/// The tap is logged even for greyed-out items. The item is only remembered when the lock
		/// is opened, so DoOnUnlockingSucceeded buys the last item accepted here.
		/// </summary>
		public void Purchase(IUIItem item)
		{
			LogPurchaseAnalyticEvent(item);
			
			if (item.GreyedOut)
			{
				IAP.Logger.Log("Item " + item.ID + " already bought");
				return;
			}
			
			IAP.Logger.Log("Clicked on Buy Button for item : " + item.ID);

			_itemClicked = item;
			_iapLock.OpenLock();
		}

		/// <summary>
		/// Depends on _itemClicked, which Purchase set before opening the lock.
		/// </summary>
		public void DoOnUnlockingSucceeded()
		{
			Analytics.Log_PurchaseScreenShown();
			OnBuyingItem?.Invoke(_itemClicked.ID);
		}

		/// <summary>
		/// Merges the cached purchase state into _iapData, then re-greys the shown items to match.
		/// </summary>
		public void DoSucceedPurchaseItem(List<BaseItemData> cachedData)
		{
			DataSynchronizer.SynchronizeData(cachedData, _iapData);		
			SynchronizeUI();
		}

		/// <summary>
		/// Backend items with no UI item in either pool are skipped.
		/// </summary>
		private void SynchronizeUI()
		{
			foreach (var itemData in _iapData.BackendItemDatas)
			{
				var uiItem = GetUIItem(itemData.ID);
				if (uiItem != null)
				{
					uiItem.GreyedOut = itemData.IsBought;
				}
			}
		}
		
		/// <summary>
		/// A user cancellation shows nothing. Every error other than IAPUnavailable is reported
		/// with the no-internet purchase message.
		/// </summary>
		public void DoPurchaseFailed(IAPBasePurchaseError error)
		{
			if (error == IAPBasePurchaseError.IAPUnavailable)
			{
				ShowMessagePopup(PopupMessage.IAPDisabledOnDevice);
			}
			else if (error != IAPBasePurchaseError.UserCancelled)
			{
				ShowMessagePopup(PopupMessage.BuyItemNoInternet);
			}
		}

		public void DoOnUnlockingFailed()
		{
			_itemClicked = null;
		}

		/// <summary>
		/// Without data, only the store is shown. When data arrives later, TransferData fetches it
		/// with this access point.
		/// </summary>
		public void Open(string accessPoint)
		{
			_accessPointID = accessPoint;

			if (_iapData != null)
			{
				FetchData(accessPoint, true);
			}
			
			_ui.Show();
			Analytics.Log_Enter(accessPoint);
		}

		/// <summary>
		/// The lock is force-closed so interaction is re-enabled. Clearing the popup flag lets the
		/// next opening show a failure popup again.
		/// </summary>
		public void Close()
		{
			_iapLock.ForceClose();
			_ui.Hide();
			_didShowNoInternetPopup = false;
			_imageLoaderFlow.UnloadImages();
			OnShopClosed?.Invoke();
		}

		private void Restore()
		{
			OnRestoringItems?.Invoke();
		}

		public void DoRestoreFailed()
		{
			ShowMessagePopup(PopupMessage.RestoreFailed);
		}

		public void ButtonClicked(IUIButton button)
		{
			if (button == _ui.CloseButton)
			{
				Close();
			}
			else if (button == _ui.RestoreButton)
			{
				Restore();
			}
		}

		/// <summary>
		/// Searches the large pool first and returns null when neither pool has the ID.
		/// </summary>
		private IUIItem GetUIItem(string itemID)
		{
			var uiItem = _ui.UILargeItemsPool.InUse().FirstOrDefault(item => item.ID == itemID);

			if (uiItem == null)
			{
				uiItem = _ui.UISmallItemsPool.InUse().FirstOrDefault(item => item.ID == itemID);
			}

			return uiItem;
		}

		public void DoIAPBaseSetupSucceed(IAPBackendData data)
		{
			TransferData(data);
			HideNoInternetIndicator();
		}

		/// <summary>
		/// Uses the same once-per-opening flag as the connection popup, so at most one of the two
		/// popups appears.
		/// </summary>
		public void DoIAPBaseSetupFailed(InitializeIAPBaseError error)
		{
			PopupMessage popupMessage = PopupMessage.SetupFailed;
			if (error == InitializeIAPBaseError.IAPDisabledOnDevice)
			{
				popupMessage = PopupMessage.IAPDisabledOnDevice;
			}
			
			if (_ui.OnScreen && !_didShowNoInternetPopup)
			{
				ShowMessagePopup(popupMessage);
				_didShowNoInternetPopup = true;
				ShowNoInternetIndicator();
			}
		}

		/// <summary>
		/// Picks the big or small analytics event from the item size configured for the current
		/// access point, not from the UI item.
		/// </summary>
		private void LogPlayVideoAnalyticEvent(IUIItem item)
		{
			var itemData = _iapData.GetItem(item.ID);
			var accessPointConfig = itemData.GetAccessPointConfig(_accessPointID);
			if (accessPointConfig.ItemSize == ItemSize.Large)
			{
				Analytics.Log_BigVideoTap(item.ID, accessPointConfig.Placement);
			}
			else
			{
				Analytics.Log_SmallVideoTap(item.ID, accessPointConfig.Placement);
			}
		}
		
		private void LogPurchaseAnalyticEvent(IUIItem item)
		{
			var itemData = _iapData.GetItem(item.ID);
			var accessPointConfig = itemData.GetAccessPointConfig(_accessPointID);
			if (accessPointConfig.ItemSize == ItemSize.Large)
			{
				Analytics.Log_BigBuyTap(item.ID, accessPointConfig.Placement);
			}
			else
			{
				Analytics.Log_SmallBuyTap(item.ID, accessPointConfig.Placement);
			}
		}
	}
}
