/*
 * Presents an image for the overlay. ImageContent reads and writes the Image's sprite, and
 * grey-out calls go to the ImageMask on the same object. Load start and end notices play and stop
 * the serialized LoadingCircle. Initialize must run first because it fetches the Image and sets up
 * the mask.
 */
using DRATEREX.IAP.Overlay.UI;
using UnityEngine;
using UnityEngine.UI;

namespace DRATEREX.IAP.Overlay.Unity
{
    public class UnityImage : MonoBehaviour, IUIImage
    {
        [SerializeField]
        private LoadingCircle _loadingCircle;
        
        private Image _image;

        private ImageMask _imageMask;

        public string ImageURL { get; set; }

        public object ImageContent
        {
            get { return _image.sprite; }
            // The value must be a Sprite; any other type throws InvalidCastException from the
            // cast.
            set { _image.sprite = (Sprite) value; }
        }

        public void Initialize()
        {
            _image = GetComponent<Image>();
            _imageMask = GetComponent<ImageMask>();
            _imageMask.Initialize();
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void GreyOut()
        {
            _imageMask.GreyOut();
        }

        public void UnGreyOut()
        {
            _imageMask.UnGreyOut();
        }

        public void InformLoadStarted()
        {
            _loadingCircle.Play();
        }

        public void InformLoadEnded()
        {
            _loadingCircle.Stop();
        }
    }
}
