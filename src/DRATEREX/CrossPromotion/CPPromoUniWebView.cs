/*
 * Turns taps reported by the promo web page into analytics events and, for store, newsletter and
 * rating links, into an external open guarded by the parents lock. The page URL comes from the
 * cross-promo data when Initialize runs. A guarded tap stores the raw message under "url", hides
 * the web view and shows the lock. The lock's callback later brings the web view back and, on
 * success, opens the address cut from that message. Video taps are only logged and leave the web
 * view on screen.
 */
#region using

using System;
using System.Collections.Generic;
using DRATEREX.Base;
using DRATEREX.CrossPromotion.Data;
using DPParentsLock;
using UnityEngine;
using DRATEREX.CrossPromotion;

#endregion

namespace DRATEREX.CrossPromotion
{
    /// <summary>
    /// Main class for promo Page UniWebView. Implements Interfaces for Intializable, 
    /// </summary>
    public class CPPromoUniWebView : CPUniWebView, IInitializable
    {
        #region override methods

        /// <summary>
        ///   <para> Method write the URlAdresss to CrossPromo Data </para> 
        /// </summary>
        public override string SetURLAdresssforWebView()
        {
            return CPDataManager.Data.promoPage.promoPageUrl;
        }


        /// <summary>
        /// Method that initilize UrlAdress
        /// </summary>
        public override void Initialize()
        {            
            // Reads the promo page URL from the cross-promo data into the field the base class
            // uses, so this must run before that field is needed.
            urlAddress = SetURLAdresssforWebView();
        }



        /// <summary>
        /// Method that cacth all Message passed from webView
        /// </summary>
        /// <param name="webView">Actual webView</param>
        /// <param name="message">raw message from WebView</param>
        public override void OnMessageReceived(UniWebView webView, UniWebViewMessage message)
        {
            // The base handling runs for every message first; the branches below only add to it,
            // and a path matching none of them gets nothing more.
            base.OnMessageReceived(webView, message);
            if (message.path == "CrossPromoFeatureBuyTap")
            {
                OnMessageBuy(webView, message.rawMessage);
                // The indexer throws if the page omits BundleIdentifier or SliderID, so the page
                // must send both in the query; the normal-tap branches likewise need TileID and
                // CategoryID.
                DPAnalytics.LogEventFlurry(CPAnalyticsEvents.CPPromoPageFeatureBuyTap, new Dictionary<string, string>
                {
                    {"BundleIdentifier", message.args["BundleIdentifier"]},
                    {"SliderID", message.args["SliderID"]}
                });
            }
            else if (message.path == "CrossPromoNormalBuyTap")
            {
                OnMessageBuy(webView, message.rawMessage);
                DPAnalytics.LogEventFlurry(CPAnalyticsEvents.CPPromoPageNormalBuyTap, new Dictionary<string, string>
                {
                    {"BundleIdentifier", message.args["BundleIdentifier"]},
                    {"TileID", message.args["TileID"]},
                    {"CategoryID", message.args["CategoryID"]}
                });
            }
            else if (message.path == "CrossPromoFeatureVideoTap")
            {
                DPAnalytics.LogEventFlurry(CPAnalyticsEvents.CPPromoPageFeatureVideoTap, new Dictionary<string, string>
                {
                    {"BundleIdentifier", message.args["BundleIdentifier"]},
                    {"SliderID", message.args["SliderID"]}
                });
            }
            else if (message.path == "CrossPromoNormalVideoTap")
            {
                DPAnalytics.LogEventFlurry(CPAnalyticsEvents.CPPromoPageNormalVideoTap, new Dictionary<string, string>
                {
                    {"BundleIdentifier", message.args["BundleIdentifier"]},
                    {"TileID", message.args["TileID"]},
                    {"CategoryID", message.args["CategoryID"]}
                });
            }
            else if (message.path == "CrossPromoNewsletterTap")
            {
                // Newsletter and rate-us taps take the same lock-and-open path as store taps, but
                // log no arguments.
                OnMessageBuy(webView, message.rawMessage);
                DPAnalytics.LogEventFlurry("Parents_NewsletterTap");
            }
            else if (message.path == "CrossPromoRateMeTap")
            {
                OnMessageBuy(webView, message.rawMessage);
                DPAnalytics.LogEventFlurry("Parents_RateUsTap");
            }
        }

        #endregion


        #region private methods

        private void OnMessageBuy(UniWebView webView, object url)
        {
            // The lock hands this dictionary back to the callback, which is how the tapped link
            // reaches ParentsLockTapCallback.
            Dictionary<string, object> customArgument = new Dictionary<string, object>();
            customArgument.Add("url", url);
            DPParentsLockManager.Show(ParentsLockTapCallback, true, false, customArgument);
            // Fades the web view out over 0.3 seconds so it does not cover the lock; every branch
            // of the callback shows it again.
            webView.Hide(true, UniWebViewTransitionEdge.None, 0.3f, null);
        }

      

       

        private void ParentsLockTapCallback(bool ageVerificationSucceed,
            Dictionary<string, object> customArguments)
        {
            if (ageVerificationSucceed)
            {
                DPParentsLockManager.ForceParentLockToClose();
                object link;
                customArguments.TryGetValue("url", out link);
                var url = link as string;
                string[] urlParts = url.Split(new string[] {"Url="}, StringSplitOptions.None);
                if (link != null)
                {
                    ShowWebView(0f);
                    Application.OpenURL(urlParts[1]);
                }
                else
                {
                    // With no stored link, the web view is only shown again and nothing is opened.
                    ShowWebView(0.3f);
                }
            }
            else
            {
                // A failed or cancelled check brings the web view back and opens nothing.
                ShowWebView(0f);
            }
        }

        #endregion
    }
}
