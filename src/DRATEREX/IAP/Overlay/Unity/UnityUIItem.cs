/*
 * A single store item view that exposes its title, description, buy and video buttons, image and
 * sticker through the UI interfaces. Setting Placement turns grid coordinates into an anchored
 * position for the current orientation. Greying out saves the current colors and sticker state,
 * paints the item grey and hides the sticker; ungreying restores the saved values. Recycle returns
 * the view to a hidden, ungreyed state with no image and no video button, ready for reuse from a
 * pool.
 */
using DRATEREX.IAP.Overlay.Data;
using DRATEREX.IAP.Overlay.UI;
using UnityEngine;
using Color = DRATEREX.IAP.Overlay.Data.Color;

namespace DRATEREX.IAP.Overlay.Unity
{
    public class UnityUIItem : MonoBehaviour, IUIItem
    {
        /// <summary>
        /// Decides which pool the store screen puts this view in.
        /// </summary>
        [SerializeField] private ItemSize _itemSize = ItemSize.Small;

        [SerializeField] private UnityLabel _title = null;
        [SerializeField] private UnityLabel _description = null;
        [SerializeField] private UnityButton _button = null;
        [SerializeField] private UnityButton _videoButton = null;
        [SerializeField] private GameObject _largeAreaVideoButtonGO = null;
        [SerializeField] private UnityImage _image = null;
        [SerializeField] private UnitySticker _sticker = null;
        [SerializeField] private UnityEngine.Color _greyColor = new UnityEngine.Color();
        /// <summary>
        /// Anchored positions of grid slot (0,0) in landscape and portrait.
        /// </summary>
        private static readonly Vector2 StartingPlacementLandscape = new Vector2(100, 630);
        private static readonly Vector2 StartingPlacementPortrait = new Vector2(0, -97);
        private ItemPlacement _placement = new ItemPlacement();
        private bool _greyedOut;
        private RectTransform _rectTransform;
        private Color _normalButtonColor;
        private Color _normalTitleColor;
        private Color _normalDescriptionColor;
        
        private bool _stickerEnabled;
        private bool _hasBackedUpValues;
        
        public string ID { get; set; }

        public ItemSize ItemSize
        {
            get { return _itemSize; }
        }

        public IUILabel Title
        {
            get { return _title; }
        }

        public IUILabel Description
        {
            get { return _description; }
        }

        public IUIButton BuyButton
        {
            get { return _button; }
        }

        public IUIButton VideoButton
        {
            get { return _videoButton; }
        }

        public IUIImage Image
        {
            get { return _image; }
        }

        public IUISticker Sticker
        {
            get { return _sticker; }
        }


        public ItemPlacement Placement
        {
            get { return _placement; }
            set
            {
                _placement = value;
                UpdateUIPlacement();
            }
        }

        public bool GreyedOut
        {
            get { return _greyedOut; }
            set
            {
                // Repeated values are ignored, so greying twice does not back up the already-grey
                // colors over the originals.
                if (_greyedOut == value)
                {
                    return;
                }

                _greyedOut = value;
                if (_greyedOut)
                {
                    GreyOut();
                }
                else
                {
                    UnGreyOut();
                }
            }
        }       
        
        public void Initialize()
        {
            BuyButton.Initialize();
            
            Title.Initialize();
            Description.Initialize();

            Image.Initialize();
            Sticker.Initialize();
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void GreyOut()
        {
            _image.GreyOut();
            
            // Scales the inspector color's 0 to 1 channels by 255 for the data Color; alpha is not
            // passed.
            var newColor = new Color(_greyColor.r *255, _greyColor.g *255, _greyColor.b * 255);
            
            // Must come before the setters below, which overwrite the values being saved.
            BackupValues();
            
            SetBuyButtonColor(newColor);
            SetTitleColor(newColor);
            SetDescriptionColor(newColor);

            EnableSticker(false);
        }
        
        private void UnGreyOut()
        {
            // With nothing backed up, there are no colors to restore.
            if (!_hasBackedUpValues)
            {
                return;
            }
            
            _image.UnGreyOut();
            
            SetBuyButtonColor(_normalButtonColor);
            SetTitleColor(_normalTitleColor);
            SetDescriptionColor(_normalDescriptionColor);

            // Restores the sticker's earlier visibility rather than forcing it on.
            EnableSticker(_stickerEnabled);
        }
        
        private void BackupValues()
        {
            _normalDescriptionColor = Description.LabelData.TextColor;
            _normalTitleColor = Title.LabelData.TextColor;
            _normalButtonColor = BuyButton.ButtonData.BackgroundColor;

            _stickerEnabled = Sticker.StickerData.IsEnable;
            
            _hasBackedUpValues = true;
        }
        
        private void EnableSticker(bool isEnabled)
        {
            // Data objects are replaced whole, so each helper copies the unchanged fields from the
            // current data and alters only one.
            Sticker.StickerData = new StickerData
            {
                BackgroudColor = Sticker.StickerData.BackgroudColor,
                LabelData = Sticker.StickerData.LabelData,
                IsEnable = isEnabled
            };
        }
        
        private void SetBuyButtonColor(Color color)
        {
            BuyButton.ButtonData = new ButtonData
            {
                BackgroundColor = color,
                LabelData = BuyButton.ButtonData.LabelData
            };
        }
        
        private void SetTitleColor(Color color)
        {
            Title.LabelData = new LabelData
            {
                TextColor = color,
                Text = Title.LabelData.Text
            };
        }
        
        private void SetDescriptionColor(Color color)
        {
            Description.LabelData = new LabelData
            {
                TextColor = color,
                Text = Description.LabelData.Text
            };
        }

        public void Recycle()
        {
            VideoButton.Hide();
            _image.ImageContent = null;
            _largeAreaVideoButtonGO.SetActive(false);

            Hide();
            // If the item was greyed, this restores its backed-up colors and sticker before reuse.
            GreyedOut = false;
        }
        
        public void ShowVideoButton()
        {
            VideoButton.Show();
            _largeAreaVideoButtonGO.SetActive(true);
        }

        /// <summary>
        /// Landscape example: a small item at placement (2,1) gets x = 100 + 2 * (gap + large
        /// width) and y = 630 - 1 * (gap + small height). Large items always sit at y = 630,
        /// forming one row. In portrait, x stays 0 and y = -97 - placement.y * (gap + small
        /// portrait height) for every item size.
        /// </summary>
        private void UpdateUIPlacement()
        {
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }
            
            var startingPlacement = UnityIAPUIHelper.IsLandscape() ? StartingPlacementLandscape : StartingPlacementPortrait;

            if (UnityIAPUIHelper.IsLandscape())
            {
                var itemY = ItemSize == ItemSize.Small ? startingPlacement.y - _placement.y * (UnityIAPUIHelper.GapBetweenItems + UnityIAPUIHelper.SmallItemSizeLandscape).y : startingPlacement.y;
                var itemX = startingPlacement.x + _placement.x * (UnityIAPUIHelper.GapBetweenItems + UnityIAPUIHelper.LargeItemSizeLandscape).x;
                _rectTransform.anchoredPosition = new Vector2(itemX, itemY);
            }
            else
            {
                var itemY = startingPlacement.y - _placement.y * (UnityIAPUIHelper.GapBetweenItems + UnityIAPUIHelper.SmallItemSizePortrait).y;
                _rectTransform.anchoredPosition = new Vector2(startingPlacement.x, itemY);
            }
        }
    }
}
