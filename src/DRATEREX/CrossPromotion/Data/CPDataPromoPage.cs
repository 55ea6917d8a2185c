#region using

using UnityEngine;

#endregion

namespace DRATEREX.CrossPromotion.Data
{
    /// <summary>
    /// The class contains all the necessary data storage logic of the  Promotion Page
    /// In Data Class CPDataPromopage contains link to gifts Images 
    /// </summary>
    public class CPDataPromoPage
    {
        #region data

        /// <summary>
        /// URl to GIFT Website
        /// </summary>
        public readonly string promoPageUrl;

        /// <summary>
        /// Data class for PopUp
        /// </summary>
        public readonly CPDataPopUpMsg popUpMsg;

        /// <summary>
        /// URL that come together with json in onload to  gift images
        /// </summary>
        public readonly string promoImageUrl;

        /// <summary>
        ///   <para> This sprite will contain image to promo Button and PopUp</para>
        /// </summary>
        public Sprite promoSprite;
        
        #endregion
    }
}
