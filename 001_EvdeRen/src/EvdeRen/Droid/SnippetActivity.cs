/*
 * Shows the welcome pitch pages in a ViewPager with a circle indicator and supplies a premium
 * buttons view on request. Billing results and teardown are forwarded to that view's bill
 * controller when it exists.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.ViewPager.Widget;
using EvdeRen.Droid.Classes._Activities.PremiumScreens.PremiumButtons;

namespace EvdeRen.Droid
{
    [Activity(Name = "com.torrovan.evderen.material.SnippetActivity", Theme = "@style/ThemeLight", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SnippetActivity : CustomActivity, IPremiumButtonsProvider
    {
        private PremiumButtonsViewSnippet _premiumButtons;

        public static void Start(Activity activity)
        {
            var intent = new Intent(activity, typeof(SnippetActivity));
            // ClearTop closes any activities above an existing instance of this screen rather than
            // stacking another one on top.
            intent.AddFlags(ActivityFlags.ClearTop);
            activity.StartActivity(intent);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.welcome_screen);

            var viewPager = FindViewById<ViewPager>(Resource.Id.view_pager);
            viewPager.Adapter = new ViewPagerAdapter(this, SupportFragmentManager);
            FindViewById<CircleIndicator>(Resource.Id.pager_indicator).SetViewPager(viewPager);
        }

        public View GetPremiumButtons()
        {
            // Created once and reused, so every caller shares the same buttons and bill
            // controller.
            if (_premiumButtons == null)
            {
                _premiumButtons = new PremiumButtonsViewSnippet(this);
            }
            return _premiumButtons;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Marks the return from the Google Play purchase flow before the result is passed on
            // to billing.
            resumeFromGooglePlay = true;
            _premiumButtons?.BillController?.HandleOnActivityResult(requestCode, resultCode, data);
        }

        protected override void OnDestroy()
        {
            // Disconnects billing before the base teardown. The null-conditional calls skip this
            // when the buttons were never requested.
            _premiumButtons?.BillController?.Disconnect();
            base.OnDestroy();
        }
    }
}
