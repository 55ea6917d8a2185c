/*
 * Holds the starter and store UI views together as one read-only pair, set once at construction.
 */
namespace DRATEREX.IAP.Overlay.UI
{

    public class IAPViews
    {
        public readonly IStarterUI StarterUI;
        public readonly IStoreUI StoreUI;


        public IAPViews(IStarterUI starterUI, IStoreUI storeUI)
        {
            StarterUI = starterUI;
            StoreUI = storeUI;
        }
    }
}
