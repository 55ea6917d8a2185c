using DRATEREX.CrossPromotion.Data;
using UnityEngine;
using UnityEngine.UI;

namespace DRATEREX.CrossPromotion
{
	/// <summary>
	/// This class is responsible for data management on the CP promo page.
	/// The data received from the backend is recorded here.
	/// </summary>
	public class CPPromoDataManager : MonoBehaviour
	{
        [SerializeField] private Image promoBGImage;
        [SerializeField] private Image promoPopUpImage;

        [SerializeField] private GameObject popUpObjectToHide; 
        [SerializeField] private Text popUpText;

        public void FillUIWithBackendData()
        {
            if (CPDataManager.ImagesHasBeenLoaded)
            {
                promoBGImage.sprite = CPDataManager.Data.promoPage.promoSprite;
                promoPopUpImage.sprite = CPDataManager.Data.promoPage.popUpMsg.imageSprite;
            }

            if (!CPBackendData.IsLocalBackendData)
            {
                popUpText.text = CPDataManager.Data.promoPage.popUpMsg.text;
            }

            ShowHidePopUp(CPDataManager.Data.promoPage.popUpMsg.hide);
        }

        public void ShowHidePopUp(bool isPopUpHide)
        {
            popUpObjectToHide.SetActive(!isPopUpHide);
        }
    }
}
