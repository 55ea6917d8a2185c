/*
 * Drives the starter button. It shows or hides the view, opens the shop through the callback it
 * was given when the shop button is clicked on an uncovered screen, and shows or hides the
 * exclamation point according to the backend data.
 */
using DRATEREX.IAP.Overlay.Data;

namespace DRATEREX.IAP.Overlay.UI
{
    using System;

    public interface IUIController
    {
        void ButtonClicked(IUIButton button);
    }

    public class StarterUIController : IUIController
    {
        private readonly IStarterUI _ui;
        private readonly IScreenInfo _screenInfo;
        private readonly Action _openShopAction;

        private IAPBackendData _data;

        /// <summary>
        /// The view is initialized first and then given this controller, so its button clicks come
        /// back to ButtonClicked.
        /// </summary>
        public StarterUIController(IStarterUI ui, Action onOpenShop, IScreenInfo screenInfo)
        {
            _ui = ui;
            _ui.Initialize();
            _ui.SetController(this);
            _screenInfo = screenInfo;
            _openShopAction = onOpenShop;
        }

        public void ShowUI()
        {
            _ui.Show();
        }

        public void HideUI()
        {
            _ui.Hide();
        }

        public void ButtonClicked(IUIButton button)
        {
            // Clicks on any other button, or clicks while the screen is covered, are ignored.
            if (button == _ui.ShopButton && !_screenInfo.IsScreenCovered())
            {
                _openShopAction();
            }
        }

        public void DoBackendDataLoaded(IAPBackendData data)
        {
            if (data.ExclamationPointDisplayed)
            {
                _ui.DisplayExclamationPoint();
            }
            else
            {
                _ui.HideExclamationPoint();
            }
        }
    }
}
