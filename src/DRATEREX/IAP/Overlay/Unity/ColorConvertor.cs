/*
 * Maps colours with 0–255 channels to Unity's 0–1 floats with alpha 1, so an r of 255 becomes 1.0.
 */
using UnityEngine;

namespace DRATEREX.IAP.Overlay.Unity
{
    public static class ColorConvertor
    {
        public static Color Convert(Data.Color color)
        {
            return new Color(color.r / 255f, color.g / 255f, color.b / 255f);
        }
    }
}
