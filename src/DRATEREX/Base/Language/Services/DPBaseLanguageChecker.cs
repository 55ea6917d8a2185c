using System;
using UnityEngine;

namespace DRATEREX.Base.Language.Services
{
    /// <summary>
    /// Finds the game's language from the device's system language; a language the game does not know is English.
    /// </summary>
    public static class DPBaseLanguageChecker
    {
        public static DPBaseLanguage GetLanguage()
        {
            DPBaseLanguage language;
            if (!Enum.TryParse(Application.systemLanguage.ToString(), out language))
            {
                language = DPBaseLanguage.English;
            }
            return language;
        }
    }
}
