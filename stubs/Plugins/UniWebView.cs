// Stand-in for the UniWebView plug-in's web view: a native browser view drawn over the game. No page is
// fetched or drawn here: the view keeps the address it loads, whether it is shown and the pages it went
// through. The host plays the page's part: PageLoaded ends a load (the load-complete callback),
// PageNavigated follows a link; a link to the uniwebview:// scheme is a message to the game and is handed
// over parsed (UniWebViewMessage). The device's back key, while the view is shown, goes through
// OnWebViewShouldClose, and the view closes when that answers true.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UniWebViewTransitionEdge { None, Top, Left, Bottom, Right }

public enum UniWebViewOrientation { Portrait, LandScape }

public partial class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
    public delegate UniWebViewEdgeInsets InsetsForScreenOreitationDelegate(UniWebView webView, UniWebViewOrientation orientation);

    public event LoadCompleteDelegate OnLoadComplete;
    public event ReceivedMessageDelegate OnReceivedMessage;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;
    public event InsetsForScreenOreitationDelegate InsetsForScreenOreitation;

    public string url;
    public bool autoShowWhenLoadComplete;
    public bool immersiveMode;
    public bool backButtonEnable = true;
    public bool toolBarShow;

    private readonly List<string> history = new List<string>();

    /// <summary>The address of the page on display (the last one loaded or followed).</summary>
    public string CurrentUrl => history.Count > 0 ? history[history.Count - 1] : null;
    public bool IsLoading { get; private set; }
    public bool IsShown { get; private set; }

    public void Load()
    {
        history.Clear();
        history.Add(url);
        IsLoading = true;
    }

    public void Stop() => IsLoading = false;

    public void Show(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        IsShown = true;
        finishAction?.Invoke();
    }

    public void Hide(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        IsShown = false;
        finishAction?.Invoke();
    }

    public bool CanGoBack() => history.Count > 1;

    public void GoBack()
    {
        if (CanGoBack()) history.RemoveAt(history.Count - 1);
    }

    /// <summary>The spinner is the device's own view; nothing is drawn here.</summary>
    public void SetShowSpinnerWhenLoading(bool show) { }

    /// <summary>The device lets this site ask for permissions (camera, microphone); nothing asks here.</summary>
    public void AddPermissionRequestTrustSite(string site) { }

    /// <summary>The host's part: the page being loaded has loaded, or failed with the given error.</summary>
    public void PageLoaded(bool success, string errorMessage = null)
    {
        if (!IsLoading) return;
        IsLoading = false;
        if (success && autoShowWhenLoadComplete) Show();
        OnLoadComplete?.Invoke(this, success, errorMessage);
    }

    /// <summary>The host's part: the page follows a link; one to the uniwebview:// scheme is a message to the game.</summary>
    public void PageNavigated(string link)
    {
        if (link.StartsWith("uniwebview://", StringComparison.OrdinalIgnoreCase))
            OnReceivedMessage?.Invoke(this, new UniWebViewMessage(link));
        else
            history.Add(link);
    }

    private void Update()
    {
        if (IsShown && backButtonEnable && Input.GetKeyDown(KeyCode.Escape) && (OnWebViewShouldClose == null || OnWebViewShouldClose(this)))
        {
            Hide();
            Destroy(this);
        }
    }
}
