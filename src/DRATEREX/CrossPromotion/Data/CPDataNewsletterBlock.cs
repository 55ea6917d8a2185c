/*
 * Adds a newsletter title, description and URL to the button and image fields of
 * CPDataAboutUsBlock.
 */
using UnityEngine;

namespace DRATEREX.CrossPromotion.Data
{
    public class CPDataNewsletterBlock : CPDataAboutUsBlock
    {
        public readonly string newsletterTitle;
        public readonly string urlNewsletter;
        public readonly string newsletterDescription;
    }
}
