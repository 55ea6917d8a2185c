/*
 * Schedules image loading for the store items. Cached images are loaded from disk at once.
 * Uncached ones are queued and fetched from the web one per LoadingInterval seconds through the
 * timer. Every new request stops the pending timer task and drops the previous queue, so only the
 * latest item list is loaded. UnloadImages stops the queue and releases every loaded image.
 */
using System.Collections.Generic;

namespace DRATEREX.IAP.Overlay.UI
{
    public class ImageLoaderFlow : IImageLoaderFlow
    {
        private const float LoadingInterval = 0.5f;
        
        private readonly ItemImageLoader _imageLoader;
        /// <summary>
        /// A stack, so web downloads run in reverse of the item list order.
        /// </summary>
        private readonly Stack<IUIItem> _uiItemsWaitingToBeLoaded = new Stack<IUIItem>();
        private int _waitTaskID;
        private readonly ITimer _timer;

        public ImageLoaderFlow(ItemImageLoader imageLoader, ITimer timer)
        {
            _imageLoader = imageLoader;
            _timer = timer;
        }

        public void LoadFromDiskAndWebImagesFor(List<IUIItem> items)
        {
			if (IsLoading())
			{
				_timer.Stop(_waitTaskID);
			}
			
			_uiItemsWaitingToBeLoaded.Clear();
			
			foreach (var item in items)
			{
				var itemImage = item.Image;
				if (_imageLoader.IsCached(itemImage.ImageURL))
				{
					_imageLoader.LoadFromDiskFor(itemImage);
				}
				else
				{
					_uiItemsWaitingToBeLoaded.Push(item);
				}
			}
			
            LoadMissingImageFromWebOneByOne(thenDisplay:true);
        }

        public void UnloadImages()
        {
            if (IsLoading())
            {
                _timer.Stop(_waitTaskID);
            }

            _imageLoader.UnloadEveryImages();
            
            _uiItemsWaitingToBeLoaded.Clear();
        }

        public void LoadInBackgroundWebImagesFor(List<IUIItem> items)
        {
            if (IsLoading())
            {
                _timer.Stop(_waitTaskID);
            }
            
            _uiItemsWaitingToBeLoaded.Clear();

            foreach (var item in items)
            {
                var image = item.Image;
                var imageURL = image.ImageURL;
                if (_imageLoader.IsCached(imageURL))
                {
                    continue;
                }

                _uiItemsWaitingToBeLoaded.Push(item);
            }

            LoadMissingImageFromWebOneByOne(thenDisplay:false);
        }
        
  		/// <summary>
  		/// Starts one download at once, then re-schedules itself while items remain. For example,
  		/// three queued items start at 0, 0.5 and 1.0 seconds.
  		/// </summary>
  		private void LoadMissingImageFromWebOneByOne(bool thenDisplay)
        {
            if (_uiItemsWaitingToBeLoaded.Count > 0)
            {
                var nextItem = _uiItemsWaitingToBeLoaded.Pop();
                _imageLoader.LoadFromWebFor(nextItem.Image, thenDisplay);
            }

            if (_uiItemsWaitingToBeLoaded.Count > 0)
            {
                _waitTaskID = _timer.WaitSeconds(LoadingInterval, () => LoadMissingImageFromWebOneByOne(thenDisplay));
            }
        }

        /// <summary>
        /// True only while items are still queued, which is exactly when a timer task is pending,
        /// since the last pop schedules none.
        /// </summary>
        private bool IsLoading()
        {
            return _uiItemsWaitingToBeLoaded.Count > 0;
        }
    }
}
