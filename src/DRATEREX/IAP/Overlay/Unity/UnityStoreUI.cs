/*
 * Unity view for the full store screen. Initialize saves the camera depth, finds the close,
 * restore and no-internet children, and sorts the pre-placed item views into large and small
 * pools. Show activates the screen, raises the camera depth to 95 and sizes the scroll content to
 * reach the furthest in-use item, then initializes the scroll view a frame later; Hide reverses
 * this. Clicks and the Escape key are passed to the store controller, which must be set before any
 * input arrives.
 */
using System.Collections;
using System.Collections.Generic;
using DRATEREX.IAP.Overlay.Data;
using DRATEREX.IAP.Overlay.UI;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Color = DRATEREX.IAP.Overlay.Data.Color;

namespace DRATEREX.IAP.Overlay.Unity
{
    public class UnityStoreUI : MonoBehaviour, IStoreUI
    {
        [SerializeField] private GameObject _scrollingCanvas = null;
        
        [SerializeField] private GraphicRaycaster _menuBarGraphicRaycaster = null;
        [SerializeField] private GraphicRaycaster _scrollingViewGraphicRaycaster = null;

        [SerializeField] private UnityEngine.UI.Image _background = null;
        [SerializeField] private UnityEngine.UI.Image _menuBarBackground = null;

        [SerializeField] private Camera _camera = null;
        /// <summary>
        /// Saved in Initialize and written back in Hide, so Initialize must run before the first
        /// Show.
        /// </summary>
        private float _originalCameraDepth;
        
        [SerializeField] private ScrollView _scrollView = null;
        [SerializeField] private RectTransform _scrollContentRect = null;

        [SerializeField] private LoadingCircle _loadingAnimation = null;

        private StoreUIController _controller;
        
        [SerializeField] private UIItemInstantiator _smallItemInstantiator = null;
        [SerializeField] private UIItemInstantiator _largeItemInstantiator = null;

        private NoInternetIndicator _noInternetIndicator;

        /// <summary>
        /// Uses activeInHierarchy, so this is false whenever a parent is inactive, even if this
        /// object is active.
        /// </summary>
        public bool OnScreen
        {
            get { return gameObject.activeInHierarchy; }
        }
        
        public IUIButton CloseButton { get; private set; }
        public IUIButton RestoreButton { get; private set; }
        public UIItemPool UILargeItemsPool { get; private set; }
        public UIItemPool UISmallItemsPool { get; private set; }
        
        private Popup _popup;

        public void UpdateLayout()
        {
            SetupScrollView();
        }

        /// <summary>
        /// Write-only; the same converted color goes to both the screen background and the menu
        /// bar.
        /// </summary>
        public Color BackgroundColor
        {
            set
            {
                var convertedColor = ColorConvertor.Convert(value);
                _background.color = convertedColor;
                _menuBarBackground.color = convertedColor;
            }
        }

        public void Initialize()
        {
            _originalCameraDepth = _camera.depth;
            
            CloseButton = GetComponentInChildren<CloseButton>();
            // Passing true finds the restore button and the no-internet indicator even while they
            // are inactive; the close button lookup finds only active ones.
            RestoreButton = GetComponentInChildren<RestoreButton>(true);

            _noInternetIndicator = GetComponentInChildren<NoInternetIndicator>(true);
            _popup = new Popup();
            
            SetUpItemPools();
        }

        public void EnableInteraction()
        {
            _menuBarGraphicRaycaster.enabled = true;
            _scrollingViewGraphicRaycaster.enabled = true;
        }

        public void DisableInteraction()
        {
            _menuBarGraphicRaycaster.enabled = false;
            _scrollingViewGraphicRaycaster.enabled = false;
        }

        private void SetUpItemPools()
        {
            // Inactive children are included, so every item view under the scrolling canvas joins
            // a pool whether shown or not, and each is initialized once here. Any size other than
            // Large goes to the small pool.
            var items = _scrollingCanvas.GetComponentsInChildren<IUIItem>(true);
            List<IUIItem> smallItems = new List<IUIItem>();
            List<IUIItem> largeItems = new List<IUIItem>();

            for (var index = 0; index < items.Length; index++)
            {
                var item = items[index];
                item.Initialize();

                if (item.ItemSize == ItemSize.Large)
                {
                    largeItems.Add(item);
                }
                else
                {
                    smallItems.Add(item);
                }
            }
            
            UILargeItemsPool = new UIItemPool(largeItems.ToArray(), _largeItemInstantiator);
            UISmallItemsPool = new UIItemPool(smallItems.ToArray(), _smallItemInstantiator);
        }

        public void Show()
        {
            gameObject.SetActive(true);
            _scrollingCanvas.SetActive(true);

            // Rebuilds layout now so the item positions read in SetupScrollView are current.
            Canvas.ForceUpdateCanvases();

            SetupScrollView(true);
            // A camera with greater depth renders after those with less, so the store draws over
            // them until Hide restores the saved depth.
            _camera.depth = 95;
        }

        /// <summary>
        /// The content length along the scroll axis becomes the furthest item's offset plus that
        /// item's size plus one gap. Example in landscape: furthest item at x = 1200, width 400,
        /// gap 20 gives a content width of 1620.
        /// </summary>
        private void SetupScrollView(bool resetPosition = false)
        {
            float smallItemsExtremePosition;
            var smallItemsExtremePositionObject = GetExtremePositionObject(UISmallItemsPool.InUse(), out smallItemsExtremePosition);
            
            float largeItemsExtremePosition;
            var largeItemsExtremePositionObject = GetExtremePositionObject(UILargeItemsPool.InUse(), out largeItemsExtremePosition);

            IUIItem extremePositionObject;
            float extremePosition;
            // On a tie the small item wins; when neither pool has an item beyond 0, both
            // candidates are null.
            if (smallItemsExtremePosition < largeItemsExtremePosition)
            {
                extremePosition = largeItemsExtremePosition;
                extremePositionObject = largeItemsExtremePositionObject;
            }
            else
            {
                extremePosition = smallItemsExtremePosition;
                extremePositionObject = smallItemsExtremePositionObject;
            }

            var extremePositionMonoBehaviour = (MonoBehaviour) extremePositionObject;
            // Casting null gives null, so with no in-use item past the origin the content size is
            // left unchanged.
            if (extremePositionMonoBehaviour != null)
            {
                if (UnityIAPUIHelper.IsLandscape())
                {
                    _scrollContentRect.sizeDelta = new Vector2(extremePositionMonoBehaviour.GetComponent<RectTransform>().sizeDelta.x + extremePosition + UnityIAPUIHelper.GapBetweenItems.x, _scrollContentRect.sizeDelta.y);
                }
                else
                {
                    _scrollContentRect.sizeDelta = new Vector2(_scrollContentRect.sizeDelta.x, (extremePosition + extremePositionMonoBehaviour.GetComponent<RectTransform>().sizeDelta.y + UnityIAPUIHelper.GapBetweenItems.y));
                }
            }

            // When called while the screen is hidden, for example through UpdateLayout, the scroll
            // view is not reinitialized, because coroutines cannot start on inactive objects.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(InitializeScrollViewNextFrame(resetPosition));
            }
        }
        
        private IEnumerator InitializeScrollViewNextFrame(bool resetPosition)
        {
            yield return null;
            _scrollView.Initialize(resetPosition);
        }

        private IUIItem GetExtremePositionObject(IEnumerable<IUIItem> items, out float extremePosition)
        {
            // Starting at 0 means only items beyond the origin count. In portrait, y is negated
            // because items run downward, so y = -500 counts as 500.
            extremePosition = 0;
            IUIItem extremePositionObject = null;
            foreach (var item in items)
            {
                float value;
                if (UnityIAPUIHelper.IsLandscape())
                {
                    value = ((MonoBehaviour) item).GetComponent<RectTransform>().anchoredPosition.x; 
                }
                else
                {
                    value = -((MonoBehaviour) item).GetComponent<RectTransform>().anchoredPosition.y;
                }
                if (value > extremePosition)
                {
                    extremePosition = value;
                    extremePositionObject = item;
                }
            }

            return extremePositionObject;
        }

        public void Hide()
        {
            // The scroll view is deactivated while its object is still active, before the screen
            // goes inactive.
            _scrollView.Deactivate();
            gameObject.SetActive(false);
            _scrollingCanvas.SetActive(false);
            _camera.depth = _originalCameraDepth;
        }

        public void SetController(IUIController controller)
        {
            _controller = (StoreUIController) controller;
        }

        public void ShowNoInternetIndicator()
        {
            _noInternetIndicator.gameObject.SetActive(true);
        }
        
        public void HideNoInternetIndicator()
        {
            _noInternetIndicator.gameObject.SetActive(false);
        }

        public void ShowMessagePopup(PopupMessage message)
        {
            _popup.ShowMessage(message);
        }

        public void ShowLoadingAnimation()
        {
            _loadingAnimation.Play();
        }

        public void HideLoadingAnimation()
        {
            _loadingAnimation.Stop();
        }

        public void HideRestoreButton()
        {
            ((MonoBehaviour) RestoreButton).gameObject.SetActive(false);
        }
        
        public void PlayVideo(string videoURL)
        {
            // Hands the URL to the platform's default handler instead of playing the video inside
            // the store.
            Application.OpenURL(videoURL);
        }
        
        [UsedImplicitly]
        public void CloseButton_Clicked()
        {
            _controller.ButtonClicked(CloseButton);
        }

        [UsedImplicitly]
        public void RestoreButton_Clicked()
        {
            _controller.ButtonClicked(RestoreButton);
        }

        private void Update()
        {
            HandleAndroidBackButton();
        }

        private void HandleAndroidBackButton()
        {
            // Escape is what the Android back button reports; because Update runs only while the
            // store is active, back then acts like a close click.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                _controller.ButtonClicked(CloseButton);
            }
        }
    }
}
