/*
 * Describes one social link: an image string, a writable sprite slot and a URL.
 */
using UnityEngine;

namespace DRATEREX.CrossPromotion.Data
{
    public class CPDataSocialLink
    {
        public readonly string socialImage;
        public Sprite socialImageSprite;
        public readonly string url;
    }
}
