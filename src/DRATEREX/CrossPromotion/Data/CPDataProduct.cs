/*
 * Immutable description of one promoted game: id, texts, image and video references, a button
 * target and an optional promo bar.
 */
namespace DRATEREX.CrossPromotion.Data
{
    public class CPDataProduct
    {
        public readonly float gameId;
        public readonly string title;
        public readonly string description;
        public readonly string image;
        public readonly string videoUrl;
        public readonly string buttonText;
        public readonly string buttonUrl;
        public readonly bool promoBar;
        public readonly string promoBarText;
        /// <summary>
        /// Stored as a string; nothing here parses it into a color.
        /// </summary>
        public readonly string promoBarColor;

        /// <summary>
        /// Copies all ten arguments into the matching readonly fields without checks, so null
        /// values pass through unchanged.
        /// </summary>
        public CPDataProduct(float gameId, string title, string description, string image, string videoUrl, string buttonText, string buttonUrl, bool promoBar, string promoBarText, string promoBarColor)
        {
            this.gameId = gameId;
            this.title = title;
            this.description = description;
            this.image = image;
            this.videoUrl = videoUrl;
            this.buttonText = buttonText;
            this.buttonUrl = buttonUrl;
            this.promoBar = promoBar;
            this.promoBarText = promoBarText;
            this.promoBarColor = promoBarColor;
        }
    }
}
