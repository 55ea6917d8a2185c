/*
 * Shared Inspector references for an optional about-us block: its root object, the button label,
 * and the front, button and background Images.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DRATEREX.CrossPromotion
{
    [System.Serializable]
    public class CPAbaoutUSBlockVisual
    {
        public GameObject BlockObject;
        
        public Text buttonText;
        public Image frontImage;
        public Image buttonColor;
        public Image bgImage;
    }
}
