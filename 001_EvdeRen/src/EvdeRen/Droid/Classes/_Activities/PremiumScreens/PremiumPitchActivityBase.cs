/*
 * Base for the premium pitch activities. OnCreate resolves the analytics, utility, settings and
 * license services, and the class handles billing results, back navigation, teardown and purchase
 * completion. premiumButtonsView, when a subclass sets it, receives billing results and has its
 * billing controller disconnected on destroy. HandleSucessfullPurchase, HandleNoInternet and
 * OnCloseBtn are meant to be wired to the view's events and to a close button.
 */
using System;
using Android.App;
using Android.BillingClient.Api;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using EvdeRen.Droid.Classes.Premium.Experiments;
using EvdeRen.Droid.Promo;
using EvdeRen.Droid.Utils;
using EvdeRen.Logic;
using EvdeRen.Logic.License;
using EvdeRen.Logic.Services;
using EvdeRen.Premium;

namespace EvdeRen.Droid.Classes._Activities.PremiumScreens
{
    [Activity(Label = "PremiumPitchActivityBase")]
    public class PremiumPitchActivityBase : CustomActivity
    {
        protected PremiumFromScreenEnum fromScreen;
        protected PremiumButtonsViewBase premiumButtonsView;
        protected IAnalyticsService analyticService;
        protected IAndroidUtils androidUtils;
        protected ISettingsService settingsService;
        protected ILicenseManager licenseManager;
        protected bool permissionRequested;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Subclasses must call base.OnCreate before using these services.
            ResolveDependencies();
        }

        private void ResolveDependencies()
        {
            analyticService = IoCContainer.Container.Resolve<IAnalyticsService>();
            androidUtils = IoCContainer.Container.Resolve<IAndroidUtils>();
            settingsService = IoCContainer.Container.Resolve<ISettingsService>();
            licenseManager = IoCContainer.Container.Resolve<ILicenseManager>();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Sets the inherited resumeFromGooglePlay flag first. The result reaches the buttons
            // view's billing controller only when a view has been set.
            resumeFromGooglePlay = true;

            if (premiumButtonsView != null)
            {
                premiumButtonsView.BillController.HandleOnActivityResult(requestCode, resultCode, data);
            }
        }

        public override void OnBackPressed()
        {
            // Only these two sources set Canceled explicitly; for other sources the back press
            // keeps whatever result is already set.
            if (fromScreen == PremiumFromScreenEnum.FromGeneratePeriodicPayment ||
                fromScreen == PremiumFromScreenEnum.FromBubbleUpgradeLabel)
            {
                SetResult(Result.Canceled);
            }

            base.OnBackPressed();
        }

        protected override void OnDestroy()
        {
            // BillController can still be null if the view's worker thread has not created it yet.
            if (premiumButtonsView != null && premiumButtonsView.BillController != null)
            {
                premiumButtonsView.BillController.Disconnect();
            }

            // Logged on every destroy, whether or not a purchase happened.
            analyticService.LogEvent(AnalyticEventEnum.CloseAppStore);
            base.OnDestroy();
        }

        protected void OnCloseBtn(object sender, EventArgs e)
        {
            SetResult(Result.Canceled);
            Finish();
        }

        protected void HandleSucessfullPurchase()
        {
            // A purchase from the home-screen push gets an extra analytics event. A licensed user
            // without a sync email who came from elsewhere goes to signup with the success popup
            // flag. The activity always closes with Ok.
            if (fromScreen == PremiumFromScreenEnum.FromMobilePublicHomeScreenPush)
            {
                analyticService.LogEvent(AnalyticEventEnum.MobilePublicHomeScreenPushPitchPayment);
            }

            if (fromScreen != PremiumFromScreenEnum.FromMobilePublicHomeScreenPush && string.IsNullOrEmpty(settingsService.EmailForSync) && licenseManager.HasLicense)
            {
                var intent = new Intent(this, typeof(SignupActivity));
                intent.PutExtra("ShowSuccessfullPurchasePopup", true);
                StartActivity(intent);
            }

            SetResult(Result.Ok);
            Finish();
        }

        protected void HandleNoInternet()
        {
            // Shows an OK alert with the no-connection text and an empty second text.
            DialogHelper.ShowOkAlert(this, Text.Current.NoInternetConnection, "");
        }
    }
}
