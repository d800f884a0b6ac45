// Stand-in for Android.Webkit (Mono.Android): a WebView that loads nothing from outside (no network here); it records the URL and tells its client the page started and finished.
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Android.Webkit;

public class WebView : ViewGroup
{
    readonly List<string> _history = new();
    WebViewClient _client;

    public WebView(Context context) : base(context) { }
    public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    public WebSettings Settings { get; } = new WebSettings();
    public string Url => _history.LastOrDefault();

    public void SetWebViewClient(WebViewClient client) => _client = client;

    // nothing is fetched: the page "loads" on the UI loop, after the code that asked for it
    public void LoadUrl(string url)
    {
        _history.Add(url);
        Load(url);
    }

    void Load(string url) => Android.Host.Device.Post(() =>
    {
        _client?.OnPageStarted(this, url, null);
        _client?.OnPageFinished(this, url);
    });

    public bool CanGoBack() => _history.Count > 1;

    public void GoBack()
    {
        if (!CanGoBack()) return;
        _history.RemoveAt(_history.Count - 1);
        Load(Url);
    }

    public void ClearCache(bool includeDiskFiles) { }
}

public class WebViewClient : Java.Lang.Object
{
    public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
    public virtual void OnPageFinished(WebView view, string url) { }
}

public class WebSettings : Java.Lang.Object
{
    internal WebSettings() { }

    public bool BuiltInZoomControls { get; set; }
    public bool JavaScriptEnabled { get; set; }
    public bool LoadWithOverviewMode { get; set; }
    public string UserAgentString { get; set; }
    public bool UseWideViewPort { get; set; }
    public void SetAppCacheEnabled(bool flag) { }
    public void SetSupportZoom(bool support) { }
}
