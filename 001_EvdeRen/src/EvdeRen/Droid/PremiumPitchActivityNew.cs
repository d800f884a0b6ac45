/*
 * Runs the premium pitch screen. It shows a pager of promo pages that advances on a timer, a title
 * and bottom text supplied by the promo manager, and a buy-buttons view. OnCreate reads the entry
 * screen from the intent. It may stamp the sale date, activate a push sale or switch the entry to
 * the sale screen, and then it picks the opening page through a map from entry screens to page
 * indexes. The System.Timers timer fires off the UI thread, so page changes are posted with
 * RunOnUiThread. Dragging pauses auto-scroll, idle or selected pages resume it, and OnTouch ends
 * it for good.
 */
using Android.App;
using Android.BillingClient.Api;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using EvdeRen.Data;
using EvdeRen.Droid.Classes._Activities.PremiumScreens;
using EvdeRen.Droid.Premium;
using EvdeRen.Droid.Promo;
using EvdeRen.Logic;
using EvdeRen.Premium;
using EvdeRen.Purchases;
using Logic.SaleSpace;
using System;
using System.Collections.Generic;
using System.Timers;

namespace EvdeRen.Droid
{
    [Activity(Name = "com.torrovan.evderen.material.PremiumPitchActivityNew",
                Theme = "@style/ThemeLight",
                ScreenOrientation = ScreenOrientation.Portrait,
                Exported = true)]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.MainScreenActivity")]
    public class PremiumPitchActivityNew : PremiumPitchActivityBase, IPitchPageTouchListener
    {
        protected ViewPager viewPager;
        protected FrameLayout premiumViewPagerLayout;

        private PremiumViewPagerAdapter viewPagerAdapter;
        private CircleIndicator circleIndicator;
        private Timer scrollTimer;
        private TextView title;
        private TextView freeBotText;
        private IPromoManager promoManager;
        private ISaleManager saleManager;
        private Dictionary<PremiumFromScreenEnum, int> mapping;
        /// <summary>
        /// The pager handlers check this flag. Once OnTouch or OnDestroy clears it, nothing starts
        /// the timer again.
        /// </summary>
        private bool scrollTimerEnabled = true;

        protected override void OnCreate(Bundle bundle)
        {
            promoManager = EvdeRen.Logic.IoCContainer.Container.Resolve<IPromoManager>();
            saleManager = EvdeRen.Logic.IoCContainer.Container.Resolve<ISaleManager>();

            // InitMapping reads promoManager, so both managers have to be resolved before this
            // call.
            InitMapping();

            base.OnCreate(bundle);

            // The 3.5-second timer starts immediately, because Enabled is true. With the default
            // AutoReset it keeps firing until it is stopped.
            scrollTimer = new Timer(3500) { Enabled = true };
            scrollTimer.Elapsed += OnTimerElapsed;
            scrollTimerEnabled = true;

            fromScreen = (PremiumFromScreenEnum)Intent.GetIntExtra("from_screen", 0);
            // DateTime.MinValue means the sale has never been shown, so only the first entry from
            // Grafana stores the date.
            if (fromScreen == PremiumFromScreenEnum.Grafana && settingsService.SaleShownDate == DateTime.MinValue)
            {
                settingsService.SaleShownDate = DateTime.Now;
            }

            if (fromScreen == PremiumFromScreenEnum.SaleFromPush)
            {
                saleManager.ActivateSaleFromPush();
            }

            promoManager.ReinitFormatters();

            // This override runs after the date check, so a redirect to Grafana here does not
            // stamp SaleShownDate. The new value reaches the buttons view at the end of OnCreate.
            if (IoCContainer.Container.Resolve<ISaleService>().NeedShowSale)
            {
                fromScreen = PremiumFromScreenEnum.Grafana;
            }

            // The content view has to be set before any FindViewById call below.
            SetLayout();

            premiumViewPagerLayout = FindViewById<FrameLayout>(Resource.Id.premium_pitch_viewpager_layout);
            title = FindViewById<TextView>(Resource.Id.title);

            title.Text = promoManager.GetTitle();
            title.SetTextSize(ComplexUnitType.Dip, promoManager.GetTitleTextSize());

            freeBotText = FindViewById<TextView>(Resource.Id.premium_free_bot_text);
            freeBotText.Typeface = TypeFaces.GetTypeFace(this, "Roboto-Light.ttf");
            freeBotText.Text = promoManager.GetWalletPremiumScreenTextBottom(this);

            var forbiddenProfileLayout = FindViewById<RelativeLayout>(Resource.Id.profile_forbidden_layout);
            ImageButton closeBtn = FindViewById<ImageButton>(Resource.Id.premium_pitch_close_btn);
            closeBtn.Click += OnCloseBtn;

            viewPager = FindViewById<ViewPager>(Resource.Id.premium_pitch_viewpager);
            viewPagerAdapter = new PremiumViewPagerAdapterNew(this, SupportFragmentManager);
            viewPager.Adapter = viewPagerAdapter;
            circleIndicator = FindViewById<CircleIndicator>(Resource.Id.indicator);
            circleIndicator.SetViewPager(viewPager);

            // While auto-scroll is allowed, a drag stops the timer and returning to idle starts a
            // fresh interval. This stops the timer from flipping the page under the user's finger.
            viewPager.PageScrollStateChanged += (sender, e) =>
            {
                if (scrollTimerEnabled)
                {
                    if (e.State == ViewPager.ScrollStateDragging) //См. AndroidX.ViewPager.Widget.ViewPager.ScrollState [ScrollStateDragging]
                    {
                        scrollTimer.Stop();
                    }
                    else if (e.State == ViewPager.ScrollStateIdle) //См. AndroidX.ViewPager.Widget.ViewPager.ScrollState [ScrollStateIdle]
                    {
                        scrollTimer.Start();
                    }
                }
            };

            // Every page change restarts the timer, including changes made by ScrollContent, which
            // stops it. This restart is what keeps the automatic advance going.
            viewPager.PageSelected += (sender, e) =>
            {
                if (scrollTimerEnabled)
                {
                    scrollTimer.Start();
                }
            };

            SetPremiumButtonsView();

            premiumButtonsView.SuccessfullPurchase += HandleSucessfullPurchase;
            premiumButtonsView.NoInternet += HandleNoInternet;

            premiumViewPagerLayout.Visibility = ViewStates.Visible;

            SetupInitialPage(forbiddenProfileLayout);

            // Sale pages are placed first by the adapter, so an active sale overrides the mapped
            // page and opens on page 0.
            if (saleManager.IsSaleEnabled())
            {
                viewPager.SetCurrentItem(0, false);
            }

            // This runs last, so the buttons view gets fromScreen after any switch to Grafana.
            premiumButtonsView.SetFromScreen(fromScreen);
        }

        protected virtual void SetLayout()
        {
            SetContentView(promoManager.GetPitchLayoutId());
        }

        protected virtual void SetPremiumButtonsView()
        {
            premiumButtonsView = FindViewById<PremiumButtonsViewBase>(Resource.Id.premium_button_view);
        }

        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // On the last page the pager wraps back to the first page. This path does not stop the
            // timer, unlike ScrollContent.
            if (viewPager.CurrentItem == viewPagerAdapter.Count - 1)
            {
                RunOnUiThread(() => viewPager.SetCurrentItem(0, true));
            }
            else
            {
                ScrollContent(Direction.Right);
            }
        }

        protected virtual void SetupInitialPage(RelativeLayout forbiddenProfileLayout)
        {
            int page = 0;
            // TryGetValue writes 0 when the key is missing. Screens not in the map, such as
            // Grafana or SaleFromPush, therefore open on the first page.
            mapping.TryGetValue(fromScreen, out page);
            viewPager.SetCurrentItem(page, false);
        }

        private void InitMapping()
        {
            // The offset is 1 when any of the three promotions is enabled, because the adapter
            // then places sale pages at the front. For example, Notepad maps to page 3 normally
            // and to page 4 with a promotion; YearChart always maps to 0.
            int displacement = promoManager.IsHalloweenSaleEnabled(this) || promoManager.IsWalletPromoEnabled(this) || promoManager.IsRegularSaleEnabled(this) ? 1 : 0;

            mapping = new Dictionary<PremiumFromScreenEnum, int>
            {
                { PremiumFromScreenEnum.Budget, displacement },
                { PremiumFromScreenEnum.Chart, displacement},
                { PremiumFromScreenEnum.ChartEnd, 1 + displacement },
                { PremiumFromScreenEnum.DayChart, 4 + displacement },
                { PremiumFromScreenEnum.MonthBudget, 2 + displacement },
                { PremiumFromScreenEnum.Notepad, 3 + displacement },
                { PremiumFromScreenEnum.SubCategory, 3 + displacement },
                { PremiumFromScreenEnum.Tag, 3 + displacement },
                { PremiumFromScreenEnum.Profile, 3 + displacement },
                { PremiumFromScreenEnum.YearChart, 0 }
            };
        }

        private void ScrollContent(Direction direction)
        {
            int nextItem = 0;
            switch (direction)
            {
                case Direction.Left:
                    nextItem = viewPager.CurrentItem - 1;
                    // Both directions are clamped to the valid range. Left from page 0 stays at 0,
                    // and Right from the last page stays on the last page.
                    nextItem = nextItem < 0 ? 0 : nextItem;
                    break;
                case Direction.Right:
                    nextItem = viewPager.CurrentItem + 1;
                    nextItem = nextItem >= viewPagerAdapter.Count ? viewPagerAdapter.Count - 1 : nextItem;
                    break;
            }
            RunOnUiThread(() => viewPager.SetCurrentItem(nextItem, true));
            // The timer is stopped right after the move is posted. PageSelected then starts it
            // again if auto-scroll is still allowed.
            scrollTimer.Stop();
        }

        public void OnTouch()
        {
            // A touch on a pitch page turns auto-scroll off for the rest of the activity. Clearing
            // the flag stops the pager handlers from restarting the timer.
            scrollTimerEnabled = false;
            scrollTimer.Stop();
        }

        protected override void OnDestroy()
        {
            // The null check covers a destroy that happens before OnCreate creates the timer.
            // Unsubscribing before disposing stops late ticks from reaching the pager.
            if (scrollTimer != null)
            {
                scrollTimerEnabled = false;
                scrollTimer.Elapsed -= OnTimerElapsed;
                scrollTimer.Stop();
                scrollTimer.Dispose();
            }
            base.OnDestroy();
        }
    }
}
