/*
 * Lazily created singleton linking the IAP module to DPBase. It writes the API version and A/B
 * test arguments into DPBase runtime data, reports on-screen state and exposes backend data as a
 * promise. DoModuleInitialized creates the promise and subscribes to the data and failure events
 * before announcing the module. A fetch failure rejects the current promise, replaces it with a
 * new one and requests a re-fetch, so callers must call GetFetchedData again to wait for the next
 * attempt.
 */
using DRATEREX.Base;
using DRATEREX.Base.EventAggregator;
using DRATEREX.IAP.Overlay.Data;
using DRATEREX.IAP.Promises;
using JetBrains.Annotations;

namespace DRATEREX.IAP.Overlay.Unity
{
	[UsedImplicitly]
	public class DPBaseProxy : IDPBaseProxy
	{
		private static DPBaseProxy _instance;
		private Promise<string> _fetchedDataPromise;
		
		private DPBaseProxy()
		{
		}

		public static DPBaseProxy Instance
		{
	        // Created on first access; there is no locking.
	        get { return _instance ?? (_instance = new DPBaseProxy()); }
		}

		public void SetBackendVersionRequested()
		{
			DPBase.Instance.RuntimeCoreData.iapInformationData.apiVersion = IAP.BackendVersion.ToString();
		}
		
		public void DoModuleInitialized()
		{
			_fetchedDataPromise = new Promise<string>();
			
			DPBaseEventAggregator.GetEvent<OnIAPReceiveDataEvent>().Subscribe(HandleOnDataFetched);
			DPBaseEventAggregator.GetEvent<OnDataFetchFailureEvent>().Subscribe(HandleOnFetchFailed);
			DPBaseEventAggregator.GetEvent<OnModuleInitializedEvent>().Publish(IAP.IAPModuleKey);
		}

		public void SetABTesting(ABTesting abTesting)
		{
			// Original leaves any existing fetching arguments unchanged.
			if (abTesting != ABTesting.Original)
			{
				DPBase.Instance.RuntimeCoreData.iapInformationData.dataFetchingArguments = new[] {abTesting.ToString()};
			}
		}

		public bool IsScreenBusy()
		{
			return DPBase.IsOnScreen;
		}

		public void SetModuleOnScreen(bool onScreen)
		{
			IAPModuleProxy.SetModuleOnScreen(onScreen);
		}

		public IPromise<string> GetFetchedData()
		{
			return _fetchedDataPromise;
		}

		private void HandleOnDataFetched(object args)
		{
			IAP.Logger.Log("Data fetched by DPBase.");
			// The event argument is cast to string, which throws if DPBase publishes another type.
			_fetchedDataPromise.Resolve((string) args);
		}

		private void HandleOnFetchFailed()
		{
			IAP.Logger.Log("DPBase failed fetching data.");
			_fetchedDataPromise.Reject(new System.Exception("DPBase failed fetching data from the backend server"));
			_fetchedDataPromise = new Promise<string>();
			DPBaseEventAggregator.GetEvent<OnDataReFetchRequestedEvent>().Publish();
		}
	}
}
