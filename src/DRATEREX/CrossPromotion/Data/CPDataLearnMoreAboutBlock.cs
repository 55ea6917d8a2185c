/*
 * Holds the learn-more block's title, description, button text and the URL it links to.
 */
using UnityEngine;

namespace DRATEREX.CrossPromotion.Data
{
    public class CPDataLearnMoreAboutBlock
    {
        public readonly string learnMoreAboutUsURL;
        public readonly string learnMoreAboutUsDescription;
        public readonly string learnMoreAboutUsButtonText;
        public readonly string learnMoreAboutUsTitle;
    }
}
