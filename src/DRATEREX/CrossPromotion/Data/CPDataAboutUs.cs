/*
 * Holds the backend content for the about-us page: header, text blocks, social links, footer and
 * several link blocks. Most fields are readonly, so only a constructor or field-writing
 * deserialization can set them. headerSprite is writable, so a sprite can be stored beside the
 * headerImage string after the object exists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DRATEREX.CrossPromotion.Data
{
    public class CPDataAboutUs
    {
        public readonly string headerImageTitle;
        public readonly Color32 headerBackgroundColor;
        public readonly string[] aboutUsBlocks;
        public readonly List<CPDataSocialLink> socialLinks;
        public readonly CPDataFooter footer;
        public readonly CPDataLearnMoreAboutBlock learnMoreAboutBlock;
        public readonly CPDataPrivacyPolicy privacyPolicy;
        public readonly CPDataRateUsBlock rateUsBlock;
        public readonly string aboutUsUrl;
        public readonly string connectWithPandaTitle;
        public readonly string headerImage;
        public Sprite headerSprite;
        public readonly CPDataInformation information;
        public readonly CPDataNewsletterBlock newsletterBlock;
        public readonly string connectWithPandaDescription;
        public readonly CPDataSupport support;
    }
}
