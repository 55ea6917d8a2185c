/*
 * Holds footer text and its background color as 8-bit-per-channel RGBA.
 */
using UnityEngine;

namespace DRATEREX.CrossPromotion.Data
{
    public class CPDataFooter
    {
        public readonly string footerText;
        public readonly Color32 footerBGColor;
    }
}
