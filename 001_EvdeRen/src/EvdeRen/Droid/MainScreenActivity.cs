/*
 * Runs the app's main screen: the income, account and expense panels, the coin, touch and drag
 * overlays on top of them, a navigation drawer, and a toolbar that changes between normal, edit
 * and SMS-distribution modes. OnCreate resolves services from the IoC container, builds the views
 * through InitUI, starts license verification and fills the panels with Update. OnResume shows a
 * series of alerts, pitches and dialogs, and applies any refresh that was deferred while the
 * screen was hidden. The fields editModeIsOn, SmsModeIsOn, onePremiumPitchHasShown and needUpdate
 * are shared across these paths. The services must be resolved before InitUI runs, because
 * building the UI reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.View;
using AndroidX.DrawerLayout.Widget;
using EvdeRen.Data;
using EvdeRen.Data.Sms;
using EvdeRen.Droid.Classes._Activities.MainScreen;
using EvdeRen.Droid.Premium;
using EvdeRen.Droid.Utils;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.License;
using EvdeRen.Logic.Sms;
using EvdeRen.Premium;
using Evderen.Services.CommonLogic.Budgeting;
using Java.Lang;
using Logic.EventBus;
using Logic.Feed.Snippets;
using Logic.HalloweenSale;
using Logic.Promo;
using Logic.RemoteConfig;
using Logic.SaleSpace;
using Services.CommonLogic.Common;
using Utils;
using Exception = Java.Lang.Exception;

namespace EvdeRen.Droid
{
    /// <summary>
    /// SingleTop means an intent aimed at this activity while it is already on top reuses that
    /// instance instead of creating a new one. The screen is locked to portrait.
    /// </summary>
    [Activity(Name = "com.torrovan.evderen.material.MainScreenActivity",
        Theme = "@style/ThemeLight",
        LaunchMode = LaunchMode.SingleTop,
        ScreenOrientation = ScreenOrientation.Portrait,
        Exported = true)]
    public class MainScreenActivity : CustomActivity
    {
        /// <summary>
        /// Set in OnCreate to the most recently created instance, so other classes can reach the
        /// live main screen.
        /// </summary>
        public static MainScreenActivity Current { get; private set; }

        /// <summary>
        /// Created in CreatePanelsAndOverlays before the panels and overlays.
        /// </summary>
        public CoinEventDispatcher CoinEventDispatcher { get; private set; }

        public MainScreenEventListener EventListener { get; private set; }

        /// <summary>
        /// Changed only by EnableEditMode and DisableEditMode. ToggleToolBar and OnBackPressed read
        /// it.
        /// </summary>
        public bool EditModeIsOn => editModeIsOn;
        /// <summary>
        /// Set by ShowSmsDistributionPanel and cleared by HideSmsDistributionPanel. It decides
        /// which toolbar ToggleToolBar installs and whether Update refreshes the SMS panel.
        /// </summary>
        public bool SmsModeIsOn { get; private set; }

        /// <summary>
        /// The normal, edit-mode and SMS toolbars. ToggleToolBar installs exactly one of them as
        /// the action bar's custom view.
        /// </summary>
        private MainScreenToolBarView mainScreenToolBarView;
        private MainScreenEditModeToolBarView toolbarEditMode;
        private MainScreenSmsToolBarView smsToolBar;

        /// <summary>
        /// Taken from the layout in CreateToolbars. The panels, overlays, shadow, net image, sale
        /// button and tutorial view are all added to it.
        /// </summary>
        private RelativeLayout rootLayout;

        /// <summary>
        /// Created in CreatePanelsAndOverlays. It is hidden whenever settings mark the income panel
        /// as minimized.
        /// </summary>
        public IncomePanelView IncomePanel { get; private set; }

        public AccountPanelView AccountPanel { get; private set; }

        public ExpensePanelView ExpensePanel { get; private set; }

        /// <summary>
        /// Starts out Gone and is shown only while SmsModeIsOn is true.
        /// </summary>
        public SmsDistributionPanelView SmsDistributionPanel { get; private set; }

        public CoinOverlay CoinOverlay { get; private set; }

        public TouchOverlay TouchOverlay { get; private set; }

        /// <summary>
        /// Visible only in edit mode. EnableEditMode and DisableEditMode toggle it.
        /// </summary>
        public CategoriesDragOverlay CategoriesDragOverlay { get; private set; }

        private CKActionBarDrawerToggle actionBarDrawerToggle;
        private DrawerLayout drawerLayout;

        private DrawerHeaderView drawerHeader;
        private NavigationDrawerListAdapter drawerAdapter;
        private SyncBtnView syncBtn;

        /// <summary>
        /// Stays null until AddSaleBtnIfNeeded inflates it. ShowPremiumBuyBtn inflates it on
        /// demand.
        /// </summary>
        private Button saleBtn;
        
        /// <summary>
        /// Refreshed from the upsale manager each time the button is shown. Item2 becomes the
        /// button label.
        /// </summary>
        private Tuple<PremiumFromScreenEnum, string> saleBtnInfo;

        /// <summary>
        /// Non-null only if the Halloween interface was available when the panels were built.
        /// ShowHalloweenDesignAppRestartPopup treats null as "design not applied to this UI".
        /// </summary>
        private ImageView netImage;
        
        /// <summary>
        /// True when the launching intent asks for the tutorial or when no categories exist.
        /// StartTutorialIfNeeded clears it after starting the tutorial once.
        /// </summary>
        private bool needShowTutorial;

        /// <summary>
        /// Holds the income panel's minimized state from before the SMS panel opened, so
        /// HideSmsDistributionPanel can minimize it again.
        /// </summary>
        private bool lastIncomePanelMinimized;
        /// <summary>
        /// True between OnResume and OnPause. OnCategoriesUpdated defers its refresh while this is
        /// false.
        /// </summary>
        private bool screenIsShowing = false;
        /// <summary>
        /// Marks a pending refresh that UpdateOnResume applies on the next resume.
        /// </summary>
        private bool needUpdate;
        /// <summary>
        /// Guards OnActionExpand against re-entry.
        /// </summary>
        private bool expandInProgress;
        private bool editModeIsOn;

        /// <summary>
        /// Caps premium screens at one per activity instance. Most pitch paths set it, and the
        /// 24-hour pitch and the after-subscription pitch skip themselves when it is already set.
        /// </summary>
        private bool onePremiumPitchHasShown = false;

        private ISettingsService settingsService;

        private ISynchronizationService syncService;
        private ILicenseManager licenseManager;
        private ICategoryUiController categoryUiController;
        private IApplicationController applicationController;

        private IPremiumActivityIntentFactory premiumActivityIntentFactory;

        private IEventBus eventBus;
        private IAndroidUtils androidUtils;
        private INotificationService notificationservice;
        private IPromoCardsService promoCardsService;
        private IHalloweenSaleManager halloweenSaleManager;
        private IUpsaleManager upsaleManager;

        private IAnalyticsService analyticService;
        private ISaleManager saleManager;

        private IDateTimeService dateTimeService;
        private IWebGiftManager webGiftManager;

        protected override void OnCreate(Bundle bundle)
        {
            // The timed event starts before any setup and ends in OnResume, so it measures the
            // time from create to resume.
            IoCContainer.Container.Resolve<IAnalyticsService>().StartTimedEvent(AnalyticEventEnum.Main_Screen_Launch);
            
            // Reset on every create, so each new instance may show one pitch again.
            onePremiumPitchHasShown = false;
            base.OnCreate(bundle);
            // Must run before the category check and InitUI, because both read the resolved
            // services.
            ResolveDependencies();
            
            var handler = new Handler();

            Trace.Print("MainScreenActivity :: OnCreate");

            EventListener = new MainScreenEventListener();
            Current = this;
            // An empty category list forces the tutorial even when the intent did not ask for it.
            needShowTutorial = Intent.GetBooleanExtra("main_screen_show_tutorial", false);
            if (categoryUiController.GetAll(false).Any() == false)
            {
                needShowTutorial = true;
            }

            // The panels, toolbars and drawer must exist before Update, and before any event that
            // HandleLicenseChanged or OnCategoriesUpdated reacts to.
            InitUI();

            string p = Resources.GetString(Resource.String.ResourceFolder);
            System.Console.WriteLine(string.Format(@"********* ResourceFolder :: {0}", p));
            
            // Not awaited. Any resulting license change reaches the screen through the
            // LicenseChanged subscription made in InitUI.
            licenseManager.VerifyAsync();

            // Fills the panels and toolbar budget right after creation. Later refreshes come from
            // events or from UpdateOnResume.
            Update();

            Window.SetBackgroundDrawableResource(Resource.Drawable.common_background);
        }

        /// <summary>
        /// Initialises MultipleScreens first, because screen metrics such as ScreenWidth and DpToPx
        /// are used while the UI is built. Then it caches every service this screen uses from the
        /// IoC container.
        /// </summary>
        void ResolveDependencies()
        {
            MultipleScreens.Init(this);
            
            notificationservice = IoCContainer.Container.Resolve<INotificationService>();
            settingsService = IoCContainer.Container.Resolve<ISettingsService>();
            syncService = IoCContainer.Container.Resolve<ISynchronizationService>();
            licenseManager = IoCContainer.Container.Resolve<ILicenseManager>();
            categoryUiController = IoCContainer.Container.Resolve<ICategoryUiController>();
            eventBus = IoCContainer.Container.Resolve<IEventBus>();
            applicationController = IoCContainer.Container.Resolve<IApplicationController>();
            premiumActivityIntentFactory = IoCContainer.Container.Resolve<IPremiumActivityIntentFactory>();
            androidUtils = IoCContainer.Container.Resolve<IAndroidUtils>();
            promoCardsService = IoCContainer.Container.Resolve<IPromoCardsService>();
            halloweenSaleManager = IoCContainer.Container.Resolve<IHalloweenSaleManager>();
            upsaleManager = IoCContainer.Container.Resolve<IUpsaleManager>();
            
            analyticService = IoCContainer.Container.Resolve<IAnalyticsService>();
            saleManager = IoCContainer.Container.Resolve<ISaleManager>();
            
            dateTimeService = IoCContainer.Container.Resolve<IDateTimeService>();
            webGiftManager = IoCContainer.Container.Resolve<IWebGiftManager>();
        }

        /// <summary>
        /// An empty set of changed uids is ignored. While the screen is hidden it only sets
        /// needUpdate, and the refresh happens in UpdateOnResume. Otherwise it refreshes through
        /// RunOnUiThread, so the work runs on the UI thread whichever thread raised the event.
        /// </summary>
        void OnCategoriesUpdated(IEnumerable<string> updatedUids)
        {
            if (updatedUids.Any())
            {
                if (!screenIsShowing)
                {
                    needUpdate = true;
                    return;
                }
                RunOnUiThread(() => Update());
            }
        }

        /// <summary>
        /// Raised when budget visibility changes. It re-renders category text on the income and
        /// expense panels only; the account panel is not touched.
        /// </summary>
        void UpdateBudgetVisibility()
        {
            IncomePanel.UpdateCategoriesText();
            ExpensePanel.UpdateCategoriesText();
        }

        /// <summary>
        /// Saves the downloaded count to settings first, then refreshes the toolbar badge, all on
        /// the UI thread.
        /// </summary>
        private void OnPromoCardsDownloaded(int count)
        {
            RunOnUiThread(() =>
            {
                settingsService.FeedNotificationsCount = count;
                mainScreenToolBarView.UpdateIndicatorCount();
            });
        }
        
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // Consumes the hardware Menu key so no options menu opens.
            if (keyCode == Keycode.Menu)
                return true;

            return base.OnKeyDown(keyCode, e);
        }

        /// <summary>
        /// Pushes the new budget to the toolbar and broadcasts so the home-screen widget redraws
        /// with the same data.
        /// </summary>
        protected override void OnBudgetUpdated(BudgetData budgetData)
        {
            mainScreenToolBarView.UpdateBudget(budgetData);
            androidUtils.SendBroadcastToUpdateWidget(this);
        }

        protected override void OnResume() 
        {
            var pageLoadStopwatch = System.Diagnostics.Stopwatch.StartNew(); 
            
            base.OnResume();
            // Runs before screenIsShowing is set, so lock icons reflect the current sale state
            // before any popups appear.
            UpdateSaleDesign();
            screenIsShowing = true;
            
            System.Console.WriteLine($" ******************* OnResume :: Base  MS = {pageLoadStopwatch.ElapsedMilliseconds} *******");
            pageLoadStopwatch.Restart();
            
            Trace.Print(GetType() + " OnResume()");
            
            pageLoadStopwatch.Stop();
            System.Console.WriteLine($" *******************  OnResume :: Update MS = {pageLoadStopwatch.ElapsedMilliseconds} *******");
            
            // The popups run in this order, and several can start activities.
            // ShowSalePitchIfNeeded sets onePremiumPitchHasShown, so when it fires,
            // ShowPitchIn24HoursIfNeeded later in this same resume skips itself.
            ShowSubscriptionExpiredAlert();
            ShowSmsTransactionsListIfNeeded();
            StartTutorialIfNeeded();
            notificationservice.UpdateNotifications();
            ShowRateUsPopupIfNeeded();
            mainScreenToolBarView.UpdateIndicatorCount();
            ShowSalePitchIfNeeded();

            // Applies a refresh deferred by OnCategoriesUpdated or SetNeedUpdate while the screen
            // was hidden.
            UpdateOnResume();
            ShowPremiumBuyBtn();
            ShowHalloweenDesignAppRestartPopup();
            DeactivateSaleIconDesign();

            // Both timed events are ended on every resume, not only the first.
            IoCContainer.Container.Resolve<IAnalyticsService>().EndTimedEvent(AnalyticEventEnum.Main_Screen_Launch);
            IoCContainer.Container.Resolve<IAnalyticsService>().EndTimedEvent(AnalyticEventEnum.App_Launch_Time);
            
            // Requests fresh remote config on every resume.
            IoCContainer.Container.Resolve<IRemoteConfigService>().GetUpdates();
            ShowPitchIn24HoursIfNeeded();
            // Passing false means the gift dialog appears only if the web gift manager asks for
            // it.
            ShowWebGiftDialog(false);
        }

        /// <summary>
        /// Only for unlicensed users. Example: if the first app start was at 10:00 on day D, the
        /// pitch becomes eligible from 10:00 on day D+1. The persisted PremiumPitch24HoursShown
        /// flag stops it from repeating across sessions, and onePremiumPitchHasShown stops it from
        /// stacking with another pitch in this session.
        /// </summary>
        private void ShowPitchIn24HoursIfNeeded()
        {
            if (!licenseManager.HasLicense)
            {
                if (dateTimeService.Now >= settingsService.FirstTimeAppStartDateTime.AddDays(1) &&
                    !settingsService.PremiumPitch24HoursShown && !onePremiumPitchHasShown)
                {
                    onePremiumPitchHasShown = true;
                    settingsService.PremiumPitch24HoursShown = true;
                    var intent = premiumActivityIntentFactory.Create(this,
                        PremiumFromScreenEnum.PopUp_24_Hours_From_First_Start);
                    StartActivity(intent);
                }
            }
        }

        /// <summary>
        /// Once either sale has been deactivated, the lock icons on all three panels are
        /// re-evaluated.
        /// </summary>
        private void DeactivateSaleIconDesign()
        {
            if (saleManager.HasBeenDeactivated || halloweenSaleManager.HasBeenDeactivated)
            {
                UpdatePanelLockIconVisibility();
            }
        }

        private void ShowHalloweenDesignAppRestartPopup()
        {
            // A null netImage means the Halloween image was not added when this UI was built. So
            // if the interface is now available and enabled, the current screen lacks the design,
            // and the user is asked to restart the app.
            bool needToTurnOnDesign = netImage == null;
            if (halloweenSaleManager.InterfaceAvailable && halloweenSaleManager.InterfaceHasBeenEnabled && needToTurnOnDesign)
            {
                DialogHelper.ShowOkAlert(this, Text.Current.RestartAppForHalloweenDesign, "");
            }
        }

        /// <summary>
        /// Re-evaluates the panel lock icons while either sale manager wants its pitch shown.
        /// </summary>
        private void UpdateSaleDesign()
        {
            if (saleManager.NeedShowPremiumPitch() || halloweenSaleManager.NeedToShowPitch())
            {
                UpdatePanelLockIconVisibility();
            }
        }

        /// <summary>
        /// The button appears only after the log-expense tutorial has been shown and while the
        /// upsale manager wants it. Its label comes from the manager's promo info. If the button is
        /// not wanted, it is set Invisible rather than Gone, so it keeps its place in the layout.
        /// </summary>
        void ShowPremiumBuyBtn()
        {
	        if (settingsService.LogExpenseTutorialShown && upsaleManager.IsPromoBtnNeedToBeShown)
            {
                if (saleBtn == null)
                {
                    // Creates the button lazily when it was not wanted at creation time but is
                    // wanted now.
                    AddSaleBtnIfNeeded();
                }
                saleBtn.Visibility = ViewStates.Visible;
                saleBtnInfo = upsaleManager.GetPromoBtnInfo();
                saleBtn.Text = saleBtnInfo.Item2;
                // Resizes the label text using sizes 20 and 16 and the screen width less 20 dp.
                EditTextHelper.ScaleTextSize(saleBtn, 20, 16, MultipleScreens.ScreenWidth - MultipleScreens.DpToPx(20));
            }
            else if (saleBtn != null)
            {
                saleBtn.Visibility = ViewStates.Invisible;
            }
        }

        private void ShowPlatinumPitchIfNeeded()
        {
            // Owning a platinum license permanently marks this pitch as shown. Example: a user
            // with HasLicense true and no platinum license who has finished the log-expense
            // tutorial sees it once; a platinum owner never does.
            settingsService.PlatinumPitchShown |= licenseManager.HasPlatinumLicense;
            if (!settingsService.PlatinumPitchShown && settingsService.LogExpenseTutorialShown &&
                licenseManager.HasLicense)
            {
                settingsService.PlatinumPitchShown = true;
                onePremiumPitchHasShown = true;
                var intent =
                    premiumActivityIntentFactory.Create(this, PremiumFromScreenEnum.PopUp_Try_Platinum_After_Buy_Gold);
                StartActivity(intent);
            }
        }

        /// <summary>
        /// Does not check onePremiumPitchHasShown itself. It sets the flag and marks the sale pitch
        /// as shown before opening the Sale777 premium screen.
        /// </summary>
        private void ShowSalePitchIfNeeded()
        {
            if (saleManager.NeedShowPremiumPitch() && settingsService.LogExpenseTutorialShown)
            {
                onePremiumPitchHasShown = true;
                saleManager.SetPitchShown();
                Intent intent = premiumActivityIntentFactory.Create(this, PremiumFromScreenEnum.Sale777);
                StartActivity(intent);
            }
        }

        void ShowDailyBill()
        {
            // DateForDayBill works as a pending marker, with DateTime.MinValue meaning nothing
            // pending. It is reset before FeedActivity starts, so the feed opens only once per
            // marker.
            if (settingsService.DateForDayBill != DateTime.MinValue)
            {
                settingsService.DateForDayBill = DateTime.MinValue;
                StartActivity(new Intent(this, typeof(FeedActivity)));
            }
        }

        void ShowRateUsPopupIfNeeded()
        {
            if (IsNeededToShowRateUsPopup())
            {
                // The dialog callback only writes a log line. Showing the dialog does not itself
                // change any rate-us counters.
                var dialog = RateUsDialog.NewInstance(Text.Current.RateUsContent,
                    Text.Current.RateUsPopupTitle, Text.Current.Close, Text.Current.Send);
                dialog.Callback += obj => { System.Console.WriteLine(@"RATE US Dialog Callback"); };
                dialog.Show(SupportFragmentManager.BeginTransaction(), "");
            }

            // Runs whether or not the popup was shown, so the drawer's rate-us entry is
            // re-evaluated on every resume.
            this.drawerAdapter.RemoveRateUsIfNeeded();
        }

        protected override void OnPause()
        {
            Trace.Print(GetType() + " OnPause()");
            // Cleared before base.OnPause, so category events that arrive from now on are deferred
            // until the next resume.
            screenIsShowing = false;
            base.OnPause();
        }

        protected override void OnStop()
        {
            Trace.Print(GetType() + " OnStop()");
            base.OnStop();
        }

        /// <summary>
        /// Lets other code request a full refresh, which UpdateOnResume applies on the next resume.
        /// </summary>
        public void SetNeedUpdate() => needUpdate = true;

        /// <summary>
        /// Back is handled in priority order. A fast repeated press is swallowed. In edit mode the
        /// press only leaves edit mode, and in SMS mode it only closes the SMS panel. Only in
        /// normal mode does the default back behaviour run.
        /// </summary>
        public override void OnBackPressed()
        {
            if (ClickHelper.PreventFastDoubleClick(this))
            {
                return;
            }

            if (editModeIsOn)
            {
                DisableEditMode();
                return;
            }

            if (SmsModeIsOn)
            {
                HideSmsDistributionPanel();
                return;
            }

            base.OnBackPressed();
        }

        /// <summary>
        /// Order matters here. SetContentView must come before any FindViewById call.
        /// CreateToolbars sets rootLayout, which CreatePanelsAndOverlays needs.
        /// CreateNavigationDrawer creates syncBtn and drawerAdapter, which SubscribeToEvents and
        /// UpdateDrawerHeader use. ToggleToolBar needs AccountPanel.
        /// </summary>
        void InitUI()
        {
            Window.DecorView.RootView.SetPadding(0, 0, 0, 0);
            SetContentView(Resource.Layout.MainScreen);
            CreateToolbars();
            CreateNavigationDrawer();
            CreatePanelsAndOverlays();
            ToggleToolBar();
            SubscribeToEvents();
            UpdateDrawerHeader();
        }

        private void SubscribeToEvents()
        {
            // A license change and a user-state change both go to HandleLicenseChanged.
            syncService.SyncStateChanged += syncBtn.ChangeSyncState;
            licenseManager.LicenseChanged += HandleLicenseChanged;
            settingsService.UserStateChanged += HandleLicenseChanged;
            applicationController.BudgetVisibilityChanged += UpdateBudgetVisibility;
            applicationController.LastOpenDateInFuture += LastOpenDateInFutureHandler;
            promoCardsService.Downloaded += OnPromoCardsDownloaded;
            eventBus.CategoriesUpdated += OnCategoriesUpdated;
            // Each SyncRequired event refreshes the last-sync time shown on the drawer's sync
            // button.
            eventBus.SyncRequired += syncBtn.DisplayLastSyncTime;

            lastIncomePanelMinimized = settingsService.IncomePanelMinimized;

            syncBtn.DisplayLastSyncTime();
        }
        
        /// <summary>
        /// Raised when the last open date lies in the future. After the user confirms the warning,
        /// the budget controller recalculates amounts; the dialog's arguments are ignored.
        /// </summary>
        private void LastOpenDateInFutureHandler()
        {
            DialogHelper.ShowAlert(this, Text.Current.RecalculationWarning, "", Text.Current.AlertOK, "", "",
                (args) =>
                {
                    IoCContainer.Container.Resolve<IBudgetController>().RecalculateAmounts();
                });
        }

        void CreateToolbars()
        {
            rootLayout = FindViewById<RelativeLayout>(Resource.Id.root_layout);
            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            // The shadow added in CreatePanelsAndOverlays is positioned below Resource.Id.toolbar.
            toolbar.Id = Resource.Id.toolbar;
            toolbar.SetContentInsetsRelative(0, 0);
            if (toolbar != null)
                SetSupportActionBar(toolbar);

            toolbarEditMode = new MainScreenEditModeToolBarView(this);
            // The edit toolbar's Done button leaves edit mode, the same way Back does.
            toolbarEditMode.DoneBtnClick += DisableEditMode;

            smsToolBar = new MainScreenSmsToolBarView(this);
            smsToolBar.BackBtnClick += () => HideSmsDistributionPanel();

            mainScreenToolBarView = new MainScreenToolBarView(this);
            mainScreenToolBarView.DrawerBtnClick += delegate
            {
                // The header is refreshed before the drawer opens, so it shows the current license
                // and profile state.
                UpdateDrawerHeader();
                drawerLayout.OpenDrawer(GravityCompat.Start);
            };

            // The toolbar's expand button toggles the income panel through OnActionExpand.
            mainScreenToolBarView.ExpandBtnClick += OnActionExpand;

            actionBarDrawerToggle = new CKActionBarDrawerToggle(this, drawerLayout, toolbar,
                Resource.String.drawer_open, Resource.String.drawer_close);
        }

        /// <summary>
        /// Drawer width is the smaller of the screen width less drawer_padding and drawer_width.
        /// For example, with a 1080 px screen, 168 px padding and a 960 px maximum, the result is
        /// min(912, 960) = 912.
        /// </summary>
        void CreateNavigationDrawer()
        {
            drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            drawerLayout.SetDrawerShadow(Resource.Drawable.material_drawer_shadow_left, GravityCompat.Start);
            drawerLayout.SetStatusBarBackgroundColor((int) Resources.GetColor(Resource.Color.drawer_gray));

            // From Lollipop on, the status bar is made transparent and the layout is kept stable
            // under it, so the drawer can draw behind it.
            if ((int) Build.VERSION.SdkInt >= (int) BuildVersionCodes.Lollipop)
            {
                Window.SetStatusBarColor(Color.Transparent);
                Window.DecorView.SystemUiVisibility = (StatusBarVisibility) SystemUiFlags.LayoutStable;
            }

            ScrimInsetsFrameLayout drawerLayoutContainer =
                FindViewById<ScrimInsetsFrameLayout>(Resource.Id.drawer_layout_container);
            
            var drawerList = FindViewById<ListView>(Resource.Id.drawer_list);
            var width = MultipleScreens.ScreenWidth - Resources.GetDimension(Resource.Dimension.drawer_padding);
            var maxWidth = Resources.GetDimension(Resource.Dimension.drawer_width);
            var newWidth = System.Math.Min(width, maxWidth);
            // A height of 0 with weight 1 makes the list fill whatever vertical space the
            // container leaves.
            LinearLayout.LayoutParams lp = new LinearLayout.LayoutParams((int)newWidth, 0) {Weight = 1f};
            drawerList.LayoutParameters = lp;
            drawerLayoutContainer.LayoutParameters.Width = (int)newWidth;
            drawerHeader = new DrawerHeaderView(this);
            // The header is added before the adapter is set. The header shifts item positions,
            // which is why OnDrawerItemClick reads the view Tag instead of the position.
            drawerList.AddHeaderView(drawerHeader);
            // Buy and Try Platinum share OnBuyBtnClick; the flag only picks which premium screen
            // source is reported.
            drawerHeader.BuyBtnClick += () => OnBuyBtnClick(false);
            drawerHeader.LoginBtnClick += OnLoginBtnClick;
            drawerHeader.TryPlatinumBtnClick += () => OnBuyBtnClick(true);
            syncBtn = drawerLayout.FindViewById<SyncBtnView>(Resource.Id.syncView);
            drawerAdapter = new NavigationDrawerListAdapter(this);
            drawerList.Adapter = drawerAdapter;
            drawerList.ItemClick += OnDrawerItemClick;

            drawerLayout.SetDrawerListener(actionBarDrawerToggle);

            syncBtn.DisplayLastSyncTime();

            lastIncomePanelMinimized = settingsService.IncomePanelMinimized;
        }

        /// <summary>
        /// License events may arrive off the UI thread, so the header, sync label, lock icons and
        /// drawer items are refreshed inside RunOnUiThread.
        /// </summary>
        void HandleLicenseChanged()
        {
            System.Console.WriteLine(string.Format(@" ********** MainScreenActivity :: HandleLicenseChanged *********"));
            RunOnUiThread(() =>
            {
                UpdateDrawerHeader();
                syncBtn.DisplayLastSyncTime();
                UpdatePanelLockIconVisibility();
                drawerAdapter.ReInitItems();
            });
        }

        public void ReinitDrawerItems()
        {
            drawerAdapter.ReInitItems();
        }

        void UpdatePanelLockIconVisibility()
        {
            IncomePanel.UpdateLockIconVisibility();
            AccountPanel.UpdateLockIconVisibility();
            ExpensePanel.UpdateLockIconVisibility();
        }

        /// <summary>
        /// Views are added in drawing order: later children draw over earlier ones. The SMS panel
        /// therefore sits over the income panel, the overlays sit over all panels, and the sale
        /// button is added last.
        /// </summary>
        private void CreatePanelsAndOverlays()
        {
            CoinEventDispatcher = new CoinEventDispatcher();
            CoinOverlay = new CoinOverlay(this);
            TouchOverlay = new TouchOverlay(this);
            IncomePanel = new IncomePanelView(this);
            AccountPanel = new AccountPanelView(this);
            ExpensePanel = new ExpensePanelView(this);
            CategoriesDragOverlay = new CategoriesDragOverlay(this);
            SmsDistributionPanel = new SmsDistributionPanelView(this);
            SmsDistributionPanel.ClosePanel += HideSmsDistributionPanel;
            SmsDistributionPanel.Visibility = ViewStates.Gone;

            rootLayout.AddView(IncomePanel);
            rootLayout.AddView(SmsDistributionPanel);
            rootLayout.AddView(AccountPanel);
            rootLayout.AddView(ExpensePanel);
            rootLayout.AddView(CoinOverlay);
            rootLayout.AddView(TouchOverlay);
            rootLayout.AddView(CategoriesDragOverlay);

            //incomePanel must be added to rootLayout before line below
            if (IoCContainer.Container.Resolve<ISettingsService>().IncomePanelModeOff == false &&
                IoCContainer.Container.Resolve<ISettingsService>().IncomePanelMinimized == true)
            {
                IncomePanel.Visibility = ViewStates.Gone;
            }

            FrameLayout shadowImage = new FrameLayout(this);
            RelativeLayout.LayoutParams shadowImageLp = new RelativeLayout.LayoutParams(
                RelativeLayout.LayoutParams.MatchParent,
                RelativeLayout.LayoutParams.WrapContent);
            shadowImageLp.AddRule(LayoutRules.Below, Resource.Id.toolbar);
            shadowImage.LayoutParameters = shadowImageLp;
            shadowImage.SetBackgroundResource(Resource.Drawable.toolbar_shadow);
            rootLayout.AddView(shadowImage);

            // The net image is added only if the Halloween interface is available now. This
            // decides whether netImage stays null for this instance.
            if (halloweenSaleManager.InterfaceAvailable)
            {
                netImage = new ImageView(this);
                RelativeLayout.LayoutParams netImageLp =
                    new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent,
                        ViewGroup.LayoutParams.WrapContent);
                netImageLp.AddRule(LayoutRules.AlignParentBottom);
                
                // From JellyBeanMr1 on, the image aligns to both left and start, so right-to-left
                // layouts place it correctly. Older versions get only the left rule.
                if ((int) Build.VERSION.SdkInt >= (int) BuildVersionCodes.JellyBeanMr1)
                {
                    netImageLp.AddRule(LayoutRules.AlignParentLeft);
                    netImageLp.AddRule(LayoutRules.AlignParentStart);
                }
                else
                {
                    netImageLp.AddRule(LayoutRules.AlignLeft);
                }
                
                netImage.LayoutParameters = netImageLp;
                netImage.SetImageResource(Resource.Drawable.halloweenNetImage);
                
                rootLayout.AddView(netImage);
            }
            
            AddSaleBtnIfNeeded();
        }

        /// <summary>
        /// Inflating with attachToRoot true returns rootLayout itself, so the button is looked up
        /// inside it. The button starts Invisible until ShowPremiumBuyBtn shows it. A tap opens the
        /// Upsale pitch, which ShowPremiumPitch skips for licensed users.
        /// </summary>
        void AddSaleBtnIfNeeded()
        {
            if (upsaleManager.IsPromoBtnNeedToBeShown)
            {
                var saleButtonView = LayoutInflater
                    .FromContext(this)
                    .Inflate(Resource.Layout.PremiumSaleButton, rootLayout, true);
                saleBtn = saleButtonView.FindViewById<Button>(Resource.Id.sale_btn);
                saleBtn.Visibility = ViewStates.Invisible;
                saleBtn.Click += (sender, e) => ShowPremiumPitch(PremiumFromScreenEnum.Upsale);
            }
        }

        /// <summary>
        /// Closes the drawer, then starts the login screen 230 ms later. The timer fires on a pool
        /// thread, so the start is marshalled back to the UI thread. A period of int.MaxValue
        /// milliseconds makes the timer in effect one-shot.
        /// </summary>
        void OnLoginBtnClick()
        {
            drawerLayout.CloseDrawers();
            var t = new System.Threading.Timer((state) =>
            {
                RunOnUiThread(() =>
                {
                    this.StartActivity(new Intent(this, typeof(LoginActivity)));
                });
            }, null, 230, int.MaxValue);
        }

        void OnBuyBtnClick(bool platinum)
        {
            drawerLayout.CloseDrawers();

            // The intent is built right away, and only its start is delayed by 230 ms.
            Intent pitchIntent = premiumActivityIntentFactory.Create(this,
                platinum ? PremiumFromScreenEnum.Drawer_Try_Platinum : PremiumFromScreenEnum.Drawer_Button);

            var t = new System.Threading.Timer((state) =>
            {
                RunOnUiThread(() =>
                {
                    this.StartActivity(pitchIntent);
                });
            }, null, 230, int.MaxValue);
        }

        /// <summary>
        /// The drawer closes before the Tag check, so a tap on a view with no Tag, such as the
        /// header, just closes the drawer. The GetWebGift, RateUs and Sms cases schedule their own
        /// delayed work and leave activityToStart null. Feed is the only activity entry that logs
        /// no analytics event.
        /// </summary>
        void OnDrawerItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            drawerLayout.CloseDrawers();

            Intent activityToStart = null;
            if (e.View.Tag == null)
            {
                return;
            }
            SettignsItemViewHolder settingsItemViewHolder =
                (e.View.Tag as JavaObjectWrapper<SettignsItemViewHolder>).Value;
            switch (settingsItemViewHolder.Index)
            {
                case DrawerItemEnum.Profile:
                    IoCContainer.Container.Resolve<IAnalyticsService>()
                        .LogEvent(AnalyticEventEnum.MainScreen_DrawerClick_Profile);
                    activityToStart = new Intent(this, typeof(ProfileActivity));
                    break;
                case DrawerItemEnum.DayCheck:
                    IoCContainer.Container.Resolve<IAnalyticsService>()
                        .LogEvent(AnalyticEventEnum.MainScreen_DrawerClick_DailyBill);
                    activityToStart = new Intent(this, typeof(DailyBillActivity));
                    break;
                case DrawerItemEnum.PieStat:
                    IoCContainer.Container.Resolve<IAnalyticsService>()
                        .LogEvent(AnalyticEventEnum.MainScreen_DrawerClick_PieStat);
                    activityToStart = new Intent(this, typeof(PieStatActivity));
                    break;
                case DrawerItemEnum.History:
                    IoCContainer.Container.Resolve<IAnalyticsService>()
                        .LogEvent(AnalyticEventEnum.MainScreen_DrawerClick_History);
                    activityToStart = new Intent(this, typeof(StatisticsHistoryActivity));
                    break;
                case DrawerItemEnum.GetWebGift:
                    var t = new System.Threading.Timer((state) =>
                    {
                        RunOnUiThread(() =>
                        {
                            ShowWebGiftDialog(true);
                        });
                    }, null, 230, int.MaxValue);
                    break;
                case DrawerItemEnum.RateUs:
                    RateUsDialog dialog = RateUsDialog.NewInstance(Text.Current.RateUsContent,
                        Text.Current.RateUsPopupTitle, Text.Current.Close, Text.Current.Send);
                    dialog.Callback += obj => { System.Console.WriteLine(@"  RATE US Dialog Callback"); };
                    var t2 = new System.Threading.Timer((state) =>
                    {
                        RunOnUiThread(() =>
                        {
                            dialog.Show(SupportFragmentManager.BeginTransaction(), "");
                        });
                    }, null, 230, int.MaxValue);
                    break;
                case DrawerItemEnum.Sms:
                    IoCContainer.Container.Resolve<IAnalyticsService>()
                        .LogEvent(AnalyticEventEnum.MainScreen_DrawerClick_Sms);
                    activityToStart = SmsButtonClick();
                    break;
                case DrawerItemEnum.Settings:
                    IoCContainer.Container.Resolve<IAnalyticsService>()
                        .LogEvent(AnalyticEventEnum.MainScreen_DrawerClick_Settings);
                    activityToStart = new Intent(this, typeof(SettingsActivity));
                    break;
                case DrawerItemEnum.Help:
                    IoCContainer.Container.Resolve<IAnalyticsService>()
                        .LogEvent(AnalyticEventEnum.MainScreen_DrawerClick_Help);
                    activityToStart = new Intent(this, typeof(HelpActivity));
                    break;
                case DrawerItemEnum.Feed:
                    activityToStart = new Intent(this, typeof(FeedActivity));
                    break;
                default:
                    activityToStart = null;
                    break;
            }

            // Each activity entry starts 230 ms after the drawer begins closing, on the UI thread.
            if (activityToStart != null)
            {
	            var t = new System.Threading.Timer((state) =>
	            {
		            RunOnUiThread(() =>
		            {
			            this.StartActivity(activityToStart);
		            });
	            }, null, 230, int.MaxValue);
            }
        }

        /// <summary>
        /// Unlike ShowPremiumPitch, this opens the screen whether or not a license exists.
        /// </summary>
        void ShowPlatinumPitch(PremiumFromScreenEnum fromScreen)
        {
            onePremiumPitchHasShown = true;
            var intent = premiumActivityIntentFactory.Create(this, fromScreen);
            StartActivity(intent);
        }
        
        /// <summary>
        /// If any SMS linking exists, it returns null so the caller starts nothing. It then either
        /// opens the distribution panel or shows an error after a delay. The panel opens only when
        /// SMS mode is off and recognized SMS exist. For example, 2 linkings and 0 recognized SMS,
        /// or SMS mode already on, both lead to the error alert. With no linkings, it returns an
        /// intent for the SMS settings screen.
        /// </summary>
        Intent SmsButtonClick()
        {
            if (IoCContainer.Container.Resolve<ILinkingService>().SelectAll().ToList().Count > 0)
            {
                if (!SmsModeIsOn && IoCContainer.Container.Resolve<ISmsService>().GetRecognizedSms().Count > 0)
                {
                    var t = new System.Threading.Timer((state) =>
                    {
                        RunOnUiThread(() =>
                        {
                            ShowSmsDistributionPanel();
                        });
                    }, null, 230, int.MaxValue);
                }
                else
                {
                    var t = new System.Threading.Timer((state) =>
                    {
                        RunOnUiThread(() =>
                        {
                            DialogHelper.ShowOkAlert(this, Text.Current.SmsDistributionError, "");
                        });
                    }, null, 230, int.MaxValue);
                }
                return null;
            }

            return new Intent(this, typeof(EvdeRen.Droid.Sms.SmsSettingsActivity));
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // 4001 is the request code ShowSubscriptionActivity uses. Whatever the result, both
            // sale pitches are marked as shown. A user with no license then gets the
            // after-subscription pitch, unless a pitch has already shown in this session.
            if (requestCode == 4001)
            {
                halloweenSaleManager.SetPitchShown();
                saleManager.SetPitchShown();
                if (!onePremiumPitchHasShown && !licenseManager.HasPlatinumLicense && !licenseManager.HasLicense)
                {
                    onePremiumPitchHasShown = true;
                    var intent = premiumActivityIntentFactory.Create(this, PremiumFromScreenEnum.PopUp_After_Subscription);
                    StartActivity(intent);
                }
            }
	       base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Does nothing for licensed users. Otherwise it marks the session's pitch as used and
        /// opens the premium screen for the given source.
        /// </summary>
        private void ShowPremiumPitch(PremiumFromScreenEnum fromScreen)
        {
            if (!licenseManager.HasLicense)
            {
                onePremiumPitchHasShown = true;
                var intent = premiumActivityIntentFactory.Create(this, fromScreen);
                StartActivity(intent);
            }
        }

        /// <summary>
        /// Edit mode takes priority over SMS mode. Both disable the home button, and only the
        /// normal toolbar enables it. The account panel's shadow is then updated to match SMS mode.
        /// </summary>
        void ToggleToolBar()
        {
            var lp = new AndroidX.AppCompat.App.ActionBar.LayoutParams((ViewGroup.LayoutParams.MatchParent),
                MultipleScreens.ActionBarHeight);
            if (editModeIsOn)
            {
                SupportActionBar.SetHomeButtonEnabled(false);
                SupportActionBar.SetDisplayShowCustomEnabled(true);
                SupportActionBar.SetCustomView(toolbarEditMode, lp);
            }
            else if (SmsModeIsOn)
            {
                SupportActionBar.SetHomeButtonEnabled(false);
                SupportActionBar.SetDisplayShowCustomEnabled(true);
                SupportActionBar.SetCustomView(smsToolBar, lp);
            }
            else
            {
                SupportActionBar.SetHomeButtonEnabled(true);
                SupportActionBar.SetDisplayShowCustomEnabled(true);
                SupportActionBar.SetCustomView(mainScreenToolBarView, lp);
            }

            AccountPanel.UpdateShadowOnSmsPanelShow(SmsModeIsOn);
        }

        /// <summary>
        /// Refreshes the header view, then tells the drawer list to redraw and reload its profile
        /// data.
        /// </summary>
        private void UpdateDrawerHeader()
        {
            drawerHeader.UpdateDrawerHeader();
            drawerAdapter.NotifyDataSetChanged();
            drawerAdapter.UpdateProfile();
        }

        /// <summary>
        /// Leaves edit mode first, so the two modes are never on together through this path.
        /// Example: if the income panel was minimized, lastIncomePanelMinimized becomes true and
        /// OnActionExpand expands it. HideSmsDistributionPanel later sees the panel expanded with
        /// the saved state true, and minimizes it again. If the panel was already expanded, nothing
        /// is restored.
        /// </summary>
        private void ShowSmsDistributionPanel()
        {
            if (EditModeIsOn)
            {
                DisableEditMode();
            }
            SmsModeIsOn = true;
            ToggleToolBar();
            lastIncomePanelMinimized = settingsService.IncomePanelMinimized;
            if (settingsService.IncomePanelMinimized)
            {
                OnActionExpand(this);
            }

            SmsDistributionPanel.Visibility = ViewStates.Visible;
            SmsDistributionPanel.Update();

            IoCContainer.Container.Resolve<IAnalyticsService>()
                .LogEvent(AnalyticEventEnum.Sms_Distribution_Open_Main);
        }

        /// <summary>
        /// The toolbar is switched only after the panel and income-panel state are restored,
        /// because ToggleToolBar reads SmsModeIsOn.
        /// </summary>
        private void HideSmsDistributionPanel()
        {
            SmsModeIsOn = false;
            SmsDistributionPanel.Visibility = ViewStates.Gone;
            if (!settingsService.IncomePanelMinimized && lastIncomePanelMinimized)
            {
                OnActionExpand(this);
                // Cleared so a later hide cannot minimize the panel a second time.
                lastIncomePanelMinimized = false;
            }

            ToggleToolBar();
        }

        /// <summary>
        /// Toggles IncomePanelMinimized and the income panel's visibility, then re-lays out the
        /// expense panel. The options value is read after the toggle: minimizing passes 4 and
        /// expanding passes 3. expandInProgress is set and cleared within this one synchronous
        /// call.
        /// </summary>
        void OnActionExpand(object expandBtn)
        {
            if (!expandInProgress)
            {
                expandInProgress = true;
                IoCContainer.Container.Resolve<IAnalyticsService>()
                    .LogEvent(
                        AnalyticEventEnum.UseIncomePanel_TapToolbarExpand);

                if (settingsService.IncomePanelMinimized)
                {
                    //__________________________________ making top panel visible again (expanding) 
                    settingsService.IncomePanelMinimized = false;
                    IncomePanel.Visibility = ViewStates.Visible;
                    var options = IoCContainer.Container.Resolve<ISettingsService>().IncomePanelMinimized ? 4 : 3;
                    ExpensePanel.Update(true, options, true);
                    expandInProgress = false;
                }
                else
                {
                    //__________________________________ making top panel invisible (minimizing)
                    settingsService.IncomePanelMinimized = true;
                    IncomePanel.Visibility = ViewStates.Gone;
                    var options = IoCContainer.Container.Resolve<ISettingsService>().IncomePanelMinimized ? 4 : 3;
                    ExpensePanel.Update(true, options, true);
                    expandInProgress = false;
                }

                // Rebuilds the options menu so it matches the new panel state.
                SupportInvalidateOptionsMenu();
            }
        }

        /// <summary>
        /// Runs only for users with no sync email who have never seen this screen. The flag is
        /// saved before the screen starts, and the result comes back to OnActivityResult with
        /// request code 4001.
        /// </summary>
        public void ShowSubscriptionActivity()
        {
            if (string.IsNullOrEmpty(settingsService.EmailForSync) && !settingsService.SubscriptionScreenShown)
            {
                settingsService.SubscriptionScreenShown = true;
                var intent = new Intent(this, typeof(OnboardingSubscriptionActivity));
                StartActivityForResult(intent, 4001);
                IoCContainer.Container.Resolve<IAnalyticsService>()
                    .LogEvent(AnalyticEventEnum.Subscription_Tutorial_Open);
            }
        }

        /// <summary>
        /// Uses equality, not &gt;=. The popup appears only while the transaction count exactly
        /// equals RateUsDialog.TransactionsTillPrompt, and only if the popup has not been marked
        /// shown and has been shown fewer than 3 times.
        /// </summary>
        bool IsNeededToShowRateUsPopup()
        {
            return settingsService.TransactionOperationsCount == RateUsDialog.TransactionsTillPrompt &&
                   !settingsService.IsRateUsPopupShown && settingsService.RateUsPopupShownCount < 3;
        }

        /// <summary>
        /// Does no check of its own. It waits for the first global layout, then removes the
        /// listener so the callback runs once. One second later it posts to a Handler created on
        /// the UI thread, builds the overlay around the first coins of the account and expense
        /// panels, and adds it to rootLayout. If either coin location is null, nothing is shown.
        /// </summary>
        private void ShowLogExpenseTutorialIfNeeded()
        {
            GlobalLayoutListener globalLayoutLsiner = new GlobalLayoutListener();
            globalLayoutLsiner.GlobalLayout += () =>
            {
                Handler h = new Handler();

                System.Timers.Timer t = new System.Timers.Timer(1000);
                t.AutoReset = false;
                t.Elapsed += (sender, e) =>
                {
                    h.Post(() =>
                    {
                                                var logTransactionView = new LogTransactionView(this);
                        var accIcoLocation = AccountPanel.GetCoinLocationOnScreen(1);
                        var expIcoLocation = ExpensePanel.GetCoinLocationOnScreen(1);

                        if (accIcoLocation == null || expIcoLocation == null)
                        {
                            return;
                        }

                        // Converts screen Y coordinates to rootLayout coordinates. Example: a 1920
                        // px display with a root measured at 1848 px gives sbHeight 72. An account
                        // coin at Y 600 with 10 dp = 30 px then gives holeTop 600 - 72 - 30 = 498.
                        var sbHeight = Resources.DisplayMetrics.HeightPixels - rootLayout.MeasuredHeight;
                        var holeLeft = accIcoLocation.X - MultipleScreens.DpToPx(10);
                        var holeTop = accIcoLocation.Y - sbHeight - MultipleScreens.DpToPx(10);
                        var holeBottom = expIcoLocation.Y - sbHeight - MultipleScreens.DpToPx(12);
                        var textTopIndent = accIcoLocation.Y + ((holeBottom - holeTop) / 2);

                        var circleCenterX = accIcoLocation.X + MultipleScreens.CoinDiameter / 2;
                        var textWidth = (int)(MultipleScreens.ScreenWidth * 0.32f);

                        // The text indent is textTopIndent plus the text width, plus half the
                        // height left between that point and 45 dp above the bottom of the
                        // available screen height.
                        var textLeft = textTopIndent + textWidth;
                        var textAreaValue = MultipleScreens.AvailableScreenHeight - (textTopIndent + textWidth) -
                                            MultipleScreens.DpToPx(45);
                        var textLeftIndent = textLeft + textAreaValue / 2;

                        logTransactionView.SetupPositions(circleCenterX, textTopIndent, textWidth, holeLeft, holeTop,
                            holeBottom, (int)textLeftIndent);
                        logTransactionView.SetupText(Text.Current.LogLastTransactionTutorialMessage,
                            Text.Current.GotItAlert);

                        // Either way of closing marks the tutorial as shown. Done goes on to the
                        // subscription screen, while a tap on the hole shows the sale button
                        // instead.
                        logTransactionView.DoneBtnClick += () =>
                        {
                            settingsService.LogExpenseTutorialShown = true;
                            IoCContainer.Container.Resolve<IAnalyticsService>()
                                .LogEvent(AnalyticEventEnum.LogLastTransaction_Close);
                            ShowSubscriptionActivity();
                        };
                        logTransactionView.HoleClick += () =>
                        {
                            settingsService.LogExpenseTutorialShown = true;
                            ShowPremiumBuyBtn();
                        };
                        logTransactionView.ShowContent();
                        rootLayout.AddView(logTransactionView);
                    });
                };
                t.Start();

                //for some reason Obsolete doesn't work
                if ((int) Build.VERSION.SdkInt < 16)
                {
                    rootLayout.ViewTreeObserver.RemoveGlobalOnLayoutListener(globalLayoutLsiner);
                }
                else
                {
                    rootLayout.ViewTreeObserver.RemoveOnGlobalLayoutListener(globalLayoutLsiner);
                }
            };

            rootLayout.ViewTreeObserver.AddOnGlobalLayoutListener(globalLayoutLsiner);
        }

        /// <summary>
        /// NeedShowSmsTransactionsList is a saved one-shot request, cleared after it opens the
        /// panel. Otherwise an open SMS panel is closed once no recognized SMS remain.
        /// </summary>
        void ShowSmsTransactionsListIfNeeded()
        {
            if (settingsService.NeedShowSmsTransactionsList)
            {
                ShowSmsDistributionPanel();
                settingsService.NeedShowSmsTransactionsList = false;
            }
            else if (IoCContainer.Container.Resolve<ISmsService>().GetRecognizedSms().Count == 0 && SmsModeIsOn)
            {
                HideSmsDistributionPanel();
            }
        }

        /// <summary>
        /// Switches the toolbar first, then shows the drag overlay and puts all three panels into
        /// edit mode.
        /// </summary>
        public void EnableEditMode()
        {
            editModeIsOn = true;
            ToggleToolBar();
            CategoriesDragOverlay.Visibility = ViewStates.Visible;
            IncomePanel.EnableEditMode();
            AccountPanel.EnableEditMode();
            ExpensePanel.EnableEditMode();
        }

        /// <summary>
        /// Called on the UI thread, RunOnUiThread runs the action at once. The panels therefore
        /// leave edit mode and the progress dialog is dismissed before UpdateOrders saves the
        /// category order. The sale button is then re-evaluated.
        /// </summary>
        public void DisableEditMode()
        {
            editModeIsOn = false;
            ToggleToolBar();
            CategoriesDragOverlay.Visibility = ViewStates.Gone;

            var progress = DialogHelper.ShowProgress(this, Text.Current.SavingChanges, false);
            RunOnUiThread(() =>
            {
                IncomePanel.DisableEditMode();
                AccountPanel.DisableEditMode();
                ExpensePanel.DisableEditMode();
                DialogHelper.DismissProgress(progress);
            });

            categoryUiController.UpdateOrders();
            ShowPremiumBuyBtn();
        }

        /// <summary>
        /// Refreshes all three panels with the same arguments. The SMS panel is refreshed only
        /// while SMS mode is on, and the toolbar budget last.
        /// </summary>
        public void Update()
        {
            IncomePanel.Update(false, -1, false);
            AccountPanel.Update(false, -1, false);
            ExpensePanel.Update(false, -1, false);

            if (SmsDistributionPanel != null && SmsModeIsOn)
            {
                SmsDistributionPanel.Update();
            }

            mainScreenToolBarView.UpdateBudget();
        }

        /// <summary>
        /// The flag is cleared after Update, so the deferred refresh runs once per request.
        /// </summary>
        public void UpdateOnResume()
        {
            if (needUpdate)
            {
                Update();
                needUpdate = false;
            }
        }

        /// <summary>
        /// One-shot: the flag is cleared even when no alert was shown. Days come from the platinum
        /// expiry date for platinum owners, and from ExpireDate otherwise. The cast truncates, so
        /// 2.9 days shows as 2, and 0.5 days gives 0, which shows no alert. A non-platinum
        /// Unlimited license gets the unlimited message instead.
        /// </summary>
        void ShowSubscriptionExpiredAlert()
        {
            if (!settingsService.NeedShowSubscriptionExpiredAlert)
                return;

            TimeSpan span = licenseManager.HasPlatinumLicense
                ? licenseManager.PlatinumExpirationDate.Subtract(DateTime.Now)
                : licenseManager.ExpireDate.Subtract(DateTime.Now);
            var daysToExpiration = (int) span.TotalDays;

            if (licenseManager.HasPlatinumLicense)
            {
                if (daysToExpiration > 0)
                {
                    DialogHelper.ShowOkAlert(this,
                        string.Format(Text.Current.SubscriptionDaysToExpirationMessage, daysToExpiration), "");
                }
            }
            else if (licenseManager.LicenseType != LicenseType.Unlimited)
            {
                if (daysToExpiration > 0)
                {
                    DialogHelper.ShowOkAlert(this,
                        string.Format(Text.Current.SubscriptionDaysToExpirationMessage, daysToExpiration), "");
                }
            }
            else
            {
                DialogHelper.ShowOkAlert(this, Text.Current.UnlimitedSubscriptionMessage, "");
            }

            settingsService.NeedShowSubscriptionExpiredAlert = false;
        }

        /// <summary>
        /// Runs once per instance and only until the accounts tutorial is finished. Onboarding runs
        /// first. Unlicensed users then see the yearly premium popup, and the log-expense tutorial
        /// follows either way. Result codes are ignored at every step.
        /// </summary>
        void StartTutorialIfNeeded()
        {
            if (needShowTutorial && !settingsService.AccountsTutorialFinished)
            {
                Intent tutorialIntent = new Intent(this, typeof(OnboardingAmountActivity));
                needShowTutorial = false;

                Intent premiumPitchIntent = new Intent(this, typeof(EvdeRen.Droid.Classes._Activities.PremiumScreens.PremiumPitchActivityYearPopup));

                StartForResult(tutorialIntent, (result, resultIntent) =>
                {
                    System.Console.WriteLine(@" ************** ShowLogExpense ************");
                    if (!licenseManager.HasLicense)
                    {
                        StartForResult(premiumPitchIntent, (resultP, resultIntentP) =>
                        {
                            ShowLogExpenseTutorialIfNeeded();
                        });
                    }
                    else
                    {
                        ShowLogExpenseTutorialIfNeeded();
                    }
                });
            }
        }

	    void OnFinanceSummaryClick(object sender, EventArgs e)
	    {
	    }

        /// <summary>
        /// From the menu the dialog always opens; otherwise only when the gift manager asks for it.
        /// The gift is marked shown in both cases.
        /// </summary>
        void ShowWebGiftDialog(bool fromMenu = false)
        {
	        if (fromMenu || webGiftManager.NeedShowGift())
	        {
		        var webGiftDialog = GiftDialog.NewInstance(Text.Current.GiftPopupContent, 
                    Text.Current.GiftPopupTitle, 
                    Resource.Drawable.gift_popup_web,
			        Text.Current.GetIt, Text.Current.CancelButton, true);
                webGiftDialog.Show(SupportFragmentManager, "GiftDialog");
		        analyticService.LogEvent(AnalyticEventEnum.Web_Gift_StartPopup_Open);
                webGiftManager.SetGiftShown();
            } 
        }
    }
}
