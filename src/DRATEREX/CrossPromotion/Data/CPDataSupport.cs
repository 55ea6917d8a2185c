/*
 * Holds the button label and URL for the support link.
 */
using System;
using UnityEngine;

namespace DRATEREX.CrossPromotion.Data
{
    [Serializable]
    public class CPDataSupport
    {
        public readonly string buttonText;
        public readonly string url;
    }
}
