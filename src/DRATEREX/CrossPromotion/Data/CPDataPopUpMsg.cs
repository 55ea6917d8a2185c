#region using

using UnityEngine;

#endregion

namespace DRATEREX.CrossPromotion.Data
{
    /// <summary>
    /// The class contains all the necessary data storage logic of the PopUp Class
    /// </summary>
    public class CPDataPopUpMsg
    {
        #region read only data

        /// <summary>
        /// URL address from Backend to load PopUp Image
        /// </summary>
        public readonly string image;

        /// <summary>
        /// Sprite handle to image 
        /// </summary>
        public Sprite imageSprite;

        /// <summary>
        /// flag to show and hide PopUp
        /// </summary>
        public readonly bool hide;

        /// <summary>
        /// text for PopUp
        /// </summary>
        public readonly string text;

        #endregion
    }
}
