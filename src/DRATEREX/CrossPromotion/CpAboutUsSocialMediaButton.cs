/*
 * Holds one social link's icon and address, and opens the address through Application.OpenURL when
 * OpenSocialMediaWebsite runs and CPHelper.SingleInputCheck returns true.
 */
using UnityEngine.UI;
using UnityEngine;

namespace DRATEREX.CrossPromotion
{
    public class CpAboutUsSocialMediaButton : MonoBehaviour
    {
        [SerializeField] private Image icon;
        private string url;

        public void SetData(Sprite iconToSet, string urlToSet)
        {
            icon.sprite = iconToSet;
            url = urlToSet;
        }

        public void OpenSocialMediaWebsite()
        {
            if (CPHelper.SingleInputCheck())
            {
                Application.OpenURL(url);
            }
        }
    }
}
