/*
 * Unity view for the small starter overlay: it finds its shop button, shows or hides an
 * exclamation marker, and forwards clicks to the starter controller. Show activates the object and
 * plays the button's entry animation one frame later. Hide cancels that pending entry and plays
 * the exit, and the object is deactivated only when the exit calls back.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;
using IUIButton = DRATEREX.IAP.Overlay.UI.IUIButton;
using IUIController = DRATEREX.IAP.Overlay.UI.IUIController;
using IStarterUI = DRATEREX.IAP.Overlay.UI.IStarterUI;
using StarterUIController = DRATEREX.IAP.Overlay.UI.StarterUIController;
using IUIView = DRATEREX.IAP.Overlay.UI.IUIView;

namespace DRATEREX.IAP.Overlay.Unity
{
    public class UnityStarterUI : MonoBehaviour, IStarterUI
    {
        [SerializeField] private GameObject _exclamationPoint = null;
        
        private StarterUIController _controller;
        
        public IUIButton ShopButton { get; private set; }

        public void DisplayExclamationPoint()
        {
            _exclamationPoint.SetActive(true);
        }

        public void HideExclamationPoint()
        {
            _exclamationPoint.SetActive(false);
        }
        
        /// <summary>
        /// Must run before Show, Hide or a click, since each of them uses ShopButton.
        /// </summary>
        public void Initialize()
        {
            ShopButton = GetComponentInChildren<OpenShopButton>();
            ShopButton.Initialize();
        }

        public void EnableInteraction()
        {
        }
        
        public void DisableInteraction()
        {
        }

        public void SetController(IUIController controller)
        {
            // The cast throws if any other controller type is passed.
            _controller = (StarterUIController) controller;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            // Started after SetActive because a coroutine cannot start on an inactive object.
            StartCoroutine(EnterNextFrameCoroutine());
        }

        private IEnumerator EnterNextFrameCoroutine()
        {
            yield return null;
            ((OpenShopButton) ShopButton).Enter();
        }
        
        public void Hide()
        {
            // Stops a pending Enter so it cannot fire after the exit has begun.
            StopAllCoroutines();
            ((OpenShopButton)ShopButton).Exit(HideUI);
        }

        private void HideUI()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Public and parameterless so it can be bound as a click callback outside code.
        /// </summary>
        [UsedImplicitly]
        public void ShopButton_Clicked()
        {
            _controller.ButtonClicked(ShopButton);
        }
    }
}
