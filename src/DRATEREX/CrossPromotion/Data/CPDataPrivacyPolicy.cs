/*
 * Holds the button label and URL for the privacy policy link.
 */
using System;
using UnityEngine;

namespace DRATEREX.CrossPromotion.Data
{
    [Serializable]
    public class CPDataPrivacyPolicy
    {
        public readonly string buttonText;
        public readonly string url;
    }
}
