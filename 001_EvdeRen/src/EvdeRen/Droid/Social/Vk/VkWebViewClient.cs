/*
 * Watches the WebView that shows the VK login page and, once a page address starts with
 * SocialStrings.VkRedirectUrl, turns that address into an activity result for the hosting
 * VkServiceActivity. Both page-start and page-finish events go through TryFinishWithRedirect.
 * Parameters come from the URL fragment after '#'. A token there yields Result.Ok, otherwise
 * Result.Canceled. Until the redirect arrives, each finished page hides the activity's progress
 * view and shows the web view.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Webkit;

namespace EvdeRen.Droid.Social.Vk
{
    public class VkWebViewClient : WebViewClient
    {
        private const int VkAuthRequestCode = 10485;

        private readonly VkServiceActivity _activity;
        private readonly IVkUtils _vkUtils;
        /// <summary>
        /// Set by the first redirect seen, so the start and finish events for the same address
        /// report only once.
        /// </summary>
        private bool _finished;

        public VkWebViewClient(VkServiceActivity activity, IVkUtils vkUtils)
        {
            _activity = activity;
            _vkUtils = vkUtils;
        }

        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);
            TryFinishWithRedirect(url);
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
            if (TryFinishWithRedirect(url))
            {
                return;
            }
            _activity._progress.Visibility = ViewStates.Gone;
            _activity._webView.Visibility = ViewStates.Visible;
        }

        private bool TryFinishWithRedirect(string url)
        {
            if (_finished || url == null || !url.StartsWith(SocialStrings.VkRedirectUrl))
            {
                return false;
            }
            _finished = true;

            var fragmentIndex = url.IndexOf('#');
            var parameters = fragmentIndex >= 0 ? _vkUtils.ExplodeQueryString(url.Substring(fragmentIndex + 1)) : null;
            var data = new Intent();
            // Stays Canceled when the URL has no '#' or the fragment has no token.
            var result = Result.Canceled;
            if (parameters != null && parameters.TryGetValue(SocialStrings.VkResponseAccessToken, out var token))
            {
                data.PutExtra(SocialStrings.VkResponseAccessToken, token);
                // A missing or non-integer expiry still returns the token, just without the expiry
                // extra.
                if (parameters.TryGetValue(SocialStrings.VkResponseExpiresIn, out var expiresIn) && int.TryParse(expiresIn, out var seconds))
                {
                    data.PutExtra(SocialStrings.VkResponseExpiresIn, seconds);
                }
                result = Result.Ok;
            }
            _activity.OnActivityResultPublic(VkAuthRequestCode, result, data);
            return true;
        }
    }
}
