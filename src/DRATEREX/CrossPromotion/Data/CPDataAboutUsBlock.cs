/*
 * Base for the about-us button blocks. Each readonly image string is paired with a writable Sprite
 * field.
 */
using UnityEngine;

namespace DRATEREX.CrossPromotion.Data
{
    public class CPDataAboutUsBlock
    {
        public readonly string buttonText;

        public readonly string frontImage;
        public Sprite frontSprite;
        public readonly Color32 buttonColor;

        public readonly string bgImage;
        public Sprite bgSprite;
    }
}
