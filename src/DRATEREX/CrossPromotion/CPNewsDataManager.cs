/*
 * Copies the news page's backend text and sprites into serialized UI elements and sets the popup's
 * visibility from the backend hide flag. Nothing is filled until the images have loaded. Text is
 * replaced only when the data did not come from the local backend data, so otherwise the scene's
 * own texts stay in place. The popup visibility is applied on every call, whether or not anything
 * else was filled.
 */
#region using

using DRATEREX.CrossPromotion.Data;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace DRATEREX.CrossPromotion
{
    /// <summary>
    /// NewsPage Data Manager class. Manage Data for NewsPage including popUp
    /// </summary>
    public class CPNewsDataManager : MonoBehaviour
    {
        #region Editor Data

        /// <summary>
        /// BackGround NewsPage Image
        /// </summary>
        [SerializeField]
        private Image newsBGImage;

        /// <summary>
        /// Image  NewsPage PoP Up 
        /// </summary>
        [SerializeField]
        private Image newsPopUpImage;

        /// <summary>
        /// Text Buble Speech
        /// </summary>
        [SerializeField]
        private Text bubbleSpeechText;

        /// <summary>
        /// GameObject containing BubbleSpeech
        /// </summary>
        [SerializeField]
        private GameObject bubbleSpeechObjectToHide;

        /// <summary>
        /// GameObject containing PopUp
        /// </summary>
        [SerializeField]
        private GameObject popUpObjectToHide;

        /// <summary>
        /// Text for PopUp
        /// </summary>
        [SerializeField]
        private Text popUpText;
        #endregion


        #region methods

        /// <summary>
        ///   <para> This method will update the text and images from the backend. </para>
        /// </summary>
        public void FillUIWithBackendData()
        {
            if (CPDataManager.ImagesHasBeenLoaded)
            {
                if (!CPBackendData.IsLocalBackendData)
                {
                    popUpText.text = CPDataManager.Data.newsPage.popUpMsg.text;
                    bubbleSpeechText.text = CPDataManager.Data.newsPage.buttonText;
                    // An empty or missing button text hides the whole bubble; nothing in this
                    // class activates it again, so later calls that bring text leave it hidden.
                    if (bubbleSpeechText.text == string.Empty || bubbleSpeechText.text == null)
                    {
                        bubbleSpeechObjectToHide.SetActive(false);
                    }
                }
                if (CPDataManager.ImagesHasBeenLoaded)
                     { 
                         newsBGImage.sprite = CPDataManager.Data.newsPage.newsPageSprite;
                     
                     // A missing popup sprite keeps whatever image the popup already shows instead
                     // of clearing it.
                     if (CPDataManager.Data.newsPage.popUpMsg.imageSprite != null)
                         {
                         newsPopUpImage.sprite = CPDataManager.Data.newsPage.popUpMsg.imageSprite;
                         }
                      }
                
            }
            // Runs even before images load and reads the hide flag straight from the news data, so
            // that data must already exist when this is called.
            ShowHidePopUp(CPDataManager.Data.newsPage.popUpMsg.hide);
        }


        /// <summary>
        ///   <para> This method take data for popUp from CP Backend and show and hide PopUp </para>
        /// </summary>
        public void ShowHidePopUp(bool isPopUpHide)
        {
               // True deactivates the popup object and false activates it.
               if (isPopUpHide)
                {
                    popUpObjectToHide.SetActive(false);
                }
                else
                {
                    popUpObjectToHide.SetActive(true);
                }
          }
        #endregion
    }
}
