/*
 * News page section of the cross-promotion data. It holds the link, the image URL and the button
 * text read from the JSON.
 */
using UnityEngine;

namespace DRATEREX.CrossPromotion.Data {
    public class CPDataNewsPage {

        /// <summary>
        /// Left writable because CPDataManager sets it after parsing, using the sprite built from
        /// newsPageImageUrl.
        /// </summary>
        public Sprite newsPageSprite;

        public readonly CPDataPopUpMsg popUpMsg;

        public readonly string newsPageURL;

        public readonly string newsPageImageUrl;

        public readonly string buttonText;




    }
}
