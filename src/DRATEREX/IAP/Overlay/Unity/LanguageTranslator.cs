/*
 * Translates English keys through the DPIAP language module, loading it only on the first request.
 * Requests made before loading ends are queued with their promises and all resolved in the load
 * callback. After that, each request resolves at once.
 */
using System.Collections.Generic;
using DRATEREX.Base.Language;
using DRATEREX.IAP.Overlay.UI;
using DRATEREX.IAP.Promises;
using JetBrains.Annotations;

namespace DRATEREX.IAP.Overlay.Unity
{
    [UsedImplicitly]
    public class LanguageTranslator : ILanguageTranslator
    {
        private bool _loadingModule;

        private bool _languageLoaded;

        private readonly List<KeyValuePair<string, Promise<string>>> _waitingPromises = new List<KeyValuePair<string, Promise<string>>>();

        public IPromise<string> GetLocalizedText(string englishText)
        {
            var promise = new Promise<string>();

            if (_languageLoaded)
            {
                ResolvePromise(promise, englishText);
            }
            else
            {
                _waitingPromises.Add(new KeyValuePair<string, Promise<string>>(englishText, promise));

                // _loadingModule keeps later requests from starting a second load while the first
                // is pending.
                if (!_loadingModule)
                {
                    DPBaseLanguageManager.Instance.LoadModuleLanguage(IAP.IAPModuleKey, HandleOnModuleLanguageLoaded);
                    _loadingModule = true;
                }
            }

            return promise;
        }

        private void HandleOnModuleLanguageLoaded()
        {
            // Set before resolving, so a request made from a resolution handler resolves directly
            // instead of being added to the list while it is being iterated.
            _languageLoaded = true;
            foreach (var item in _waitingPromises)
            {
                ResolvePromise(item.Value, item.Key);
            }

            _waitingPromises.Clear();
        }

        private static void ResolvePromise(IPendingPromise<string> promise, string englishText)
        {
            promise.Resolve(DPBaseLanguageManager.Instance.GetModuleLocalizedText(IAP.IAPModuleKey, englishText, false));
        }
    }
}
