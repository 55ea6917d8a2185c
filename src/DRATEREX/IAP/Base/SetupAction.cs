/*
 * Picks a store implementation for the given platform, subscribes to its setup events and starts
 * its setup with the items from the database. Once the store reports success or failure,
 * SetupAction relays that through its own OnSucceeded or OnFailed events. Two flags track the
 * state: one while setup is in progress and one after it has succeeded.
 */
using System;
using DRATEREX.Deploy.Platforms;
using Platform= DRATEREX.Deploy.Platforms.IPlatform;
using UnityEngine;

namespace DRATEREX.IAP.Base
{
    public class SetupAction
    {
        public event Action<IStore> OnSucceeded;
        public event Action<InitializeIAPBaseError> OnFailed;

        private readonly Platform _platform;
        private readonly IAPItemDatabase _itemDatabase;

        private IStore _chosenStore;

        private bool _isSettingUp;
        private bool _hasSetupStore;

        public SetupAction(Platform platform, IAPItemDatabase itemDatabase)
        {
            _platform = platform;
            _itemDatabase = itemDatabase;
        }

        public void Setup()
        {
            // Setup throws while a setup is running or after one has succeeded. After a failure
            // both flags are false, so a retry is allowed.
            if (_hasSetupStore || _isSettingUp)
            {
                throw new AlreadyInitializedException();
            }

            var store = CreateStore(_platform);
                
            // With no matching store, nothing is set up and neither OnSucceeded nor OnFailed is
            // raised. The flags stay false.
            if (store == null)
            {
                Logger.Log("No store for platform: " + _platform + " was found! IAP System is disabled.");
                return;
            }
            _chosenStore = store;

            // Listeners are attached before SetupStore so that a result reported during Setup is
            // not missed.
            _isSettingUp = true;
            SetupListeners();
            SetupStore();
        }

        private static IStore CreateStore(Platform platform)
        {
            IStore store = null;

            // In the editor this check comes first, so the generic Unity store is used whatever
            // the platform is.
            if (Application.isEditor)
            {
                store = new IAPStoreUnity();
            }
            else if (platform is IOS)
            {
                store = new IAPStoreiOS();
            }
            else if (platform is Amazon)
            {
                store = new IAPStoreAmazon();
            }
            else if (platform is Google)
            {
                store = new IAPStoreGooglePlay();
            }

            return store;
        }

        private void SetupListeners()
        {
            _chosenStore.OnSetupSucceeded += OnSetupSucceeded;
            _chosenStore.OnSetupFailed += OnSetupFailed;
        }

        private void SetupStore()
        {
            var itemsSold = _itemDatabase.GetItems();
            _chosenStore.Setup(itemsSold);
        }

        private void OnSetupSucceeded()
        {
            Logger.Log("Store setup for " + _chosenStore.GetType() + " was successful!");

            _hasSetupStore = true;
            _isSettingUp = false;

            OnSucceeded?.Invoke(_chosenStore);
        }

        private void OnSetupFailed(InitializeIAPBaseError initializeIAPError)
        {
            Logger.Log("Store setup for " + _chosenStore.GetType() + " was unsuccessful! Error: " + initializeIAPError);
            // Only _isSettingUp is reset here; _hasSetupStore stays false, which lets Setup be
            // called again.
            _isSettingUp = false;

            OnFailed?.Invoke(initializeIAPError);
        }
    }

    public class AlreadyInitializedException : Exception
    {
    }
}
