/*
 * Fills the about-us screen from CPDataManager.Data.aboutUs. FillUIWithBackendData is the only
 * entry point: it first switches on the optional blocks, then sets the banner and calls one filler
 * per section in page order. Each filler writes text only when the data is not the local fallback.
 * The newsletter and rate-us fillers write sprites and colours only after CPDataManager reports
 * images as loaded, so the prefab defaults stay until then. The serializable classes below group
 * the Inspector references each section needs.
 */
using System.Collections.Generic;
using DRATEREX.Base;
using DRATEREX.CrossPromotion.Data;
using UnityEngine;
using UnityEngine.UI;

namespace DRATEREX.CrossPromotion
{
    public class CPAboutUsDataManager : MonoBehaviour
    {
        #region Content
        
        [SerializeField] private RectTransform aboutUsContent;

        [SerializeField] private VerticalLayoutGroup connectWithPandaVerticalLayoutGroup;

        #region Header

        /// <summary>
        /// Holds the banner picture, its background tint and its caption; the caption is
        /// overwritten only when backend data is in use.
        /// </summary>
        [HeaderAttribute("Top Banner")]
        
        [Space(10)] 
        [Space(10)]
        [SerializeField] private Image headerImage;

        [SerializeField] private Image headerBGColor;
        [SerializeField] private Text headerImageText;

        #endregion

        #region Connect With Panda

        /// <summary>
        /// References for the social-links section; its socialLinks list is rebuilt on every fill.
        /// </summary>
        [Space(10)]
        [SerializeField] private CPAboutUSConnectWithPandaBlockVisual connectWithPandaBlock;

        #endregion

        #region Learn More About Us

        [SerializeField] private CPAbaoutUSLearnMoreAboutZenleTixBlockVisual learnMoreAboutPandaBlock;

        #endregion

        [SerializeField] private CPVisualNewsletterBlock newsletterBlock;

        [SerializeField] private CPDataRateUsBlock rateUsBlock;

        [SerializeField] private CPAbaoutUSFooterVisual footer;

        #endregion

        #region Information PopUp
 
        [HeaderAttribute("Infromation PopUp")]
        [Space(10)] 
        [Space(10)]
        
        [SerializeField] private Text informationCommitText;
        
        #endregion

        /// <summary>
        /// Returns the given colour with alpha forced to 255 and red, green and blue kept. A
        /// backend colour such as (10, 20, 30, 0) becomes (10, 20, 30, 255), so a transparent value
        /// can never hide an Image.
        /// </summary>
        public Color32 SetColor(Color32 colorToSet)
        {
            Color32 color = colorToSet;
            color.a = 255;
            return color;
        }

        /// <summary>
        /// Joins the commit ID, engine version, platform and bundle version from DPBase's runtime
        /// build data with underscores, in that order, into the information text.
        /// </summary>
        public void UpdateCommitID()
        {
            informationCommitText.text = DPBase.Instance.RuntimeCoreData.buildInformationData.commitID + "_" + DPBase.Instance.RuntimeCoreData.buildInformationData.unityVerison + "_" +
                                         DPBase.Instance.RuntimeCoreData.buildInformationData.platform + "_" + DPBase.Instance.RuntimeCoreData.buildInformationData.bundleVersion;
        }
        
        /// <summary>
        /// Fills UI From Backend Data
        /// </summary>
        public void FillUIWithBackendData()
        {
            // Runs before the fillers so optional blocks are already active when their contents
            // are set. It only turns blocks on, so a block not named here keeps whatever state the
            // scene gave it.
            CheckToEnableBlocks();

            /// We need to check if we should used local data or backend data
            /// Local backend data does not contain translations, and default translation will be used
            if (!CPBackendData.IsLocalBackendData)
            {
                headerImageText.text = CPDataManager.Data.aboutUs.headerImageTitle;
            }

            // The banner sprite and colour are set whether or not ImagesHasBeenLoaded is true,
            // unlike the newsletter and rate-us blocks.
            headerImage.sprite = CPDataManager.Data.aboutUs.headerSprite;
            headerBGColor.color = SetColor(CPDataManager.Data.aboutUs.headerBackgroundColor);
            
            FillConnectWithPandaBlock();
            LearnMoreAboutZenleTixBlock(CPDataManager.Data.aboutUs.learnMoreAboutBlock);
            FillNewsletterBlock(CPDataManager.Data.aboutUs.newsletterBlock);
            FillRateUsBlock(CPDataManager.Data.aboutUs);
            FillFooter();
        }

        /// <summary>
        /// Sets BackendData from Object to C# Data.
        /// </summary>
        private void FillConnectWithPandaBlock()
        {
            // The titles, button labels and information text keep their prefab text when the data
            // is the local fallback.
            if (!CPBackendData.IsLocalBackendData)
            {
                connectWithPandaBlock.conectWithPandaTitle.text = CPDataManager.Data.aboutUs.connectWithPandaTitle;
                connectWithPandaBlock.conectWithPandaDescription.text = CPDataManager.Data.aboutUs.connectWithPandaDescription;
                connectWithPandaBlock.privacyPolicyText.text = CPDataManager.Data.aboutUs.privacyPolicy.buttonText;
                connectWithPandaBlock.supportText.text = CPDataManager.Data.aboutUs.support.buttonText;
                connectWithPandaBlock.informationText.text = CPDataManager.Data.aboutUs.information.informationText;
            }

            DPLogger.Log( typeof(CPAboutUsDataManager).Name,"CP AboutUs: Social media links: " + CPDataManager.Data.aboutUs.socialLinks.Count);
            
            // Destroys the buttons made by the previous fill before building new ones, so repeated
            // calls don't stack duplicates. Destroy takes effect at the end of the frame, but the
            // list is cleared at once, so old entries are never reused.
            foreach (GameObject button in connectWithPandaBlock.socialLinks)
            {
                Destroy(button);
            }
            
            connectWithPandaBlock.socialLinks.Clear();
            
            foreach (var dataSocialLink in CPDataManager.Data.aboutUs.socialLinks)
            {
                
                // Each social link clones the template button; with two links in the data, two
                // clones are made and tracked.
                var newButton = Instantiate(connectWithPandaBlock.defaultSocialMediaButton);
                newButton.transform.SetParent(connectWithPandaBlock.panelForSocialMediaButtons);

                // The icon and URL are set only once images are loaded; before that, the clone
                // keeps the template's icon and has no URL.
                if (CPDataManager.ImagesHasBeenLoaded)
                {
                    newButton.GetComponent<CpAboutUsSocialMediaButton>().SetData(dataSocialLink.socialImageSprite, dataSocialLink.url);
                }
                
                // SetParent keeps the world position by default, which can leave a scale other
                // than one and a depth offset under the panel. So the scale is reset to one and
                // local z to 1, while x and y are kept.
                newButton.GetComponent<RectTransform>().localScale = Vector3.one;
                newButton.GetComponent<RectTransform>().localPosition = new Vector3(newButton.GetComponent<RectTransform>().localPosition.x,
                    newButton.GetComponent<RectTransform>().localPosition.y, 1);

                // Clones start in the template's active state, so each is switched on explicitly.
                newButton.SetActive(true);
                connectWithPandaBlock.socialLinks.Add(newButton);
            }
        }

        private void LearnMoreAboutZenleTixBlock(CPDataLearnMoreAboutBlock learnMoreAboutBlock)
        {
            /// We need to check if we should used local data or backend data
            /// Local backend data does not contain translations, and default translation will be used
            if (!CPBackendData.IsLocalBackendData)
            {
                learnMoreAboutPandaBlock.learnMoreAboutUsTitle.text = learnMoreAboutBlock.learnMoreAboutUsTitle;
                learnMoreAboutPandaBlock.learnMoreAboutUsDescription.text = learnMoreAboutBlock.learnMoreAboutUsDescription;
                learnMoreAboutPandaBlock.learnMoreAboutUsButtonTxt.text = learnMoreAboutBlock.learnMoreAboutUsButtonText;
            }
        }

        /// <summary>
        /// The parameter shadows the field of the same name: this.newsletterBlock is the visual
        /// block and newsletterBlock is the data.
        /// </summary>
        private void FillNewsletterBlock(CPDataNewsletterBlock newsletterBlock)
        {
            if (CPDataManager.ImagesHasBeenLoaded)
            {
                this.newsletterBlock.frontImage.sprite = newsletterBlock.frontSprite;
                // The button colour is read from CPDataManager directly rather than from the
                // parameter; both refer to the same block when called from FillUIWithBackendData.
                this.newsletterBlock.buttonColor.color = SetColor(CPDataManager.Data.aboutUs.newsletterBlock.buttonColor);
                this.newsletterBlock.bgImage.sprite = newsletterBlock.bgSprite;
            }

            /// We need to check if we should used local data or backend data
            /// Local backend data does not contain translations, and default translation will be used
            if (!CPBackendData.IsLocalBackendData)
            {
                this.newsletterBlock.buttonText.text = newsletterBlock.buttonText;
                this.newsletterBlock.newsletterTitle.text = newsletterBlock.newsletterTitle;
                this.newsletterBlock.newsletterDescription.text = newsletterBlock.newsletterDescription;
            }
        }

        /// <summary>
        /// Takes the whole about-us data and reads its rateUsBlock. As with the newsletter, images
        /// and the button colour wait for ImagesHasBeenLoaded, while texts depend on backend data
        /// being in use.
        /// </summary>
        private void FillRateUsBlock(CPDataAboutUs dataAboutUs)
        {
            if (CPDataManager.ImagesHasBeenLoaded)
            {
                rateUsBlock.frontImage.sprite = dataAboutUs.rateUsBlock.frontSprite;
                rateUsBlock.buttonColor.color = SetColor(CPDataManager.Data.aboutUs.rateUsBlock.buttonColor);
                rateUsBlock.bgImage.sprite = dataAboutUs.rateUsBlock.bgSprite;
            }
            
            /// We need to check if we should used local data or backend data
            /// Local backend data does not contain translations, and default translation will be used
            if (!CPBackendData.IsLocalBackendData)
            {
                rateUsBlock.buttonText.text = dataAboutUs.rateUsBlock.buttonText;
                rateUsBlock.rateUsTitle.text = dataAboutUs.rateUsBlock.rateUsTitle;
                rateUsBlock.rateDescription.text = dataAboutUs.rateUsBlock.rateUsDescription;
            }
        }

        /// <summary>
        /// The footer text follows the backend-data rule, but the background colour is applied in
        /// every case.
        /// </summary>
        private void FillFooter()
        {
            /// We need to check if we should used local data or backend data
            /// Local backend data does not contain translations, and default translation will be used
            if (!CPBackendData.IsLocalBackendData)
            {
                footer.footerText.text = CPDataManager.Data.aboutUs.footer.footerText;
            }

            footer.footerBGColor.color = SetColor( CPDataManager.Data.aboutUs.footer.footerBGColor);
        }
        
        /// <summary>
        /// Compares each name in aboutUsBlocks with the enum names case-insensitively, so
        /// "newsletterblock" still turns on the newsletter block. Unknown names are ignored,
        /// duplicates only activate the same object again, and an empty list leaves both blocks as
        /// the scene set them.
        /// </summary>
        private void CheckToEnableBlocks()
        {
            foreach (string blockType in CPDataManager.Data.aboutUs.aboutUsBlocks)
            {
                if (blockType.ToLower() == (AboutUsBlockType.NewsletterBlock).ToString().ToLower())
                {
                    newsletterBlock.BlockObject.SetActive(true);
                }
                if (blockType.ToLower() == (AboutUsBlockType.RateUsBlock).ToString().ToLower())
                {
                    rateUsBlock.BlockObject.SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// Inspector references for the social section; socialLinks is hidden because it only holds
    /// runtime clones.
    /// </summary>
    [System.Serializable]
    public class CPAboutUSConnectWithPandaBlockVisual
    {
        public Text privacyPolicyText;
        public Text supportText;
        public Text informationText;
        public Text conectWithPandaTitle;
        public Text conectWithPandaDescription;
        [HideInInspector] public List<GameObject> socialLinks = new List<GameObject>();
        public Transform panelForSocialMediaButtons;
        public GameObject defaultSocialMediaButton;
    }

    [System.Serializable]
    public class CPAbaoutUSLearnMoreAboutZenleTixBlockVisual
    {
        public Text learnMoreAboutUsTitle;
        public Text learnMoreAboutUsDescription;
        public Text learnMoreAboutUsButtonTxt;
        public Text learnMoreAboutUsButtonURL;
    }

    [System.Serializable]
    public class CPVisualNewsletterBlock : CPAbaoutUSBlockVisual
    {
        public AboutUsBlockType aboutUsBlockType;
        public Text newsletterTitle;
        public Text newsletterDescription;
        
    }

    [System.Serializable]
    public class CPDataRateUsBlock : CPAbaoutUSBlockVisual
    {
        public Text rateDescription;
        public Text rateUsTitle;
    }

    /// <summary>
    /// Footer text plus the Image whose colour serves as the footer background.
    /// </summary>
    [System.Serializable]
    public class CPAbaoutUSFooterVisual
    {
        public Text footerText;
        public Image footerBGColor;
    }
}
