/*
 * Module entry for DPBase. The first LoadAndInitializeModule initializes IAP with the DPBaseProxy
 * singleton; later calls only republish the module-initialized event. Both flags are static, so
 * every instance shares them.
 */
using DRATEREX.Base;
using DRATEREX.Base.EventAggregator;

namespace DRATEREX.IAP.Overlay.Unity
{
    public class IAPModuleProxy : IDPBaseModuleProxy
    {
        private static bool _onScreen;
        private static bool _iapInitialized;

        public IAPModuleProxy()
        {
        }
        
        public void LoadAndInitializeModule()
        {
	        if (_iapInitialized)
	        {
		        DPBaseEventAggregator.GetEvent<OnModuleInitializedEvent>().Publish(IAP.IAPModuleKey);
		        return;
	        }
	        
            IAP.Initialize(DPBaseProxy.Instance);
            _iapInitialized = true;
        }

        public bool IsModuleOnScreen()
        {
            return _onScreen;
        }

        public string GetModuleKey()
        {
            return IAP.IAPModuleKey;
        }

        /// <summary>
        /// Static, so DPBaseProxy can set the state without holding an instance.
        /// </summary>
        public static void SetModuleOnScreen(bool onScreen)
        {
            _onScreen = onScreen;
        }
    }
}
