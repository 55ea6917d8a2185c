/*
 * Pool of UI items that hands them out in list order and grows on demand. PullOut returns the next
 * unpulled item, creating and initializing a new one when every item is in use. RecycleAll
 * recycles every item and marks none as in use.
 */
using System.Collections.Generic;
using System.Linq;

namespace DRATEREX.IAP.Overlay.UI
{
    public class UIItemPool
    {
        private readonly List<IUIItem> _uiItems;
        private readonly List<IUIItem> _uiItemsPulled;
        private readonly IUIItemInstantiator _itemInstantiator;

        public UIItemPool(IEnumerable<IUIItem> uiItems, IUIItemInstantiator itemInstantiator)
        {
            _uiItems = uiItems.ToList();
            _uiItemsPulled = new List<IUIItem>(_uiItems.Count);
            _itemInstantiator = itemInstantiator;
            // The items passed in are recycled here but not initialized; only items created by
            // PullOut are initialized.
            RecycleAll();
        }

        public IUIItem PullOut()
        {
            if (_uiItemsPulled.Count == _uiItems.Count)
            {
                var newUIItem = _itemInstantiator.Instantiate();
                newUIItem.Initialize();
                _uiItems.Add(newUIItem);
            }

            // Pulled items are always the first entries of _uiItems, so the pulled count is the
            // index of the next free item.
            var uiItem = _uiItems[_uiItemsPulled.Count];
            _uiItemsPulled.Add(uiItem);
            return uiItem;
        }

        /// <summary>
        /// Returns the live list, which changes with later pulls and recycles.
        /// </summary>
        public IEnumerable<IUIItem> InUse()
        {
            return _uiItemsPulled;
        }

        public IEnumerable<IUIItem> All()
        {
            return _uiItems;
        }

        public void RecycleAll()
        {
            foreach (var uiItem in _uiItems)
            {
                uiItem.Recycle();
            }
            _uiItemsPulled.Clear();
        }
    }
}
