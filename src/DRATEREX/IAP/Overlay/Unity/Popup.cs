/*
 * Shows an error popup for a PopupMessage. The message's English text and the button text "OK" are
 * translated together, and when both are ready a DPGenericMessagePopUp shows them. Nothing appears
 * until the translator's promises resolve, so the first popup can wait for the language module to
 * load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRATEREX.IAP.Overlay.UI;
using DRATEREX.IAP.Promises;

namespace DRATEREX.IAP.Overlay.Unity
{
    public class Popup : IPopup
    {
        public void ShowMessage(PopupMessage message) {
            GetTranslations(message).
            Then(ShowPopup);
        }

        private IPromise<IEnumerable<string>> GetTranslations(PopupMessage message)
        {
            // The message comes first and the button text second, the order ShowPopup reads them
            // in.
            return Promise<string>.All(new [] {
                ObjectBuilder.Instance.GetLanguageTranslator().GetLocalizedText(GetMessage(message)),
                ObjectBuilder.Instance.GetLanguageTranslator().GetLocalizedText("OK")
            });
        }

        private string GetMessage(PopupMessage message)
        {
            // Each known case returns English text that also serves as the translation key. Any
            // other value throws ArgumentOutOfRangeException before anything is translated.
            switch (message)
            {
                case PopupMessage.LoadDataNoInternet:
                    return
                        "We had an issue connecting to the internet, please check your connection and try again.";
                case PopupMessage.BuyItemNoInternet:
                    return
                        "We had an issue connecting to the internet, please check your connection and try again.";
                case PopupMessage.RestoreFailed:
                    return
                        "We had an issue connecting to the internet, please check your connection and try again.";
                case PopupMessage.SetupFailed:
                    return
                        "We had an issue connecting to the internet, please check your connection and try again.";
                case PopupMessage.IAPDisabledOnDevice:
                    return
                        "We had an issue connecting to the internet, please check your connection and try again.";
                default:
                    throw new ArgumentOutOfRangeException("message", message, null);
            }
        }

        private static void ShowPopup(IEnumerable<string> translations)
        {
            // Reuses the sequence when it already is a list, so it is enumerated at most once.
            var list = translations as IList<string> ?? translations.ToList();
            
            DPGenericMessagePopUp.Show(list.ElementAt(0), list.ElementAt(1), null);
        }
    }
}
