/*
 * Shows the premium sales pitch: a paging carousel of feature pages with purchase buttons. The
 * starting page, title and texts depend on the entry point in the launching intent and on promo
 * and sale state. OnCreate resolves services, settles the effective entry point, inflates views
 * through overridable hooks and wires a 3.5 s timer that auto-advances the carousel and pauses
 * during manual interaction. A purchase finishes the activity with Ok and the close button with
 * Canceled. OnDestroy releases billing and logs the close.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using AndroidX.ViewPager.Widget;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using EvdeRen.Droid.Promo;
using EvdeRen.Logic;
using EvdeRen.Premium;
using AndroidTimer = System.Timers.Timer;


namespace EvdeRen.Droid.Premium
{
    [Activity(
        Theme = "@style/ThemeLight",
        Name = "com.torrovan.evderen.material.PremiumPitchActivity",
        ScreenOrientation = ScreenOrientation.Portrait,
        Exported = true)]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.MainScreenActivity")]
    public class PremiumPitchActivity : CustomActivity
    {
        protected PremiumFromScreenEnum fromScreen;

        protected ViewPager viewPager;
        protected FrameLayout premiumViewPagerLayout;
        private PremiumButtonsView premiumButtonsView;

        private PremiumViewPagerAdapter viewPagerAdapter;

        private AndroidTimer scrollTimer;

        private TextView title;
        private TextView freeBotText;
        private IPromoManager promoManager;
        private ISettingsService settingsService;
        private IAnalyticsService analyticService;
        

        protected override void OnCreate(Bundle bundle)
        {
            promoManager = IoCContainer.Container.Resolve<IPromoManager>();
            settingsService = IoCContainer.Container.Resolve<ISettingsService>();
            analyticService = IoCContainer.Container.Resolve<IAnalyticsService>();
            
            base.OnCreate(bundle);

            // Enabled on creation, this timer fires every 3.5 s on a thread-pool thread, so its
            // handler posts page changes to the UI thread.
            scrollTimer = new AndroidTimer(3500) { Enabled = true };
            scrollTimer.Elapsed += OnTimerElapsed;

            fromScreen = (PremiumFromScreenEnum)this.Intent.GetIntExtra("from_screen", 0);
            
            // On notification entry, records when a sale was first shown; DateTime.MinValue means
            // never, so later entries keep the original date.
            if (fromScreen == PremiumFromScreenEnum.NotificationsEntryPoint)
            {
                if (settingsService.SaleShownDate == DateTime.MinValue)
                {
                    settingsService.SaleShownDate = DateTime.Now;
                }
            }

            promoManager.ReinitFormatters();

            var priceDiscriminationManager = IoCContainer.Container.Resolve<ISaleService>();

            // An active sale overrides the requested entry point. That changes the initial page
            // (the default case below) and stops back navigation from setting Canceled.
            if (priceDiscriminationManager.NeedShowSale)
            {
                fromScreen = PremiumFromScreenEnum.NotificationsEntryPoint;
            }

            SetLayout();

            premiumViewPagerLayout = FindViewById<FrameLayout>(Resource.Id.premiumViewPagerLayout);
            title = FindViewById<TextView>(Resource.Id.premium_title);
            title.Text = promoManager.GetTitle();
            title.SetTextSize(ComplexUnitType.Dip, promoManager.GetTitleTextSize());
            freeBotText = FindViewById<TextView>(Resource.Id.freeBotText);
            freeBotText.Text = promoManager.GetWalletPremiumScreenTextBottom(this);

            RelativeLayout forbiddenProfileLayout = FindViewById<RelativeLayout>(Resource.Id.forbiddenProfileLayout);

            FindViewById<ImageButton>(Resource.Id.premium_close).Click += OnCloseBtn;

            viewPager = FindViewById<ViewPager>(Resource.Id.viewpager);
            viewPagerAdapter = new PremiumViewPagerAdapter(this, this.SupportFragmentManager);
            viewPager.Adapter = viewPagerAdapter;

            // State 1 is dragging and 0 is idle: auto-scroll pauses while the user drags and
            // resumes once the pager settles. State 2 (settling) leaves the timer alone.
            viewPager.PageScrollStateChanged += (sender, e) =>
                {
                    if (e.State == 1)
                    {
                        scrollTimer.Stop();
                    }
                    else if (e.State == 0)
                    {
                        scrollTimer.Start();
                    }
                };

            // Any page change restarts the timer, including one made by ScrollContent, which stops
            // it.
            viewPager.PageSelected += (sender, e) => scrollTimer.Start();

            FindViewById<ImageButton>(Resource.Id.slidePrevButton).Click += (sender, e) => { ScrollContent(Direction.Left); };

            FindViewById<ImageButton>(Resource.Id.slideNextButton).Click += (sender, e) => { ScrollContent(Direction.Right); };

            // Hook that must assign premiumButtonsView, because the purchase handler is attached
            // to it on the next line.
            SetPremiumButtonsView();
            
            premiumButtonsView.SuccessfullPurchase += HandleSucessfullPurchase;   

            forbiddenProfileLayout = FindViewById<RelativeLayout>(Resource.Id.forbiddenProfileLayout);
            premiumViewPagerLayout.Visibility = ViewStates.Visible;
            // Runs only after fromScreen is final, since the page chosen depends on it.
            SetupInitialPage(forbiddenProfileLayout);

            // An active promo overrides the page chosen by SetupInitialPage and always shows the
            // first page.
            if (promoManager.IsPromoActive(this))
            {
                viewPager.SetCurrentItem(0, false);
            }
        }

        /// <summary>
        /// Overrides must load a layout containing every view id that OnCreate looks up.
        /// </summary>
        protected virtual void SetLayout()
        {
            SetContentView(Resource.Layout.PremiumFragmentNew);
        }

        protected virtual void SetPremiumButtonsView()
        {
            premiumButtonsView = FindViewById<PremiumButtonsView>(Resource.Id.premiumBtns);
        }



        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        /// <summary>
        /// The billing controller may be null here. The close event is logged on every destroy,
        /// including one that follows a purchase.
        /// </summary>
        protected override void OnDestroy()
        {
            if (premiumButtonsView.BillController != null)
            {
                premiumButtonsView.BillController.Disconnect();
            }

            analyticService.LogEvent(AnalyticEventEnum.PurchaseScreenClose);

            base.OnDestroy();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Forwards every activity result to the billing controller, whatever its request code.
            premiumButtonsView.BillController.HandleOnActivityResult(requestCode, resultCode, data);
        }

        public override void OnBackPressed()
        {
            // Only profile entry points set Canceled explicitly; other callers receive whatever
            // result was last set.
            if (fromScreen == PremiumFromScreenEnum.ProfileMenu || fromScreen == PremiumFromScreenEnum.ProfilePaywall)
            {
                SetResult(Result.Canceled);
            }

            base.OnBackPressed();
        }

        /// <summary>
        /// Wraps around: on the last page it animates back to page 0, otherwise it steps right
        /// through ScrollContent. That step stops the timer, and PageSelected starts it again.
        /// </summary>
        private void OnTimerElapsed(object sender, EventArgs e)
        {
            if (viewPager.CurrentItem == viewPagerAdapter.Count - 1)
            {
                RunOnUiThread(() => viewPager.SetCurrentItem(0, true));
            }
            else
            {
                ScrollContent(Direction.Right);
            }
        }

        /// <summary>
        /// Maps the entry point to a starting page, using indexes 0 to 4. ProfilePaywall instead
        /// hides the pager and shows the profile paywall layout.
        /// </summary>
        protected virtual void SetupInitialPage(RelativeLayout forbiddenProfileLayout)
        {
            forbiddenProfileLayout.Visibility = ViewStates.Gone;
            switch (fromScreen)
            {
                case PremiumFromScreenEnum.WalletFaq:
                    viewPager.SetCurrentItem(0, false);
                    break;
                case PremiumFromScreenEnum.IncreasePayoutLimit:
                    viewPager.SetCurrentItem(0, false);
                    break;
                case PremiumFromScreenEnum.SendWithNoFees:
                    viewPager.SetCurrentItem(1, false);
                    break;
                case PremiumFromScreenEnum.StorePassword:
                    viewPager.SetCurrentItem(2, false);
                    break;
                case PremiumFromScreenEnum.ReceiveApprovedCoins:
                    viewPager.SetCurrentItem(3, false);
                    break;
                case PremiumFromScreenEnum.ReceivedMessageHistory:
                    viewPager.SetCurrentItem(4, false);
                    break;
                // Shares page 4 with message history but also logs that the screen was reached
                // from the profile menu.
                case PremiumFromScreenEnum.ProfileMenu:
                    viewPager.SetCurrentItem(4, false);
                    IoCContainer.Container.Resolve<IAnalyticsService>()
                                .LogEvent(AnalyticEventEnum.GoToProfilePremiumScreen);
                    break;
                case PremiumFromScreenEnum.ProfilePaywall:
                    premiumViewPagerLayout.Visibility = ViewStates.Gone;
                    forbiddenProfileLayout.Visibility = ViewStates.Visible;
                    FindViewById<TextView>(Resource.Id.premiumCreateProfileWithoutSubscription).Text = Text.Current.PremiumCreateProfileWithoutSubscription;
                    break;
                default:
                    viewPager.SetCurrentItem(0, false);
                    break;
            }
        }

        private void OnCloseBtn(object sender, EventArgs e)
        {
            SetResult(Result.Canceled);
            Finish();
        }

       

        /// <summary>
        /// Clamps to the adapter's range instead of wrapping. On page 0, Left stays at 0; with five
        /// pages, Right on page 4 stays at 4. Stopping the timer pauses the carousel until
        /// PageSelected or an idle scroll state restarts it.
        /// </summary>
        private void ScrollContent(Direction direction)
        {
            var nextItem = 0;
            switch (direction)
            {
                case Direction.Left:
                    nextItem = viewPager.CurrentItem - 1;
                    nextItem = nextItem < 0 ? 0 : nextItem;
                    break;
                case Direction.Right:
                    nextItem = viewPager.CurrentItem + 1;
                    nextItem = nextItem >= viewPagerAdapter.Count ? viewPagerAdapter.Count - 1 : nextItem;
                    break;
            }

            RunOnUiThread(() => viewPager.SetCurrentItem(nextItem, true));
            scrollTimer.Stop();
        }

        private void HandleSucessfullPurchase()
        {
            // Only the WalletWeather entry point logs the thank-you event. Every successful
            // purchase returns Ok to the caller and closes the screen.
            if (fromScreen == PremiumFromScreenEnum.WalletWeather)
                this.analyticService.LogEvent(AnalyticEventEnum.ThanksForPuchase);
            SetResult(Result.Ok);
            Finish();
        }      
    }
}
