/*
 * Points the shared cross-promotion web view at the news page URL from CPDataManager, and logs a
 * Flurry event when the page reports a video tap.
 */
using DRATEREX.Base;
using DRATEREX.Base.Language;
using DRATEREX.CrossPromotion.Data;
using System.Collections.Generic;
using UnityEngine;

namespace DRATEREX.CrossPromotion
{
    public class CPNewsUniWebView : CPUniWebView, IInitializable
    {
        public CPNewsUniWebView()
        {
        }

        public override string SetURLAdresssforWebView()
        {
            return CPDataManager.Data.newsPage.newsPageURL;
        }

        public override void Initialize()
        {
            // Must run before ShowWebView or LoadWebsite, because the base class only starts a
            // load when urlAddress is not empty.
            urlAddress = SetURLAdresssforWebView();
        }

        public override void ShowWebView()
        {
            base.ShowWebView();
        }

        public override void OnMessageReceived(UniWebView webView, UniWebViewMessage message)
        {
            base.OnMessageReceived(webView, message);
            // The base handler runs first, so the home message still closes the view; a video tap
            // sends its TileID argument to analytics.
            if (message.path == "NewsPageVideoTap")
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("TileID", message.args["TileID"]);
                DPAnalytics.LogEventFlurry(CPAnalyticsEvents.CPNewsPageVideoTap, parameters);
            }
        }
    }
}
