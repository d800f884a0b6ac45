/*
 * Shows a web page, the help page by default, in a WebView with JavaScript and zoom enabled. The
 * caller may supply a title and URL as intent extras; if they are absent, the localized help title
 * with the installed version name and the localized help URL are used. A WebClientWithCallback
 * reports page loads back through IWebClientCallback, and this shows or hides a single progress
 * dialog. The Back key steps back through the WebView history before closing the screen.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Webkit;
using Android.Views;
using AndroidX.AppCompat.Widget;
using EvdeRen.Data;
using AndroidX.AppCompat.App;

namespace EvdeRen.Droid
{
    [Activity(
        Name = "com.torrovan.evderen.material.HelpActivity", 
        Theme = "@style/ThemeLight", 
        LaunchMode = LaunchMode.SingleTop, 
        ParentActivity = typeof(MainScreenActivity), 
        ScreenOrientation = ScreenOrientation.Portrait)]
    [MetaData("android.support.PARENT_ACTIVITY", 
        Value = "com.torrovan.evderen.material.MainScreenActivity")]
    public class HelpActivity : CustomActivity, IWebClientCallback
    {
        private ProgressDialog _progress;
        private WebView _webHelp;
 
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Both extras are optional, and an empty string counts as missing.
            var title = Intent.GetStringExtra("title");
            var currentVersion = PackageManager.GetPackageInfo(PackageName, 0).VersionName;
            if (string.IsNullOrEmpty(title))
            {
                title = $"{Text.Current.Help} ({Text.Current.HelpVersion} {currentVersion})";
            }

            var url = Intent.GetStringExtra("url");
            if (string.IsNullOrEmpty(url))
            {
                url = Text.Current.HelpAndroidUrl;
            }

            SetContentView(Resource.Layout.help);
            
            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);

            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = title;

            _webHelp = FindViewById<WebView>(Resource.Id.help_webview);
            // The client calls OnLoadingStarted and OnLoadingFinished on this activity as pages
            // load.
            _webHelp.SetWebViewClient(new WebClientWithCallback(this));
            // The cache is cleared and the app cache is disabled, so the page is fetched fresh on
            // each visit.
            _webHelp.ClearCache(true);

            _webHelp.Settings.JavaScriptEnabled = true;
            _webHelp.Settings.LoadWithOverviewMode = true;
            _webHelp.Settings.UseWideViewPort = true;
            _webHelp.Settings.BuiltInZoomControls = true;
            _webHelp.Settings.SetAppCacheEnabled(false);
            _webHelp.Settings.SetSupportZoom(true); 
            // A fixed mobile browser user-agent string replaces the WebView's default one.
            _webHelp.Settings.UserAgentString =
                "Mozilla/5.0 (iPhone; U; CPU like Mac OS X; en) AppleWebKit/420+ (KHTML, like Gecko) Version/3.0 Mobile/1A543a Safari/419.3";

            _webHelp.LoadUrl(url);
        }

        /// <summary>
        /// Back walks the page history first, and finishes the screen only from the first page.
        /// base.OnKeyDown is still called in every case.
        /// </summary>
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (_webHelp != null && e.Action == KeyEventActions.Down && keyCode == Keycode.Back)
            {
                if (_webHelp.CanGoBack())
                {
                    _webHelp.GoBack();
                }
                else
                {
                    Finish();
                }
            }

            return base.OnKeyDown(keyCode, e);
        }

        /// <summary>
        /// _progress is cleared so that the next page load can show a new dialog.
        /// </summary>
        public void OnLoadingFinished()
        {
            DialogHelper.DismissProgress(_progress);
            _progress = null;
        }

        public void OnLoadingStarted()
        {
            // Repeated start callbacks are ignored while a dialog is showing, so dialogs never
            // stack.
            if (_progress != null)
            {
                return;
            }

            _progress = DialogHelper.ShowProgress(this, Text.Current.Loading, true);
        }
    }
}
