/*
 * Extends the about-us button block with a rate-us title, description and URL.
 */
using UnityEngine;

namespace DRATEREX.CrossPromotion.Data
{
    public class CPDataRateUsBlock : CPDataAboutUsBlock
    {
        public readonly string urlRateUs;
        public readonly string rateUsDescription;
        public readonly string rateUsTitle;
    }
}
