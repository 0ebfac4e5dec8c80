// Stands in for the UniWebView plug-in: a web view with no screen, fetching its pages through the engine's WWW.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum UniWebViewTransitionEdge { None, Top, Left, Bottom, Right }

public class UniWebViewEdgeInsets
{
    public int top, left, bottom, right;

    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        top = aTop; left = aLeft; bottom = aBottom; right = aRight;
    }
}

public class UniWebView : MonoBehaviour
{
    public delegate void LoadBeginDelegate(UniWebView webView, string loadingUrl);
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate void EvalJavaScriptFinishedDelegate(UniWebView webView, string result);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

    public event LoadBeginDelegate OnLoadBegin;
    public event LoadCompleteDelegate OnLoadComplete;
#pragma warning disable 0067
    // Without a screen there is no JavaScript to run and no back button to press: nothing raises these two.
    public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;
#pragma warning restore 0067

    public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
    public string url;
    public bool backButtonEnable = true;

    // What the view holds: the last page asked for, the pages fetched, the last page's text, and the cookies its
    // pages set, by host, which it sends back to that host as a browser does.
    public string currentUrl { get; private set; }
    public readonly List<string> LoadedUrls = new List<string>();
    public string PageText { get; private set; }
    readonly Dictionary<string, Dictionary<string, string>> m_Cookies = new Dictionary<string, Dictionary<string, string>>();
    public bool Visible { get; private set; }
    int m_LoadId;

    // Fetches at once; a Stop or a new Load from an OnLoadBegin handler drops this load.
    public void Load(string aUrl)
    {
        int id = ++m_LoadId;
        currentUrl = aUrl;
        OnLoadBegin?.Invoke(this, aUrl);
        if (id != m_LoadId) return;
        string error = null;
        if (string.IsNullOrEmpty(aUrl)) PageText = "";
        else
        {
            Dictionary<string, string> jar;
            var headers = new Dictionary<string, string>();
            if (m_Cookies.TryGetValue(Host(aUrl), out jar) && jar.Count > 0)
                headers["Cookie"] = string.Join("; ", jar.Select(c => c.Key + "=" + c.Value));
            var www = new WWW(aUrl, null, headers);
            KeepCookies(aUrl, www);
            LoadedUrls.Add(aUrl);
            PageText = www.text;
            error = www.error;
        }
        if (id == m_LoadId) OnLoadComplete?.Invoke(this, error == null, error);
    }

    public void Stop() { m_LoadId++; }

    public void Show(bool fade, UniWebViewTransitionEdge direction, float duration, Action finishAction)
    {
        Visible = true;
        finishAction?.Invoke();
    }

    public void Hide(bool fade, UniWebViewTransitionEdge direction, float duration, Action finishAction)
    {
        Visible = false;
        finishAction?.Invoke();
    }

    public void SetShowSpinnerWhenLoading(bool show) { }

    public void CleanCache()
    {
        LoadedUrls.Clear();
        PageText = null;
    }

    // A null key removes every cookie; else the cookie of that name, on every host.
    public void CleanCookie(string key)
    {
        if (key == null) m_Cookies.Clear();
        else foreach (var jar in m_Cookies.Values) jar.Remove(key);
    }

    static string Host(string aUrl)
    {
        Uri uri;
        return Uri.TryCreate(aUrl, UriKind.Absolute, out uri) ? uri.Host.ToLowerInvariant() : "";
    }

    // WWW joins several Set-Cookie headers with commas; a part whose text before ';' has no '=' is an Expires date's tail.
    void KeepCookies(string aUrl, WWW www)
    {
        string header;
        if (!www.responseHeaders.TryGetValue("SET-COOKIE", out header)) return;
        Dictionary<string, string> jar;
        if (!m_Cookies.TryGetValue(Host(aUrl), out jar)) m_Cookies[Host(aUrl)] = jar = new Dictionary<string, string>();
        foreach (var part in header.Split(','))
        {
            var pair = part.Split(';')[0];
            int eq = pair.IndexOf('=');
            if (eq <= 0 || pair.Substring(0, eq).Trim().Contains(" ")) continue;
            string name = pair.Substring(0, eq).Trim(), value = pair.Substring(eq + 1).Trim();
            if (value.Length == 0) jar.Remove(name); else jar[name] = value;
        }
    }
}
