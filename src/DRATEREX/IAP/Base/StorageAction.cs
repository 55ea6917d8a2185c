/*
 * Wraps StorageIO so that DataUpdater.UpdateData runs before any load, save or cache check is made
 * through this wrapper.
 */
namespace DRATEREX.IAP.Base
{
    /// <summary>
    /// A <see cref="StorageIO"/> wrapper that makes sure the cache is updated before we call it.
    /// </summary>
    public class StorageAction
    {
        private readonly StorageIO _storageIO;

        private bool _dataUpdated;

        public StorageAction(StorageIO storage)
        {
            // _dataUpdated is an instance field that starts false, so each new StorageAction calls
            // DataUpdater.UpdateData once.
            EnsureCachedDataUpdated();

            _storageIO = storage;
        }

        private void EnsureCachedDataUpdated()
        {
            if (!_dataUpdated)
            {
                DataUpdater.UpdateData();
                _dataUpdated = true;
            }
        }
        public IAPItemDatabase LoadFromDisk()
        {
            return _storageIO.Load();
        }

        public bool HasCache()
        {
            return _storageIO.HasCache();
        }

        public void StoreToDisk(IAPItemDatabase itemDatase)
        {
            _storageIO.Save(itemDatase);
        }
    }
}
