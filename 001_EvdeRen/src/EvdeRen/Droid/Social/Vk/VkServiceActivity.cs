/*
 * Runs the VK login and reports its outcome as this activity's result. OnCreate resolves the
 * logger and IVkUtils, inflates the layout, then asks IVkUtils for a native VK app intent; if one
 * exists it is launched with request code 10485, otherwise the OAuth page loads in the embedded
 * WebView. OnActivityResult turns whatever arrives into Ok or Canceled and finishes, and 10485 has
 * to match the code TryParseAndSaveAuthResult checks.
 */
using Android.App;
using Android.Graphics;
using Color = Android.Graphics.Color;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.Fragment.App;
using Android.Content;
using Android.Content.PM;
using EvdeRen.Data.Common;
using EvdeRen.Logic;

namespace EvdeRen.Droid.Social.Vk
{
    [Activity(Name = "com.torrovan.evderen.material.VkServiceActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	public class VkServiceActivity : FragmentActivity
	{
		public ProgressBar _progress;
		public WebView _webView;
        private ILogger _logger;
        private IVkUtils _vkUtils;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			_logger = IoCContainer.Container.Resolve<ILogger>();
            _vkUtils = IoCContainer.Container.Resolve<IVkUtils>();

			SetContentView (Resource.Layout.VkAuthActivity);

			_progress = FindViewById<ProgressBar>(Resource.Id.loginProgress);
			_webView = FindViewById<WebView>(Resource.Id.authView);

			Intent auth = this._vkUtils.CreateAuthIntent(this.ApplicationContext);
			if(auth != null) {
				// Returning here skips the web view entirely; the VK app's answer comes back
				// through OnActivityResult with this same code.
				StartActivityForResult(auth, 10485);
				return;
			}

			LoginWithWebView();
		}

		public static void StartLoginActivity(Activity activity) {
			Intent intent = new Intent(activity.ApplicationContext, typeof(VkServiceActivity));
			activity.StartActivityForResult(intent, 10485);
		}

		public void LoginWithWebView() {
			try {
				string authUrl = this._vkUtils.GetAuthUrlForWebViewLogin();

				_webView.SetWebViewClient (new VkWebViewClient (this, _vkUtils));
				_webView.Settings.JavaScriptEnabled = true;
				_webView.SetBackgroundColor (Color.Transparent);

				if ((int)Build.VERSION.SdkInt >= 11) {
					_webView.SetLayerType (LayerType.Software, null);
				}

				_webView.VerticalScrollBarEnabled = false;
				_webView.Visibility = ViewStates.Invisible;
				_webView.OverScrollMode = OverScrollMode.Never;
				_progress.Visibility = ViewStates.Visible;

				_webView.LoadUrl (authUrl);
			} catch (System.Exception e) {
				// A failure while building or loading the login page is logged, and the activity
				// ends as Canceled.
				_logger.Report (e, "");
				SetResult (Result.Canceled);
				Finish ();
			}
		}

		/// <summary>
		/// Lets code holding this activity push a result through the same parse, save and finish
		/// path as the protected override.
		/// </summary>
		public void OnActivityResultPublic(int requestCode, Result resultCode, Intent data) {
			OnActivityResult (requestCode, resultCode, data);
		}

		protected override void OnActivityResult (int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult (requestCode, resultCode, data);
			// Canceled is set first, so a wrong request code, a non-Ok result or missing extras
			// still report cancellation; data is passed back in both cases.
			this.SetResult (Result.Canceled, data);
			if (_vkUtils.TryParseAndSaveAuthResult (requestCode, resultCode, data)) {
				this.SetResult (Result.Ok, data);
			}
			this.Finish ();
		}
	}
}
