/*
 * Gives an Image its own copy of a soft-alpha mask material and feeds that copy the size ratios
 * for sliced masks. It also switches a grey value on and off. SetMask runs from Initialize at
 * runtime and from OnValidate when inspector values change; without a Material it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DRATEREX.IAP.Overlay.Unity
{
    public class ImageMask : MonoBehaviour
    {
        public Material Material;

        [Tooltip("Texture to be used to do the soft alpha")]
        public Texture2D MaskTexture;

        [Tooltip("Sprite used for sliced soft alpha. Usually identical to the mask texture")]
        public Sprite MaskSprite;
        
        private Image _image;

        public void Initialize()
        {
            _image = GetComponent<Image>();
            SetMask();
        }

        public void GreyOut()
        {
            // Sets the material's _Grey value, then flips enabled off and back on. This sends the
            // Image through OnDisable and OnEnable, which marks it dirty so the canvas redraws it
            // with the new value.
            _image.material.SetFloat("_Grey", 1f);
            _image.enabled = !_image.enabled;
            _image.enabled = !_image.enabled;
        }

        public void UnGreyOut()
        {
            _image.material.SetFloat("_Grey", 0f);
            _image.enabled = !_image.enabled;
            _image.enabled = !_image.enabled;
        }

        private void OnValidate()
        {
            _image = GetComponent<Image>();
            SetMask();
        }

        private void SetMask()
        {
            if (Material == null) return;

            // A copy is made so the values set below belong to this image only and never change
            // the shared Material asset or other images that use it.
            _image.material = Instantiate(Material);
            if (MaskTexture != null) _image.material.SetTexture("_MaskTexture", MaskTexture);

            if (MaskSprite != null)
            {
                var rectTransform = GetComponent<RectTransform>();
                var imageSize = new Vector2(rectTransform.rect.width, rectTransform.rect.height);

                // Sprite borders are in pixels as (left, bottom, right, top). Each is divided by
                // the image rect side it lies along, so a 20 px left border on a 200 px wide image
                // gives 0.1.
                var border = MaskSprite.border;
                
                var maskBorderW_On_MaskedImageSizeY = border.w / imageSize.y;
                var maskBorderX_On_MaskedImageSizeX = border.x / imageSize.x;
                var maskBorderZ_On_MaskedImageSizeX = border.z / imageSize.x;
                var maskBorderY_On_MaskedImageSizeY = border.y / imageSize.y;

                _image.material.SetFloat("_MaskBorderW_On_MaskedImageSizeY", maskBorderW_On_MaskedImageSizeY);
                _image.material.SetFloat("_MaskBorderX_On_MaskedImageSizeX", maskBorderX_On_MaskedImageSizeX);
                _image.material.SetFloat("_MaskBorderZ_On_MaskedImageSizeX", maskBorderZ_On_MaskedImageSizeX);
                _image.material.SetFloat("_MaskBorderY_On_MaskedImageSizeY", maskBorderY_On_MaskedImageSizeY);

                // The z and w of a texel-size vector hold the texture's width and height. These
                // ratios give the image size in multiples of the mask size, so a 200 px wide image
                // over a 100-texel mask gives 2.
                var maskTextureTexelSize = _image.material.GetVector("_MaskTexture_TexelSize");
                var maskedImageSizeX_On_MaskTextureTexelSizeZ = imageSize.x / maskTextureTexelSize.z;
                var maskedImageSizeY_On_MaskTextureTexelSizeW = imageSize.y / maskTextureTexelSize.w;

                _image.material.SetFloat("_MaskedImageSizeX_On_MaskTextureTexelSizeZ",
                    maskedImageSizeX_On_MaskTextureTexelSizeZ);
                _image.material.SetFloat("_MaskedImageSizeY_On_MaskTextureTexelSizeW",
                    maskedImageSizeY_On_MaskTextureTexelSizeW);
            }
        }
    }
}
