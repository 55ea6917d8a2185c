/*
 * Runs one UniWebView for a cross-promotion page: it loads the page into a component on a
 * GameObject named WebView, shows it on request, and hides it on close, back, a home message or an
 * app pause. Opening goes through ShowWebView, which either shows a page that is already loaded or
 * starts a load behind the loading overlay. OnLoadComplete or the WaitoutTimer coroutine then
 * decides whether to show the page, retry or give up with a popup. The flags webViewRunning,
 * websiteIsLoaded and onClickOpenRequested are shared by these paths and tell each callback
 * whether the user is still waiting. SFX and music are muted while the view is up and are turned
 * back on only if this class muted them.
 */
using DRATEREX.Base;
using DRATEREX.Base.GameSettings;
using DRATEREX.Base.GameSettings.Core;
using DRATEREX.Base.Language;
using System.Collections;
using UnityEngine;

namespace DRATEREX.CrossPromotion
{
    public abstract class CPUniWebView : MonoBehaviour, IInitializable
    {
        /// <summary>
        /// Counts reloads after the first load, so a page that keeps timing out is tried three
        /// times in all before WaitoutTimer gives up.
        /// </summary>
        private readonly int maxLoadAttempts = 2;
        protected readonly Vector2 defaultScreenSize = new Vector2(1504, 846);

        /// <summary>
        /// Set by subclasses in Initialize; an empty value means ShowWebView shows the overlay but
        /// never creates or loads a web view.
        /// </summary>
        protected string urlAddress;

        /// <summary>
        /// Set when an app pause hides a visible view, so OnApplicationPause can reopen it on the
        /// next call.
        /// </summary>
        private bool webViewWasRunning = false;
        private bool webViewRunning = false;
        private bool websiteIsLoaded = false;

        private int loadAttempts = 0;
        private UniWebView webViewObject = null;

        /// <summary>
        /// True while the open came from a user click that has not been served yet; error popups
        /// and the automatic show after loading only happen while this is set.
        /// </summary>
        private bool onClickOpenRequested;

        /// <summary>
        /// These two flags record that ShowWebView turned the module off, so closing or quitting
        /// turns back on only what was on before.
        /// </summary>
        private bool allowToTurnOnSFX;
        private bool allowToTurnOnMusic;

        public bool WebViewRunning
        {
            get
            {
                return webViewRunning;
            }
        }

        public bool WebsiteIsLoaded
        {
            get
            {
                return websiteIsLoaded;
            }
        }

        public abstract string SetURLAdresssforWebView();
        public abstract void Initialize();


        /// <summary>
        /// Marks the module as on screen for CPLoader before opening, and records the request as
        /// user-driven.
        /// </summary>
        public void OnButtonClicked()
        {
            CPLoader.SetIsModuleOnScreen = true;
            onClickOpenRequested = true;
            ShowWebView();
        }

        /// <summary>
        /// Shows with no fade over 0.4 seconds when loaded; otherwise it puts up the loading
        /// overlay and waits for OnLoadComplete or the overlay hiding to decide the outcome.
        /// </summary>
        public virtual void ShowWebView()
        {
            if (webViewObject != null)
            {
                if (websiteIsLoaded)
                {
                    webViewObject.Show(false, UniWebViewTransitionEdge.None, 0.4f);

                    webViewRunning = true;
                    onClickOpenRequested = false;
                }
                else
                {

                    CPWebViewLoadingOverlay.Instance.ShowLoading();
                    CPWebViewLoadingOverlay.Instance.OnHideLoading += LoadingOverlayHideHandler;
                }
            }
            else
            {
                // A load is started only when no web view exists yet; the overlay is shown either
                // way, so with an empty URL the view is closed once the overlay hides.
                if (!string.IsNullOrEmpty(urlAddress))
                {
                    LoadWebsite();
                }

                CPWebViewLoadingOverlay.Instance.ShowLoading();
                CPWebViewLoadingOverlay.Instance.OnHideLoading += LoadingOverlayHideHandler;
            }
            // Muting is checked on every show, so a setting that is already off is left alone and
            // will not be turned on when the view closes.
            if (DPGameSettingsController.GetModuleStatus(DPGameSettingsModuleType.SFX))
            {
                allowToTurnOnSFX = true;
                DPGameSettingsController.ChangeModuleState(DPGameSettingsModuleType.SFX, false);
            }

            if (DPGameSettingsController.GetModuleStatus(DPGameSettingsModuleType.MUSIC))
            {
                allowToTurnOnMusic = true;
                DPGameSettingsController.ChangeModuleState(DPGameSettingsModuleType.MUSIC, false);
            }
        }

        /// <summary>
        /// Gives back audio muted by an open view when the app exits without the view being closed
        /// first.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (allowToTurnOnSFX)
            {
                allowToTurnOnSFX = false;
                DPGameSettingsController.ChangeModuleState(DPGameSettingsModuleType.SFX, true);
            }

            if (allowToTurnOnMusic)
            {
                allowToTurnOnMusic = false;
                DPGameSettingsController.ChangeModuleState(DPGameSettingsModuleType.MUSIC, true);
            }
        }

        /// <summary>
        /// Same flow as ShowWebView(), but the page is shown with a fade of the given length.
        /// </summary>
        public virtual void ShowWebView(float fadeTime)
        {
            if (webViewObject != null)
            {
                if (websiteIsLoaded)
                {
                    webViewObject.Show(true, UniWebViewTransitionEdge.None, fadeTime);

                    webViewRunning = true;
                    onClickOpenRequested = false;
                }
                else
                {

                    CPWebViewLoadingOverlay.Instance.ShowLoading();
                    CPWebViewLoadingOverlay.Instance.OnHideLoading += LoadingOverlayHideHandler;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(urlAddress))
                {
                    LoadWebsite();
                }

                CPWebViewLoadingOverlay.Instance.ShowLoading();
                CPWebViewLoadingOverlay.Instance.OnHideLoading += LoadingOverlayHideHandler;
            }

            if (DPGameSettingsController.GetModuleStatus(DPGameSettingsModuleType.SFX))
            {
                allowToTurnOnSFX = true;
                DPGameSettingsController.ChangeModuleState(DPGameSettingsModuleType.SFX, false);
            }

            if (DPGameSettingsController.GetModuleStatus(DPGameSettingsModuleType.MUSIC))
            {
                allowToTurnOnMusic = true;
                DPGameSettingsController.ChangeModuleState(DPGameSettingsModuleType.MUSIC, false);
            }
        }
        private void LoadingOverlayTimeoutHandler()
        {
            OnWebViewCloseRequested();
        }


        /// <summary>
        /// Runs when the loading overlay hides: if the page never became visible, the view is
        /// hidden and the game settings are reset to their defaults. After a successful load,
        /// webViewRunning is already true when HideLoadingPanel fires, so nothing happens.
        /// </summary>
        private void LoadingOverlayHideHandler()
        {
            if (!webViewRunning)
            {
                OnWebViewCloseRequested();//disable webView if it is still hidden after removing loading panel
                DPGameSettingsController.ResetToDefaultSettings();
            }
        }

        private void Destroy()
        {
            if (webViewObject != null)
            {
                StopAllCoroutines();
                webViewObject.OnWebViewShouldClose -= OnWebViewShouldClose;

                webViewObject.OnLoadComplete -= OnLoadComplete;
                webViewObject.OnReceivedMessage -= OnMessageReceived;
                Destroy(webViewObject);
            }
            Destroy(gameObject);
        }

        public virtual void OnMessageReceived(UniWebView webView, UniWebViewMessage message)
        {
            if (message.rawMessage == "uniwebview://home")
            {
                OnWebViewCloseRequested();
            }
        }

        /// <summary>
        /// Does nothing if a web view already exists. Otherwise it reuses a scene object named
        /// WebView or creates one, adds the component, wires the callbacks, loads urlAddress and
        /// starts the 10-second timeout.
        /// </summary>
        public void LoadWebsite(bool autoShow = false)
        {

            if (webViewObject == null)
            {
                GameObject webViewGameObject = GameObject.Find("WebView");
                if(webViewGameObject == null)
                {
                    webViewGameObject = new GameObject("WebView");
                }

                webViewObject = webViewGameObject.AddComponent<UniWebView>();

                webViewObject.OnLoadComplete += OnLoadComplete;
                webViewObject.autoShowWhenLoadComplete = autoShow;
                webViewObject.SetShowSpinnerWhenLoading(false);

                webViewObject.OnReceivedMessage += OnMessageReceived;

                webViewObject.immersiveMode = true;
                webViewObject.backButtonEnable = true;
                webViewObject.OnWebViewShouldClose += OnWebViewShouldClose;
                // Insets are asked for per orientation through InsetsForScreenOrientation, so
                // subclasses can pad portrait and landscape layouts separately.
                webViewObject.InsetsForScreenOreitation += InsetsForScreenOrientation;
                webViewObject.toolBarShow = false;

                webViewObject.url = urlAddress;
                webViewObject.Load();

                StartCoroutine(WaitoutTimer());
            }
        }

        /// <summary>
        /// Events from any other web view are ignored. Back first goes back in the page history and
        /// closes the view only when there is no history left.
        /// </summary>
        public void OnReturnButtonPressed(UniWebView webView)
        {
            if (webView == webViewObject)
            {
                if (webViewObject.CanGoBack())
                {
                    webViewObject.GoBack();
                }
                else
                {
                    OnWebViewCloseRequested();
                }
            }
        }

        private bool OnWebViewShouldClose(UniWebView webView)
        {
            OnReturnButtonPressed(webView);
            // Returning false keeps UniWebView from closing itself; the component stays alive so
            // it can be shown again without a new load.
            return false;
        }

        /// <summary>
        /// Hides rather than destroys, so websiteIsLoaded stays true and the next ShowWebView shows
        /// the page right away.
        /// </summary>
        private void OnWebViewCloseRequested()
        {
            if (webViewObject != null)
            {
                CPLoader.SetIsModuleOnScreen = false;
                webViewObject.Hide(false, UniWebViewTransitionEdge.None, 0.4f);
                webViewRunning = false;
            }
            if(allowToTurnOnSFX)
            {
                allowToTurnOnSFX = false;
                DPGameSettingsController.ChangeModuleState(DPGameSettingsModuleType.SFX, true);
            }

            if (allowToTurnOnMusic)
            {
                allowToTurnOnMusic = false;

                DPGameSettingsController.ChangeModuleState(DPGameSettingsModuleType.MUSIC, true);
            }
        }

        private IEnumerator WaitoutTimer()
        {
            // Ten realtime one-second waits, so the timeout is not affected by Time.timeScale;
            // OnLoadComplete stops this coroutine when the load finishes in time.
            for (int second = 0; second < 10; second++)
            {
                yield return new WaitForSecondsRealtime(1);
            }

            if (webViewObject != null)
            {
                DPLogger.Log(nameof(CPUniWebView), " Website loading timeout after 10 seconds.");
                webViewObject.Stop();
                // The field is set to null right after, so the LoadWebsite call below passes its
                // null check and builds a fresh component.
                DestroyImmediate(webViewObject);
                webViewObject = null;
                // With a limit of 2: the first timeout sets the count to 1 and reloads, the second
                // sets it to 2 and reloads, and the third resets it to 0 and gives up.
                if (loadAttempts < maxLoadAttempts)
                {
                    loadAttempts++;
                    LoadWebsite();
                    DPLogger.Log(nameof(CPUniWebView), " Website reload attempt: " + loadAttempts);
                }
                else
                {
                    loadAttempts = 0;
                    DPLogger.Log(nameof(CPUniWebView), " CrossPromotion: WebView wasn't able to load correctly after 3 attempts");

                    // The popup is shown only if the user is still looking at the loading overlay
                    // after clicking; a background preload fails without a message.
                    if (onClickOpenRequested && CPWebViewLoadingOverlay.Instance.IsVisible)
                    {
                        onClickOpenRequested = false;
                        string infoMsg = DPBaseLanguageManager.Instance.GetModuleLocalizedText(DPBaseModuleKeys.DPCrosspromotion, "We had an issue connecting to the internet, please check your connection and try again.");
                        string okText = DPBaseLanguageManager.Instance.GetModuleLocalizedText(DPBaseModuleKeys.DPCrosspromotion, "OK");
                        DPGenericMessagePopUp.Show(infoMsg, okText);
                    }
                }
            }
        }

        private void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
        {
            // Stops WaitoutTimer so a finished load, whether it worked or not, is never counted as
            // a timeout.
            StopAllCoroutines();

            if (success)
            {
                websiteIsLoaded = true;
                webViewObject.AddPermissionRequestTrustSite(urlAddress);

                // The page is shown right away, but the overlay is hidden only 3 seconds later
                // through Invoke by method name, so renaming HideLoadingPanel breaks this call.
                if (CPWebViewLoadingOverlay.Instance.IsVisible && onClickOpenRequested)
                {
                    Invoke("HideLoadingPanel", 3);
                    webViewObject.Show(false, UniWebViewTransitionEdge.None, 0.4f);
                    webViewRunning = true;
                }
            }
            else
            {
                DPLogger.Log(nameof(CPUniWebView), string.Format(" Something wrong in webview {1} loading: {0}. ", errorMessage, urlAddress));
                string infoMsg = DPBaseLanguageManager.Instance.GetModuleLocalizedText(DPBaseModuleKeys.DPCrosspromotion, "We had an issue connecting to the internet, please check your connection and try again.");
                string okText = DPBaseLanguageManager.Instance.GetModuleLocalizedText(DPBaseModuleKeys.DPCrosspromotion, "OK");
                // As with the timeout, only a load the user clicked for reports the error; the
                // component is then stopped and destroyed.
                if (onClickOpenRequested)
                {

                    DPGenericMessagePopUp.Show(infoMsg, okText);
                }
                if (webViewObject != null)
                {
                    onClickOpenRequested = false;
                    webViewObject.Stop();
                    Destroy(webViewObject);
                }
            }
        }

        private void HideLoadingPanel()
        {
            // Turns off auto-show so later loads on this component do not pop up on their own,
            // then hides the overlay, which fires LoadingOverlayHideHandler.
            webViewObject.autoShowWhenLoadComplete = false;
            CPWebViewLoadingOverlay.Instance.HideLoading();
        }


        private UniWebViewEdgeInsets InsetsForScreenOrientation(UniWebView webView, UniWebViewOrientation orientation)
        {
            // Every orientation other than Portrait uses the landscape insets.
            if (orientation == UniWebViewOrientation.Portrait)
            {
                return SetUniWebViewEdgeInsetsPortrait();
            }
            else
            {
                return SetUniWebViewEdgeInsetsLandScape();
            }
        }

        /// <summary>
        /// Zero insets by default, so the web view fills the screen unless a subclass overrides
        /// this.
        /// </summary>
        public virtual UniWebViewEdgeInsets SetUniWebViewEdgeInsetsLandScape()
        {
            return new UniWebViewEdgeInsets(0, 0, 0, 0);
        }

        public virtual UniWebViewEdgeInsets SetUniWebViewEdgeInsetsPortrait()
        {
            return new UniWebViewEdgeInsets(0, 0, 0, 0);
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // On pause a visible view is closed, which also gives back the audio. On the next call
            // where that check fails, normally the resume, the view is reopened through
            // OnButtonClicked as if clicked again, and immersive mode is set once more.
            if (pauseStatus && webViewRunning)
            {
                webViewWasRunning = true;
                OnWebViewCloseRequested();
            }
            else if (webViewWasRunning)
            {
                webViewObject.immersiveMode = true;
                OnButtonClicked();
                webViewWasRunning = false;
            }
        }
    }
}
