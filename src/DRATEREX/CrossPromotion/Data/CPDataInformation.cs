/*
 * Wraps one readonly information text string and is marked Serializable.
 */
using System;
using UnityEngine;

namespace DRATEREX.CrossPromotion.Data
{
    [Serializable]
    public class CPDataInformation
    {
        public readonly string informationText;
    }
}
