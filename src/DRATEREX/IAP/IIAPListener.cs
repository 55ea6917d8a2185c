/*
 * What the game hears from the purchase overlay: setup done, the store opened or closed, an item bought.
 */
namespace DRATEREX.IAP
{
    public interface IIAPListener
    {
        void DoSetupCompleted();
        void DoToggleStoreUI(bool isOpen);
        void DoItemBought(string ID);
    }
}
